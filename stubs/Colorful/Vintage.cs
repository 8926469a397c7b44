// Stand-in for Colorful FX's Vintage (an asset-store package not available here): the effect and
// its list of Instagram-like filters, whose names are also the lookup textures' names under
// Resources "InstagramFast/".
using UnityEngine;

namespace Colorful
{
    public class Vintage : BaseEffect
    {
        public enum InstragramFilter
        {
            None, F1977, Amaro, Brannan, Earlybird, Hefe, Hudson, Inkwell, Kelvin, LordKelvin, Nashville,
            Rise, Sierra, Sutro, Toaster, Valencia, Walden, XProII
        }

        public InstragramFilter Filter;

        [Range(0f, 1f)]
        public float Amount = 1f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (Filter == InstragramFilter.None || Amount <= 0f)
            {
                Graphics.Blit(source, destination);
                return;
            }
            Material.SetTexture("_LookupTex", Resources.Load<Texture2D>("InstagramFast/" + Filter.ToString()));
            Material.SetFloat("_Amount", Amount);
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Vintage";
        }
    }
}
