/*
 * Maps Unity layer names to layer indices and caches three of them in static fields on first read.
 * Each getter treats a stored 0 as "not looked up yet", so a layer that really has index 0 is
 * looked up again on every read.
 */
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// 所有layer类型
    /// </summary>
    public class LayerNames
    {
        #region 游戏常驻单位 游戏中可能会被删除
        /// <summary>
        /// 长驻游戏单位附近会影响伤害
        /// </summary>
        public static int ChangJingGameUnitLayer
        {
            get
            {
                // The check is on 0 rather than on a separate flag. An unknown name yields -1 from
                // Unity, and that -1 is cached and returned from then on.
                if (changJingGameUnitLayer == 0)
                    changJingGameUnitLayer = GetLayerInt("长驻游戏单位");
                return changJingGameUnitLayer;
            }
        }
        private static int changJingGameUnitLayer;

        /// <summary>
        /// 长驻游戏单位附近会影响伤害
        /// </summary>
        public static int ChangJingGameUnitLayerIgnoreRaycast
        {
            get
            {
                // The same caching rule applies here: only a stored 0 triggers a new lookup.
                if (changJingGameUnitLayerIgnoreRaycast == 0)
                    changJingGameUnitLayerIgnoreRaycast = GetLayerInt("长驻游戏单位Ignore");
                return changJingGameUnitLayerIgnoreRaycast;
            }
        }
        private static int changJingGameUnitLayerIgnoreRaycast;

        /// <summary>
        /// 长驻游戏单位
        /// </summary>
        public static int ChangJingGameUnitLayerIgnoreCollision
        {
            get
            {
                if (changJingGameUnitLayerIgnoreCollision == 0)
                    changJingGameUnitLayerIgnoreCollision = GetLayerInt("长驻游戏单位Col");
                return changJingGameUnitLayerIgnoreCollision;
            }
        }
        private static int changJingGameUnitLayerIgnoreCollision;

        #endregion

        /// <summary>
        /// 根据layerName找id
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetLayerInt(string name)
        {
            // For a name with no layer defined, Unity's NameToLayer returns -1, and this method
            // passes that value through.
            return LayerMask.NameToLayer(name);
        }
    }

}
