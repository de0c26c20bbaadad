/*
 * Closed set of two sex values with display names and one-letter codes. The constructor is
 * private, so Male and Female are the only instances and can be compared by reference.
 */
namespace SolneDex.ViewModels
{
    public class Sex
    {
        private Sex(string name, string abbreviation)
        {
            this.Name = name;
            this.Abbreviation = abbreviation;
        }

        public static Sex Male { get; } = new Sex("Male", "M");

        public static Sex Female { get; } = new Sex("Female", "F");

        public static Sex[] Sexes { get; } = new Sex[]
        {
            Male,
            Female,
        };

        /// <summary>
        /// Any code other than exactly "M" or "F", including lowercase letters or null, returns
        /// null.
        /// </summary>
        public static Sex FromAbbreviation(string abbreviation)
        {
            switch (abbreviation)
            {
                case "M":
                    return Male;
                case "F":
                    return Female;
                default:
                    return null;
            }
        }

        public string Name { get; }

        public string Abbreviation { get; }
    }
}
