/*
 * Enumerates medal kinds, where None is 0 and Diamond through Bronze take 1 to 4.
 */
namespace SolneDex.ViewModels
{
    public enum MedalType
    {
        None = 0,
        Diamond = 1,
        Gold = 2,
        Silver = 3,
        Bronze = 4
    }

}
