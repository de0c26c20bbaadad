// Stand-in for FFImageLoading.Forms' CachedImage (the package is not served here): a plain
// Xamarin.Forms Image with the one extra property the app's XAML sets.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }
    }
}
