/*
 * Keeps a static registry that maps item IDs to the PoolableObject prefabs registered from
 * PoolDetail entries, and sends every spawn and removal through ObjectPoolController. Spawning by
 * ID looks the prefab up in that registry, while spawning by GameObject or Transform passes the
 * object straight through. The registry and pool list are static, so every Pool instance shares
 * them, and an ID must go through PutItemInList before Spawn can find it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraraNex.PoolManager
{
    public class Pool
    {
        private static Pool m_Instance;

        private static Dictionary<string, PoolableObject> m_PoolItems = new Dictionary<string, PoolableObject>();

        private static PoolManager[] m_Pools;

        /// <summary>
        /// Creates the single instance on the first call; its instance methods still write to the
        /// static fields.
        /// </summary>
        public static Pool GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new Pool();
            }
            return m_Instance;
        }

        public void PutItemInList(PoolDetail poolDetail)
        {
            string itemID = poolDetail.itemID;
            // Null or empty IDs are ignored without logging. The value stored is poolableObject,
            // which PoolDetail only assigns in Init, so Init has to run first.
            if (itemID == null || itemID == string.Empty)
            {
                return;
            }
            // A duplicate ID logs an error and keeps the first registration.
            if (m_PoolItems.ContainsKey(itemID))
            {
                UnityEngine.Debug.LogError("对象的ID重复了" + itemID + " " + poolDetail.item.ToString());
                return;
            }
            m_PoolItems.Add(poolDetail.itemID, poolDetail.poolableObject);
        }

        public void CreatePool(PoolManager pool)
        {
            if (m_Pools == null)
            {
                m_Pools = new PoolManager[0];
            }
            ArrayHelper.AddArrayElement(ref m_Pools, pool);
        }

        public static GameObject Spawn(GameObject item)
        {
            return ObjectPoolController.Instantiate(item, null);
        }

        public static GameObject Spawn(Transform item)
        {
            return ObjectPoolController.Instantiate(item.gameObject, null);
        }

        public static GameObject Spawn(string itemID)
        {
            // An empty ID logs an error but still reaches the lookup. Since PutItemInList never
            // stores an empty key, it then logs the missing-item error and returns null. Null
            // returns here because Dictionary.ContainsKey throws on a null key.
            if (itemID == string.Empty || itemID == null)
            {
                UnityEngine.Debug.LogError("ID为空，无法生成对象");
                if (itemID == null)
                {
                    return null;
                }
            }
            if (m_PoolItems.ContainsKey(itemID))
            {
                return ObjectPoolController.Instantiate(m_PoolItems[itemID].gameObject, null);
            }
            UnityEngine.Debug.LogErrorFormat("缓冲池中不存在当前{0}对象", itemID);
            return null;
        }

        public static GameObject Spawn(string itemID, Transform parent)
        {
            if (itemID == string.Empty || itemID == null)
            {
                UnityEngine.Debug.LogError("ID为空，无法生成对象");
                if (itemID == null)
                {
                    return null;
                }
            }
            // Unlike the overload without a parent, an unknown ID returns null without logging
            // anything.
            if (m_PoolItems.ContainsKey(itemID))
            {
                return ObjectPoolController.Instantiate(m_PoolItems[itemID].gameObject, parent);
            }
            return null;
        }

        public static GameObject Spawn(GameObject item, Transform parent)
        {
            return ObjectPoolController.Instantiate(item, parent);
        }

        public static GameObject Spawn(Transform item, Transform parent)
        {
            return Spawn(item.gameObject, parent);
        }

        public static void Remove(GameObject item)
        {
            ObjectPoolController.Destroy(item);
        }

        public static void Remove(Transform item)
        {
            ObjectPoolController.Destroy(item.gameObject);
        }

        public static void Remove(object item)
        {
            // Anything that isn't a Component, null included, is ignored.
            if (item is Component)
            {
                ObjectPoolController.Destroy((item as Component).gameObject);
            }
        }

        public static void Remove<T>(T[] array)
        {
            if (array == null || array.Length <= 0)
            {
                return;
            }
            // Each element is passed as object, so the object overload runs and only Component
            // elements are removed.
            for (int i = 0; i < array.Length; i++)
            {
                Remove((object)array[i]);
            }
        }
    }
}
