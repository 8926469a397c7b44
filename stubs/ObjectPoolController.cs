// Stand-in for the asset-store pooling package (ObjectPoolController, PoolableObject, ArrayHelper;
// not available here): one pool of clones per prefab. Instantiate reuses a clone that was given
// back, Destroy gives a clone back (up to maxPoolSize waiting ones), Preload makes inactive clones
// that have not woken yet. The PoolableObject settings are honoured: DontDestroyOnLoad for root
// clones, the OnPoolableObjectActivated/Deactivated messages, and on reuse the Awake/Start (and on
// give-back the OnDestroy) messages that make a reused clone look new, sent through reflection
// or, like Unity's messages, only to active objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class PoolableObject : MonoBehaviour
{
    public int maxPoolSize = 10;
    public int preloadCount;
    public bool doNotDestroyOnLoad;
    public bool sendAwakeStartOnDestroyMessage = true;
    public bool sendPoolableActivateDeactivateMessages;
    public bool useReflectionInsteadOfMessages;

    // Set on the clones a pool made; a clone of a clone starts without them.
    [NonCopied] internal ObjectPoolController.ObjectPool m_Pool;
    [NonCopied] internal bool m_Available;
    [NonCopied] internal bool m_Used;
}

public static class ArrayHelper
{
    public static void AddArrayElement<T>(ref T[] array, T element)
    {
        int n = array == null ? 0 : array.Length;
        var grown = new T[n + 1];
        if (n > 0)
        {
            Array.Copy(array, grown, n);
        }
        grown[n] = element;
        array = grown;
    }
}

public static class ObjectPoolController
{
    static readonly Dictionary<PoolableObject, ObjectPool> s_Pools = new Dictionary<PoolableObject, ObjectPool>(ReferenceEqualityComparer.Instance);

    public class ObjectPool
    {
        readonly PoolableObject m_Prefab;
        readonly List<PoolableObject> m_Objects = new List<PoolableObject>();
        readonly List<PoolableObject> m_Free = new List<PoolableObject>();

        internal ObjectPool(PoolableObject prefab)
        {
            m_Prefab = prefab;
        }

        /// <summary>Every clone of this pool, in use or waiting, active or not.</summary>
        public int GetObjectCount()
        {
            Clean();
            return m_Objects.Count;
        }

        /// <summary>One more clone waiting in the pool, inactive; made active (so woken) first when preloadActive.</summary>
        public void PreloadInstance(bool preloadActive)
        {
            PoolableObject po = NewClone(null, preloadActive);
            po.gameObject.SetActive(false);
            po.m_Available = true;
            m_Free.Add(po);
            if (Settings(po).doNotDestroyOnLoad && po.transform.parent == null)
            {
                Object.DontDestroyOnLoad(po.gameObject);
            }
        }

        void Clean()
        {
            m_Objects.RemoveAll(o => o == null);
            m_Free.RemoveAll(o => o == null);
        }

        PoolableObject Settings(PoolableObject clone)
        {
            return m_Prefab != null ? m_Prefab : clone;
        }

        PoolableObject NewClone(Transform parent, bool active)
        {
            if (m_Prefab == null)
            {
                throw new InvalidOperationException("The pool's prefab has been destroyed.");
            }
            GameObject source = m_Prefab.gameObject;
            bool was = source.m_ActiveSelf;
            GameObject go;
            // An inactive clone is made from an inactive source, so it does not wake; the flag is
            // put back at once without any lifecycle call.
            if (!active)
            {
                source.m_ActiveSelf = false;
            }
            try
            {
                go = Object.Instantiate(source, parent);
            }
            finally
            {
                source.m_ActiveSelf = was;
            }
            PoolableObject po = go.GetComponent<PoolableObject>();
            po.m_Pool = this;
            m_Objects.Add(po);
            return po;
        }

        internal GameObject Spawn(Transform parent)
        {
            Clean();
            PoolableObject po = null;
            if (m_Free.Count > 0)
            {
                po = m_Free[m_Free.Count - 1];
                m_Free.RemoveAt(m_Free.Count - 1);
            }
            GameObject go;
            if (po != null)
            {
                po.m_Available = false;
                go = po.gameObject;
                bool again = po.m_Used && Settings(po).sendAwakeStartOnDestroyMessage;
                List<MonoBehaviour> awoken = again ? Scripts(go, b => b.m_Awoken) : null;
                List<MonoBehaviour> started = again ? Scripts(go, b => b.m_Started) : null;
                go.transform.SetParent(parent, false);
                go.SetActive(true);
                if (again)
                {
                    Message(awoken, "Awake", Settings(po).useReflectionInsteadOfMessages);
                    Message(started, "Start", Settings(po).useReflectionInsteadOfMessages);
                }
            }
            else
            {
                po = NewClone(parent, true);
                go = po.gameObject;
                if (Settings(po).doNotDestroyOnLoad && go.transform.parent == null)
                {
                    Object.DontDestroyOnLoad(go);
                }
            }
            po.m_Used = true;
            if (Settings(po).sendPoolableActivateDeactivateMessages)
            {
                Message(Scripts(go, null, false), "OnPoolableObjectActivated", Settings(po).useReflectionInsteadOfMessages);
            }
            return go;
        }

