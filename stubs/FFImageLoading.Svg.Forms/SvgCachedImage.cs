// Stand-in for the FFImageLoading.Svg.Forms package, which is not served here: an image view with
// the properties the app sets. Rasterizing SVG is a renderer's part and is not rebuilt.
using System.Globalization;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : Image
    {
        public bool FadeAnimationEnabled { get; set; }

        public int LoadingDelay { get; set; }
    }
}

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => ImageSource.FromFile(value);
    }
}
