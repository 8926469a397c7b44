/*
 * Wraps GameObject activation: the setter changes the object's own flag, while the getter reads
 * activeInHierarchy, which includes its parents.
 */
using UnityEngine;

namespace BraraNex.PoolManager
{
    internal static class PoolableExtensions
    {
        internal static void _SetActive(this GameObject obj, bool active)
        {
            obj.SetActive(active);
        }

        internal static bool _GetActive(this GameObject obj)
        {
            return obj.activeInHierarchy;
        }
    }
}
