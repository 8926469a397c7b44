// Stand-in for Colorful FX's Pixelate, RadialBlur, Vibrance and FastMobileBloom (an asset-store
// package not available here): each blits the frame through its own material (BaseEffect), so
// switching one on or off (Behaviour.enabled) changes what the camera renders.
namespace Colorful
{
    public class Pixelate : BaseEffect
    {
        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Pixelate";
        }
    }

    public class RadialBlur : BaseEffect
    {
        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Radial Blur";
        }
    }

    public class Vibrance : BaseEffect
    {
        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Vibrance";
        }
    }

    public class FastMobileBloom : BaseEffect
    {
        protected override string GetShaderName()
        {
            return "Hidden/Colorful/Fast Mobile Bloom";
        }
    }
}
