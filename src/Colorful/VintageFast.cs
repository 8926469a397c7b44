/*
 * Picks a lookup texture by Filter. The texture is reloaded from Resources only when Filter
 * differs from the last one applied, None clears it, and the base class then renders the frame.
 */
using UnityEngine;

namespace Colorful
{
	[ExecuteInEditMode]
	[AddComponentMenu("Colorful FX/Color Correction/Vintage")]
	[HelpURL("http://docs.example/colorful/doc/color-correction/vintage-fast.html")]
	public class VintageFast : LookupFilter3D
	{
		public Vintage.InstragramFilter Filter;
		
		protected Vintage.InstragramFilter m_CurrentFilter;
		
		protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (Filter != m_CurrentFilter)
			{
				m_CurrentFilter = Filter;

				if (Filter == Vintage.InstragramFilter.None)
				{
					LookupTexture = null;
				}
				else
				{
					LookupTexture = Resources.Load<Texture2D>("InstagramFast/" + Filter.ToString());
				}
			}
			
			base.OnRenderImage(source, destination);
		}
	}
}
