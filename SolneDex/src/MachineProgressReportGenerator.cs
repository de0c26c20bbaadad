/*
 * Builds a text report of the session user's score sets, one line per set ordered by program then
 * topic, skipping sets whose program or topic lookup returns null. Each line reads "@ shortId
 * topicNumber attempts D-n G-n S-n B-n" followed by the twelve scores in PHP serialized array
 * form.
 */
using SolneDex.ViewModels;
using System.Linq;
using System.Text;

namespace SolneDex
{
    public static class MachineProgressReportGenerator
    {

        public static string GenerateReport()
        {
            // ToList runs the SQL query first, so the view model construction in Select happens in
            // memory.
            var scoreSets = Database.UsersConnection.Table<Models.Users.ScoreSet>().Where(scoreSet => scoreSet.UserName == SessionViewModel.GlobalSession.User.Name).OrderBy(scoreSet => scoreSet.ProgramId).ThenBy(scoreSet => scoreSet.TopicId).ToList().Select(scoreSet => new ScoreSetViewModel(scoreSet));

            var builder = new StringBuilder();
            foreach (var scoreSet in scoreSets)
            {
                if (scoreSet.Model.GetProgram() == null || scoreSet.Model.GetTopic() == null)
                {
                    continue;
                }

                var s = string.Format("@ {0} {1} {2} D-{3} G-{4} S-{5} B-{6} {7}",
                    scoreSet.Model.GetProgram().ShortId,
                    scoreSet.Model.GetTopic().Number,
                    scoreSet.Model.Attempts,
                    scoreSet.CountMedals(MedalType.Diamond),
                    scoreSet.CountMedals(MedalType.Gold),
                    scoreSet.CountMedals(MedalType.Silver),
                    scoreSet.CountMedals(MedalType.Bronze),
                    FormatScores(scoreSet));
                builder.AppendLine(s);
            }
            return builder.ToString();
        }

        private static string FormatScores(ScoreSetViewModel scoreSet)
        {
            // Scores must hold at least twelve entries; with all zeros the result is
            // a:12:{i:0;i:0;i:1;i:0;…i:11;i:0;}.
            string s = "a:12:{";
            for (int i = 0; i < 12; i++)
            {
                s += $"i:{i};i:{scoreSet.Scores[i]};";
            }
            s += "}";
            return s;
        }

    }
}
