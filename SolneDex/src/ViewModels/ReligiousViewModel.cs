/*
 * Turns a score into a rank. Each 1000 points raise the degree by one, up to 5, and the degree
 * together with the sex selects an avatar image and a title text key.
 */
namespace SolneDex.ViewModels
{
    using System;
    using System.Linq;
    using Xamarin.Forms;

    public class ReligiousViewModel : ViewModel
    {
        public ReligiousViewModel(Sex sex, int score)
        {
            this.Sex = sex;
            this.Score = score;
            // Example: a score of 2500 gives 2500/1000 + 1 = 3, while 7200 gives 8, which is
            // capped to 5.
            this.Degree = Math.Min((score / 1000) + 1, 5);

            // A null sex falls back to the male image and title.
            var male = (this.Sex ?? Sex.Male) == Sex.Male;
            this.ImagePath = GetImagePath(male, this.Degree);

            var titleKey = string.Format("L{0}{1}", this.Degree, male ? "male" : "female");
            this.Title = TextDataViewModel.GetText(titleKey);
        }

        /// <summary>
        /// Lowest score of the current degree; for example, degree 3 gives 2000.
        /// </summary>
        public int GetBaseScore()
        {
            return (this.Degree - 1) * 1000;
        }

        public Sex Sex { get; }

        public int Score { get; }

        public int Degree { get; }

        public string Title { get; }

        public string ImagePath { get; }

        public static string GetImagePath(bool male, int level)
        {
            return "f_avatar_" + (male ? "m" : "f") + level + ".png";
        }
    }
}