        internal void Despawn(PoolableObject po)
        {
            if (po.m_Available)
            {
                return;
            }
            Clean();
            PoolableObject settings = Settings(po);
            GameObject go = po.gameObject;
            if (m_Free.Count >= settings.maxPoolSize)
            {
                m_Objects.Remove(po);
                po.m_Pool = null;
                Object.Destroy(go);
                return;
            }
            if (settings.sendPoolableActivateDeactivateMessages)
            {
                Message(Scripts(go, null, false), "OnPoolableObjectDeactivated", settings.useReflectionInsteadOfMessages);
            }
            if (settings.sendAwakeStartOnDestroyMessage)
            {
                Message(Scripts(go, b => b.m_Awoken), "OnDestroy", settings.useReflectionInsteadOfMessages);
            }
            go.SetActive(false);
            po.m_Available = true;
            m_Free.Add(po);
            if (settings.doNotDestroyOnLoad && go.transform.parent == null)
            {
                Object.DontDestroyOnLoad(go);
            }
        }

        // The scripts of an object (and of its children when deep) that pass the filter.
        static List<MonoBehaviour> Scripts(GameObject go, Predicate<MonoBehaviour> filter, bool deep = true)
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && (filter == null || filter(mb)))
                {
                    list.Add(mb);
                }
            }
            if (deep)
            {
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    list.AddRange(Scripts(go.transform.GetChild(i).gameObject, filter, true));
                }
            }
            return list;
        }

        // Reflection reaches inactive objects too; Unity's messages only reach active ones.
        static void Message(List<MonoBehaviour> targets, string method, bool reflection)
        {
            foreach (MonoBehaviour mb in targets)
            {
                if (mb == null || (!reflection && !mb.gameObject.activeInHierarchy))
                {
                    continue;
                }
                MethodInfo m = Engine.FindMethod(mb.GetType(), method);
                if (m != null && m.GetParameters().Length == 0)
                {
                    Engine.Call(mb, m, null);
                }
            }
        }
    }

    static ObjectPool GetPool(PoolableObject prefab, bool create)
    {
        if (prefab == null)
        {
            return null;
        }
        if (prefab.m_Pool != null)
        {
            return prefab.m_Pool;
        }
        var stale = new List<PoolableObject>();
        foreach (PoolableObject key in s_Pools.Keys)
        {
            if (key == null)
            {
                stale.Add(key);
            }
        }
        foreach (PoolableObject key in stale)
        {
            s_Pools.Remove(key);
        }
        ObjectPool pool;
        if (!s_Pools.TryGetValue(prefab, out pool) && create)
        {
            pool = new ObjectPool(prefab);
            s_Pools[prefab] = pool;
        }
        return pool;
    }

    /// <summary>The pool of a prefab, or null while none has been made for it.</summary>
    public static ObjectPool _GetPool(PoolableObject prefab)
    {
        return GetPool(prefab, false);
    }

    public static GameObject Instantiate(GameObject prefab, Transform parent)
    {
        PoolableObject po = prefab != null ? prefab.GetComponent<PoolableObject>() : null;
        if (po == null)
        {
            return Object.Instantiate(prefab, parent);
        }
        return GetPool(po, true).Spawn(parent);
    }

    public static void Destroy(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        PoolableObject po = obj.GetComponent<PoolableObject>();
        if (po == null || po.m_Pool == null)
        {
            Object.Destroy(obj);
            return;
        }
        po.m_Pool.Despawn(po);
    }

    /// <summary>Inactive clones until the pool holds the prefab's preloadCount objects.</summary>
    public static void Preload(GameObject prefab)
    {
        PoolableObject po = Poolable(prefab);
        if (po == null)
        {
            return;
        }
        ObjectPool pool = GetPool(po, true);
        while (pool.GetObjectCount() < po.preloadCount)
        {
            pool.PreloadInstance(false);
        }
    }

    /// <summary>One more inactive clone in the prefab's pool.</summary>
    public static void PreloadOne(GameObject prefab)
    {
        PoolableObject po = Poolable(prefab);
        if (po != null)
        {
            GetPool(po, true).PreloadInstance(false);
        }
    }

    static PoolableObject Poolable(GameObject prefab)
    {
        PoolableObject po = prefab != null ? prefab.GetComponent<PoolableObject>() : null;
        if (po == null)
        {
            Debug.LogWarning("Can not preload an object without a PoolableObject component: " + (prefab != null ? prefab.name : "null"));
        }
        return po;
    }
}
