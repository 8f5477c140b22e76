/*
 * Keeps every live creature in one list and, per asset name, in a pool, and drives them on each
 * physics step. AddBio loads a GameObject through ResourcesComponent and wraps it in a bio.
 * FixedUpdate steers and moves every creature, then recycles any that have left the sphere set by
 * SetBioExistCircle. Creatures reach the manager only through the static Instance, and Die removes
 * itself via Instance.RemoveBio.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    public class BiosAi : Component, IAwake, IFixedUpdate
    {
        public int minBioNum = 5;
        public int maxBioNum = 30;
        /// <summary>
        /// Set by Awake to the last instance awakened; bio.Die reaches the manager only through it.
        /// </summary>
        public static BiosAi Instance { get; private set; }

        public float randomtime;
        public float actionRang = 20;
        public float top = 4f;
        public float buttom = 1f;
        public float attract = 2f;
        public int nowBioNum;
        public List<bio> bios = new List<bio>();
        /// <summary>
        /// AddBio puts each creature in one of these per-asset lists and also in bios; RemoveBio
        /// takes it out of both.
        /// </summary>
        public Dictionary<string, List<bio>> BioPools = new Dictionary<string, List<bio>>();
        public Vector3 bioExistCircle;
        public int maxBioExistRange = 30;
        public void Awake()
        {
            Instance = this;
        }
        /// <summary>
        /// 设置生物存在范围
        /// </summary>
        /// <param name="point"></param>
        /// <param name="range"></param>
        public void SetBioExistCircle(Vector3 point, int range)
        {
            bioExistCircle = point;
            maxBioExistRange = range;
        }
        /// <summary>
        /// 添加生物对象
        /// </summary>
        /// <param name="abName"></param>
        /// <param name="position"></param>
        /// <param name="direction"></param>
        /// <param name="speed"></param>
        /// <param name="Lifetime"></param>
        /// <param name="CallBack"></param>
        /// <returns></returns>
        public bio AddBio(string abName, Vector3 position, Vector3 direction, float speed = 1, float Lifetime = 15, System.Action CallBack = null)
        {
            // When the asset can't be loaded, the caller gets null and no pool entry is made.
            GameObject go = ResourcesComponent.Instance.LoadGameObject(abName, true, ResourcesType.None);
            if (go == null)
            {
                //加载游戏对象失败
                return null;
            }

            bio bio = new bio(go, abName, position, direction, speed, Lifetime, CallBack);
            if (BioPools.ContainsKey(abName))
            {
                BioPools[abName].Add(bio);
                bios.Add(bio);
            }
            else
            {
                BioPools.Add(abName, new List<bio>());
                BioPools[abName].Add(bio);
                bios.Add(bio);
            }
            return bio;
        }
        /// <summary>
        /// 根据资源名获取生物数量
        /// </summary>
        /// <param name="Abname"></param>
        /// <returns></returns>
        public int BiosCount(string Abname)
        {
            List<bio> items;
            // Unknown names give 0, and so does a name whose creatures were all removed, since its
            // list stays in the dictionary, empty.
            if (BioPools.TryGetValue(Abname, out items))
            {
                return items.Count;
            }
            return 0;
        }
        /// <summary>
        /// 生物回收
        /// </summary>
        /// <param name="bioitem"></param>
        public void RemoveBio(bio bioitem)
        {
            // The pool is indexed by the creature's abname, so it must be a creature made by
            // AddBio. Unlike Die, this neither calls the callback nor hides the object before
            // recycling it.
            BioPools[bioitem.abname].Remove(bioitem);
            bios.Remove(bioitem);
            ResourcesComponent.Instance.RecycleGameObject(bioitem.bioGo, 10000);
        }
        /// <summary>
        /// 根据加载的资源名移除生物
        /// </summary>
        /// <param name="abname"></param>
        public void RemoveBios(string abname)
        {
            if (BioPools.ContainsKey(abname))
            {
                // Each Die ends in RemoveBio, which drops the creature from this list, so the
                // count falls by one per pass.
                while (BioPools[abname].Count > 0)
                {
                    BioPools[abname][BioPools[abname].Count - 1].Die();
                }
            }
        }
        /// <summary>
        /// 移除所有生物
        /// </summary>
        public void ClearAll()
        {
            // Die removes the creature from bios, so the loop ends once every creature has died
            // and run its callback.
            while (bios.Count > 0)
            {
                bios[bios.Count - 1].Die();
            }
        }
        public void FixedUpdate()
        {
            BiosMove();
        }

        private void BiosMove()
        {
            // Steering and moving share one pass, so later creatures see earlier ones already
            // moved this step. A copy is walked, since a creature that dies in move() leaves bios.
            foreach (bio item in bios.ToArray())
            {
                item.AggregateBehavior(bios);
                item.move();
            }
            // Walks backwards so RemoveBio can shrink the list without skipping an entry. Example:
            // with the centre at the origin and range 30, a creature at (31, 0, 0) is 31 away and
            // is recycled without Die, so its callback never runs.
            for (int i = bios.Count - 1; i >= 0; i--)
            {
                if (Vector3.Distance(bios[i].bioGo.transform.position, bioExistCircle) > maxBioExistRange)
                {
                    RemoveBio(bios[i]);
                }
            }
        }

        public override void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }
            ClearAll();
            base.Dispose();
        }
    }
}
