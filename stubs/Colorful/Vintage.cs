// Stand-in for Colorful FX's Vintage (an asset-store package not available here): only its list of
// Instagram-like filters, whose names are also the lookup textures' names under Resources
// "InstagramFast/"; nothing here uses it as an effect.
namespace Colorful
{
    public static class Vintage
    {
        public enum InstragramFilter
        {
            None, F1977, Amaro, Brannan, Earlybird, Hefe, Hudson, Inkwell, Kelvin, LordKelvin, Nashville,
            Rise, Sierra, Sutro, Toaster, Valencia, Walden, XProII
        }
    }
}
