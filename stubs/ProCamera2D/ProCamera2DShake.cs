// Stand-in for ProCamera2D's shake extension (Com.LuisPedroFonseca.ProCamera2D, an asset-store
// package not available here): it keeps the shakes asked for, by preset index, in order.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        public List<int> Shakes = new List<int>();

        public void Shake(int presetIndex)
        {
            Shakes.Add(presetIndex);
        }
    }
}
