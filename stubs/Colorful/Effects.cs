// Stand-in for Colorful FX's Pixelate, RadialBlur, Vibrance and FastMobileBloom (an asset-store
// package not available here): each sets its parameters on its material and blits the frame through
// it, so switching one on or off (Behaviour.enabled) changes what the camera renders.
using UnityEngine;

namespace Colorful
{
    public class Pixelate : BaseEffect
    {
        [Min(1f)]
        public float Scale = 80f;

        public float Ratio = 1f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Material.SetVector("_Params", new Vector2(Scale, Ratio));
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Pixelate";
        }
    }

    public class RadialBlur : BaseEffect
    {
        [Range(0f, 1f)]
        public float Strength = 0.1f;

        [Min(0f)]
        public float Sharpness = 40f;

        public Vector2 Center = new Vector2(0.5f, 0.5f);

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Material.SetVector("_Center", Center);
            Material.SetVector("_Params", new Vector2(Strength, Sharpness));
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Radial Blur";
        }
    }

    public class Vibrance : BaseEffect
    {
        [Range(-100f, 100f)]
        public float Amount = 30f;

        public float RedChannel = 1f;
        public float GreenChannel = 1f;
        public float BlueChannel = 1f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Material.SetFloat("_Amount", Amount * 0.01f);
            Material.SetVector("_Channels", new Vector3(RedChannel, GreenChannel, BlueChannel));
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Vibrance";
        }
    }

    public class FastMobileBloom : BaseEffect
    {
        [Range(0f, 5f)]
        public float Intensity = 1f;

        [Range(0f, 1f)]
        public float Threshold = 0.8f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Material.SetFloat("_Intensity", Intensity);
            Material.SetFloat("_Threshold", Threshold);
            Graphics.Blit(source, destination, Material);
        }

        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Fast Mobile Bloom";
        }
    }
}
