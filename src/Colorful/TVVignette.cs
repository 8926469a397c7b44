/*
 * Darkens the frame edges: Size and Offset go to the shader as _Params. An Offset of 1 or more
 * copies the frame unchanged without the shader.
 */
using System;
using UnityEngine;

namespace Colorful
{
	[ExecuteInEditMode]
	[AddComponentMenu("Colorful FX/Camera Effects/TV Vignette")]
	[HelpURL("http://docs.example/colorful/doc/camera-effects/tv-vignette.html")]
	public class TVVignette : BaseEffect
	{
		[Min(0f)]
		public float Size = 25f;

		[Range(0f, 1f)]
		public float Offset = .2f;

		protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (Offset >= 1f)
			{
				Graphics.Blit(source, destination);
				return;
			}

			Material.SetVector("_Params", new Vector2(Size, Offset));
			Graphics.Blit(source, destination, Material);
		}

		protected override string GetShaderName()
		{
			return "Hidden/Colorful/TV Vignette";
		}
	}
}
