/*
 * Describes one pooled prefab as set up in the inspector and drives its preloading. Init copies
 * the serialized settings onto the prefab's PoolableObject component, adding that component if it
 * is absent. It then either preloads at once or arms two frame counters, after which each call to
 * Preload is one tick and creates at most one instance until the pool holds preloadCount objects.
 * isNeedLoadNum reports how many are still missing and also caches the pool reference that Preload
 * relies on. Pool.PutItemInList reads itemID and poolableObject, so Init has to run before
 * registration.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace BraraNex.PoolManager
{
    [Serializable]
    public class PoolDetail
    {
        /// <summary>
        /// Holds the serialized inspector values, which the outer class reads only through these
        /// read-only properties.
        /// </summary>
        [Serializable]
        private class Detail
        {
            [SerializeField]
            [LabelText("加载ID")]
            [Tooltip("加载对象需要的ID")]
            private string m_ItemID;

            /// <summary>
            /// A value of zero or less turns preloading off in both Init and Preload.
            /// </summary>
            [LabelText("预加载数量")]
            [Tooltip("预置体当ObjectPoolController.Preload(GameObject)被调用的时候，会缓冲实例化到缓冲池中的个数。")]
            [SerializeField]
            private int m_PreloadCount;

            /// <summary>
            /// Counted in Preload calls, and reloaded into m_BetweenFrame after each preload
            /// attempt.
            /// </summary>
            [LabelText("预加载帧数间隔")]
            [Tooltip("每个预加载之间的帧数")]
            [SerializeField]
            private int m_PreloadBetweenDelayFrame;

            /// <summary>
            /// Loaded into m_DelayFrame by Init and counted down once per Preload call.
            /// </summary>
            [LabelText("等待预加载帧数")]
            [Tooltip("预加载之前等待的帧数")]
            [SerializeField]
            private int m_PreloadDelayFrame;

            [LabelText("切换场景不卸载")]
            [Tooltip("切换场景的时候并不会被卸载。")]
            [SerializeField]
            private bool m_DoNotDestroyOnLoad;

            [LabelText("使用Pool消息")]
            [Tooltip("如果启用，实例化或者移除之后立即调用OnPoolableObjectActivated和OnPoolableObjectDeactivated。")]
            [SerializeField]
            private bool m_SendPoolMessages;
            [LabelText("使用反射")]

            [Tooltip("如果启用，调用Awake(), Start(), 和 OnDestroy()，OnPoolableObjectActivated和OnPoolableObjectDeactivated方法时候不是使用unity的消息系统。当对象在被销毁之前被实例化为不活跃或被停用时，这是有用的。（unity的消息系统只有在对象活跃的时候才可以调用）。")]
            [SerializeField]
            private bool m_UseReflectionMessages;

            [SerializeField]
            private GameObject m_Item;

            /// <summary>
            /// Copied to PoolableObject.maxPoolSize in Init, defaulting to 10.
            /// </summary>
            [LabelText("最大缓冲数量")]
            [Tooltip("这个预置体的最大缓冲池中的实例数。")]
            [SerializeField]
            private int m_MaxPoolSize = 10;

            [LabelText("使用unity消息")]
            [Tooltip("如果启用，则对象调用\"ObjectPoolController.Destroy(GameObject)\",\"ObjectPoolController.Instantiate(GameObject)\"的时候会接收到Awake(), Start(), 和 OnDestroy()消息。通过这种方式，可以模拟对象的实例化被分别销毁。\n注意：Awake(), Start(), 和 OnDestroy()会在实例化或者移除之后立即被调用，所以当不希望重复调用这些参数的时候，请使用OnPoolableObjectActivated和OnPoolableObjectDeactivated来更改数据")]
            [SerializeField]
            private bool m_SendUnityMessage = true;

            public GameObject item
            {
                get
                {
                    return m_Item;
                }
            }

            public string itemID
            {
                get
                {
                    return m_ItemID;
                }
            }

            public int maxPoolSize
            {
                get
                {
                    return m_MaxPoolSize;
                }
            }

            public int preloadCount
            {
                get
                {
                    return m_PreloadCount;
                }
            }

            public bool doNotDestroyOnLoad
            {
                get
                {
                    return m_DoNotDestroyOnLoad;
                }
            }

            public bool sendUnityMessage
            {
                get
                {
                    return m_SendUnityMessage;
                }
            }

            public bool sendPoolMessage
            {
                get
                {
                    return m_SendPoolMessages;
                }
            }

            public bool useReflectionMessages
            {
                get
                {
                    return m_UseReflectionMessages;
                }
            }

            public int preloadDelayFrame
            {
                get
                {
                    return m_PreloadDelayFrame;
                }
            }

            public int preloadBetweenDelayFrame
            {
                get
                {
                    return m_PreloadBetweenDelayFrame;
                }
            }
        }

        [SerializeField]
        private Detail m_Detail;

        /// <summary>
        /// Assigned only by Init, and stays null if no prefab is set.
        /// </summary>
        private PoolableObject m_PoolableObject;

        /// <summary>
        /// Countdown between preloads. It starts at 0, so the first preload happens as soon as the
        /// initial delay has run out.
        /// </summary>
        private int m_BetweenFrame;

        /// <summary>
        /// Countdown before the first preload. Once it reaches 0 it stays there, so later calls
        /// skip this stage.
        /// </summary>
        private int m_DelayFrame;

        /// <summary>
        /// Cached pool for the prefab, fetched only by isNeedLoadNum. While it is null, Preload
        /// uses PreloadOne and does not subtract the objects that already exist.
        /// </summary>
        private ObjectPoolController.ObjectPool m_Pool;

        public PoolableObject poolableObject
        {
            get
            {
                return m_PoolableObject;
            }
        }

        public string itemID
        {
            get
            {
                return m_Detail.itemID;
            }
        }

        public GameObject item
        {
            get
            {
                return m_Detail.item;
            }
        }

        public void Init()
        {
            // Without a prefab nothing is set up and poolableObject stays null.
            if (m_Detail.item == null)
            {
                return;
            }
            // The component is looked up on, and if needed added to, the referenced prefab itself,
            // so instances made from it afterwards carry the same component.
            m_PoolableObject = m_Detail.item.GetComponent<PoolableObject>();
            if (m_PoolableObject == null)
            {
                m_PoolableObject = m_Detail.item.AddComponent<PoolableObject>();
            }
            m_PoolableObject.maxPoolSize = m_Detail.maxPoolSize;
            m_PoolableObject.preloadCount = m_Detail.preloadCount;
            m_PoolableObject.doNotDestroyOnLoad = m_Detail.doNotDestroyOnLoad;
            m_PoolableObject.sendAwakeStartOnDestroyMessage = m_Detail.sendUnityMessage;
            m_PoolableObject.sendPoolableActivateDeactivateMessages = m_Detail.sendPoolMessage;
            m_PoolableObject.useReflectionInsteadOfMessages = m_Detail.useReflectionMessages;
            m_BetweenFrame = 0;
            m_DelayFrame = m_Detail.preloadDelayFrame;
            // Preloading happens at once only when both delays are zero or negative. Preload
            // returns early in exactly that case, so the two paths never both run for the same
            // settings.
            if (m_Detail.preloadCount > 0 && m_Detail.preloadBetweenDelayFrame <= 0 && m_Detail.preloadDelayFrame <= 0)
            {
                ObjectPoolController.Preload(m_Detail.item);
            }
        }

        public int isNeedLoadNum
        {
            get
            {
                // The result goes negative if the pool already holds more than preloadCount
                // objects. If no pool exists yet, the full count is needed.
                if (m_Detail.preloadCount <= 0)
                {
                    return 0;
                }
                if (m_Pool == null)
                {
                    m_Pool = ObjectPoolController._GetPool(m_PoolableObject);
                }
                if (m_Pool == null)
                {
                    return m_Detail.preloadCount;
                }
                return m_Detail.preloadCount - m_Pool.GetObjectCount();
            }
        }

        public void Preload()
        {
            if (m_Detail.item == null)
            {
                return;
            }
            if (m_Detail.preloadDelayFrame <= 0 && m_Detail.preloadBetweenDelayFrame <= 0)
            {
                return;
            }
            if (m_Detail.preloadCount <= 0)
            {
                return;
            }
            // With a delay of 2, a gap of 3, a count of 2 and no cached pool: call 1 lowers the
            // delay to 1 and returns. Call 2 lowers it to 0, finds the gap counter at 0, resets it
            // to 3 and preloads. Calls 3 and 4 count the gap down to 1, and call 5 reaches 0 and
            // preloads again.
            if (m_DelayFrame > 0)
            {
                m_DelayFrame--;
            }
            if (m_DelayFrame > 0)
            {
                return;
            }
            if (m_BetweenFrame > 0)
            {
                m_BetweenFrame--;
            }
            if (m_BetweenFrame > 0)
            {
                return;
            }
            // The counter is reset before the count check, so a call that finds enough objects
            // still restarts the wait.
            m_BetweenFrame = m_Detail.preloadBetweenDelayFrame;
            int num = m_Detail.preloadCount;
            if (m_Pool != null)
            {
                num -= m_Pool.GetObjectCount();
            }
            if (num <= 0)
            {
                return;
            }
            try
            {
                // The prefab's own active flag, not its hierarchy state, is handed to
                // PreloadInstance.
                bool activeSelf = m_Detail.item.activeSelf;
                if (m_Pool == null)
                {
                    ObjectPoolController.PreloadOne(m_Detail.item);
                }
                else
                {
                    m_Pool.PreloadInstance(activeSelf);
                }
            }
            finally
            {
            }
        }
    }
}
