/*
 * Keeps a fixed-length list of best quiz results, parsed from a space-separated string in the
 * stored model, with one medal per result. The first six medals form level 1 and the rest form
 * level 2. AddScore replaces the lowest result when it is beaten, Save writes the list back to the
 * model, and MakeAttempt updates the attempt counters.
 */
namespace SolneDex.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SolneDex.Models.Users;

    public class ScoreSetViewModel : ViewModel
    {
        public ScoreSetViewModel(ScoreSet model)
        {
            this.Model = model;
            // int.Parse throws on any non-numeric entry, and the number of entries fixes how many
            // medals exist.
            this.Scores = this.Model.ScoreList.Split(' ').Select(s => int.Parse(s)).ToList();
            this.Medals = this.Scores.Select(score => new MedalViewModel() { MedalType = ScoreToMedalType(score) }).ToArray();
            this.Level1Medals = this.Medals.Take(6).ToArray();
            this.Level2Medals = this.Medals.Skip(6).ToArray();
        }

        public ScoreSet Model { get; private set; }

        public List<int> Scores { get; private set; }

        public MedalViewModel[] Medals { get; private set; }

        public MedalViewModel[] Level1Medals { get; private set; }

        public MedalViewModel[] Level2Medals { get; private set; }

        public int CountMedals(MedalType type)
        {
            return this.Medals.Count(medal => medal.MedalType == type);
        }

        public void AddScore(int numberCorrect)
        {
            // Example: with scores 12 10 8, a result of 9 replaces the 8, and the descending sort
            // gives 12 10 9; the medals are then reassigned in that order. A result equal to the
            // minimum changes nothing.
            var min = this.Scores.Min();
            if (numberCorrect > min)
            {
                this.Scores[this.Scores.IndexOf(min)] = numberCorrect;
                this.Scores.Sort((a, b) => b.CompareTo(a));
                for (int i = 0; i < this.Scores.Count; i++)
                {
                    this.Medals[i].MedalType = ScoreToMedalType(this.Scores[i]);
                }
            }
        }

        public void MakeAttempt()
        {
            this.Model.Attempts++;
            this.Model.LastAttempt = DateTime.Now;
            this.Model.InsertOrUpdate();
        }

        public void Save()
        {
            // Score changes stay in memory until this is called.
            this.Model.ScoreList = string.Join(" ", this.Scores);
            this.Model.InsertOrUpdate();
        }

        public static MedalType ScoreToMedalType(int numberCorrect)
        {
            // 12 correct earns diamond, 11 gold, 10 silver, and 8 or 9 bronze; any other count
            // earns none.
            switch (numberCorrect)
            {
                case 12:
                    return MedalType.Diamond;
                case 11:
                    return MedalType.Gold;
                case 10:
                    return MedalType.Silver;
                case 9:
                case 8:
                    return MedalType.Bronze;
                default:
                    return MedalType.None;
            }
        }
    }
}
