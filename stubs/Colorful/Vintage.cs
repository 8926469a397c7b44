// Stand-in for Colorful FX's Vintage (an asset-store package not available here): the effect and
// its list of Instagram-like filters, whose names are also the lookup textures' names under
// Resources "InstagramFast/".
namespace Colorful
{
    public class Vintage : BaseEffect
    {
        public enum InstragramFilter
        {
            None, F1977, Amaro, Brannan, Earlybird, Hefe, Hudson, Inkwell, Kelvin, LordKelvin, Nashville,
            Rise, Sierra, Sutro, Toaster, Valencia, Walden, XProII
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Vintage";
        }
    }
}
