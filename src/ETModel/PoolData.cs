/*
 * Holds the idle GameObjects of one pool in a dictionary keyed by instance id, and works with
 * PoolObjExtend's idle timers and the PooledGoLease component. PushObj stores an object, restarts
 * its idle-unload timer and deactivates it. GetObj takes one entry out, cancels that timer, bumps
 * the lease generation, kills bound tweens and reactivates the object. Release drops an entry
 * without touching its timer. PoolKeyMetrics is a bare holder of two counters and a timestamp with
 * no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using ETModel;


namespace ETModel
{
    /// <summary>池数据：按 instanceId 缓存池内对象。</summary>
    public class PoolData
    {
        /// <summary>
        /// Keyed by GetInstanceID, so pushing the same object twice keeps a single entry.
        /// </summary>
        public Dictionary<int, GameObject> PoolList = new Dictionary<int, GameObject>();

        public PoolData(GameObject obj)
        {
            PushObj(obj);
        }

        /// <summary>将对象压入池</summary>
        /// <param name="obj">待缓存对象</param>
        public void PushObj(GameObject obj)
        {
            int id = obj.GetInstanceID();
            //断言 池里是否已缓存
            if (PoolList.ContainsKey(id)) return;
            PoolList[id] = obj; //缓存对象
            // Using cancels any timer left for this instance before UnUsing registers a fresh
            // idle-unload timer, so at most one timer is pending per object.
            PoolObjExtend.Using(obj);
            PoolObjExtend.UnUsing(obj);
            if (obj.activeSelf)
                obj.SetActive(false);
        }

        /// <summary>从池中取出对象：撤销待机计时器，推进租约生成号，终止绑定的 tween 并激活对象。</summary>
        /// <returns>从池中取出的对象，池中没有时返回 null</returns>
        public GameObject GetObj()
        {
            // k stays 0 and value stays null when the dictionary is empty, which falls through to
            // the null return below.
            int k = 0;
            GameObject value = null;
            foreach (KeyValuePair<int, GameObject> item in PoolList)
            {
                k = item.Key;
                value = item.Value;
                // Dictionary enumeration order is not defined, so which idle object is handed out
                // is unspecified.
                break; //只取第一个 且不遍历
            }
            // Unity's equality treats a destroyed GameObject as null. Such a stale first entry is
            // removed, and this call returns null.
            if (value == null)
            {
                if (k != 0) PoolList.Remove(k);
                return null;
            }
            // 取出 == 停止离池计时
            PoolList.Remove(k);
            PoolObjExtend.Using(value);
            PooledGoLease lease = PooledGoLease.GetOrAdd(value);
            lease.InPool = false;
            // Each take-out gets a new Generation number; for example, 3 becomes 4.
            lease.Generation = lease.Generation + 1;
            lease.KillBoundTweens();
            if (!value.activeSelf)
                value.SetActive(true);
            Canvas canvas = value.GetComponent<Canvas>();
            if (canvas != null)
                canvas.enabled = true;
            return value;
        }

        /// <summary>
        /// 从池中移除指定对象
        /// </summary>
        /// <param name="id">cacheGameObject.GetInstanceID()</param>
        public void Release(int id)
        {
            // Only the dictionary entry is removed; the idle timer registered in PoolObjExtend is
            // not cancelled.
            if (PoolList.ContainsKey(id))
                PoolList.Remove(id);
        }
    }

    public sealed class PoolKeyMetrics
    {
        public int Active;
        public int RecentPeak;
        public float LastUseUnscaled;
    }
}
