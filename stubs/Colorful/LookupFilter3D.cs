// Stand-in for Colorful FX's LookupFilter3D (an asset-store package not available here): grades the
// frame through a lookup texture; without one the frame is copied through unchanged.
using UnityEngine;

namespace Colorful
{
    public class LookupFilter3D : BaseEffect
    {
        public Texture2D LookupTexture;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (LookupTexture == null)
            {
                Graphics.Blit(source, destination);
                return;
            }
            Material.SetTexture("_LookupTex", LookupTexture);
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Lookup Filter 3D";
        }
    }
}
