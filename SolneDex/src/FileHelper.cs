/*
 * Resolves the platform IFileHelper through DependencyService on first access and returns that
 * cached instance afterwards.
 */
using Xamarin.Forms;
namespace SolneDex
{
    internal static class FileHelper
    {
        private static IFileHelper singleton;
        public static IFileHelper Singleton
        {
            get
            {
                if (singleton == null)
                {
                    singleton = DependencyService.Get<IFileHelper>();
                }
                return singleton;
            }
        }
    }
}
