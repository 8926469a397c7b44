/*
 * Registers this component with the shared Pool on Awake, initialises each configured PoolDetail
 * and hands it to the pool, then runs a tagged MEC coroutine. That coroutine calls Preload on
 * every item once per frame until all items report nothing left to load, and then kills itself by
 * tag.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

namespace BraraNex.PoolManager
{
	[AddComponentMenu("BraraNex/PoolManager/PoolManager")]
	public class PoolManager : MonoBehaviour
	{
		[SerializeField]
		private PoolDetail[] m_Items;

		private string m_Tag;
		private int m_NeedLoadedNum;
        private Pool m_Pool;
        private void Awake()
		{
            m_Pool = Pool.GetInstance();
            m_Pool.CreatePool(this);
            // An empty item array skips item registration and never starts the preload coroutine.
            m_NeedLoadedNum = m_Items.Length;
            if (m_NeedLoadedNum <= 0)
            {
                return;
            }
            for (int i = 0; i < m_NeedLoadedNum; i++)
            {
                m_Items[i].Init();
                m_Pool.PutItemInList(m_Items[i]);
            }
            // The tag lets Preload stop this coroutine by name through KillCoroutines once loading
            // finishes.
            m_Tag = "PoolManager " + gameObject.name + "-" + UnityEngine.Time.realtimeSinceStartup;
            Timing.RunCoroutine(Preload(), m_Tag);
        }

		private IEnumerator<float> Preload()
		{
            while (m_NeedLoadedNum > 0)
            {
                // The count is reset on each pass and reduced for each item whose isNeedLoadNum
                // has reached zero. For example, 3 items with 2 finished end the pass at 1, so
                // another frame runs.
                m_NeedLoadedNum = m_Items.Length;

                for (int i = 0; i < m_NeedLoadedNum; i++)
                {
                    m_Items[i].Preload();
                    if (m_Items[i].isNeedLoadNum <= 0)
                    {
                        m_NeedLoadedNum -= 1;
                    }
                }
                if (m_NeedLoadedNum <= 0)
                {
                    Timing.KillCoroutines(m_Tag);
                    yield break;
                }
                yield return Timing.WaitForOneFrame;
            }
		}
	}
}
