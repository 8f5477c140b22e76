/*
 * Tracks one idle-unload timer per pooled GameObject in a static map from instance id to timer id.
 * UnUsing and UnUsingTime replace any existing timer with a new one, and Using cancels it when the
 * object is taken out. When a timer fires, the callback leaves the object alone if it was
 * destroyed or its PooledGoLease is not marked InPool. It re-arms for IdleTtlMs if
 * ResourcesComponent asks to retain the object. Otherwise it calls UnLoad, which destroys the
 * object only if it is still registered in the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ETModel
{
    /// <summary>对象池扩展：入池对象登记待机回收计时器，到期时若仍在池中则卸载。
    /// 计时回调校验实例 id 与 PooledGoLease.InPool，避免误卸载已被取出的对象。</summary>
    public static class PoolObjExtend
    {
        /// <summary>待机回收默认时长（毫秒）</summary>
        private const int IdleTtlMs = 10000;
        /// <summary>UnUsingTime 的默认时长（毫秒）</summary>
        private const int IdleTtlMaxMs = 20000;

        /// <summary>登记了待机计时器的 instanceId → timerId；同一对象只有一个计时器 id，后续替换要先取消旧的。</summary>
        private static Dictionary<int, long> destroyTimerDic = new Dictionary<int, long>();

        /// <summary>取消待机回收计时器（对象被取用时调用）</summary>
        /// <param name="self"></param>
        public static void Using(this GameObject self)
        {
            int instanceId = self.GetInstanceID();
            // No entry means no pending timer, so there is nothing to cancel.
            if (!destroyTimerDic.ContainsKey(instanceId))
                return;
            long cacheTimerEventId = destroyTimerDic[instanceId];
            TimerComponent.Instance.RemoveTimer(cacheTimerEventId);
            destroyTimerDic.Remove(instanceId);
        }

        /// <summary>按默认时长 IdleTtlMs 登记待机回收计时器。</summary>
        /// <param name="self"></param>
        public static void UnUsing(this GameObject self)
        {
            UnUsingTime(self, IdleTtlMs);
        }

        /// <summary>登记待机回收计时器；到期时若对象仍在池中，
        /// 按 ResourcesComponent.ShouldRetainIdlePooled 续期或卸载。</summary>
        /// <param name="self">登记回收计时的实例</param>
        /// <param name="delayMs">延时毫秒数</param>
        public static void UnUsingTime(this GameObject self, int delayMs = IdleTtlMaxMs)
        {
            int instanceId = self.GetInstanceID();
            // The callback captures the object and its id when the timer is registered, rather
            // than looking them up when it fires.
            GameObject capturedObj = self;
            int capturedId = instanceId;
            // 重复登记：先撤销旧的那条离池回调，再登记新的，保证无孤儿 timer
            if (destroyTimerDic.ContainsKey(instanceId))
            {
                TimerComponent.Instance.RemoveTimer(destroyTimerDic[instanceId]);
                destroyTimerDic.Remove(instanceId);
            }
            Timer timer = TimerComponent.Instance.RegisterTimeCallback(delayMs, () =>
            {
                // Under Unity's equality a destroyed object compares equal to null, so a timer
                // that outlives its object does nothing.
                if (capturedObj == null)
                    return;
                if (capturedObj.GetInstanceID() != capturedId)
                    return;
                PooledGoLease lease = capturedObj.GetComponent<PooledGoLease>();
                // PoolData.GetObj clears InPool on take-out, so a late timer leaves an object that
                // is in use alone.
                if (lease == null || !lease.InPool)
                    return;
                if (ResourcesComponent.Instance != null && ResourcesComponent.Instance.ShouldRetainIdlePooled(capturedObj.name))
                {
                    // A retained object is re-armed for another IdleTtlMs, and this repeats each
                    // time the retain check holds.
                    UnUsingTime(capturedObj, IdleTtlMs);
                    return;
                }
                UnLoad(capturedObj);
            });
            destroyTimerDic[instanceId] = timer.Id;
        }

        /// <summary>把已登记计时器的 GameObject 交给 ResourcesComponent 销毁</summary>
        /// <param name="obj">待销毁的 GameObject</param>
        public static void UnLoad(GameObject obj)
        {
            if (obj == null) return;
            int instanceId = obj.GetInstanceID();
            // Only objects that still hold an entry are destroyed; once Using has removed the
            // entry, UnLoad does nothing.
            if (!destroyTimerDic.ContainsKey(instanceId))
                return;
            destroyTimerDic.Remove(instanceId);
            ResourcesComponent.Instance.DestoryGameObject(obj, instanceId);
        }
    }
}
