// Stand-in for Colorful FX's BaseEffect (an asset-store package not available here): the camera
// effect base that the game's TVVignette and VintageFast derive from. Its material is made from the
// effect's shader on first use; OnRenderImage blits the frame through it.
using UnityEngine;

namespace Colorful
{
    public abstract class BaseEffect : MonoBehaviour
    {
        Material m_Material;

        protected Material Material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find(GetShaderName()));
                }
                return m_Material;
            }
        }

        protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, Material);
        }

        protected abstract string GetShaderName();
    }
}
