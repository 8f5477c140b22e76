using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Keeps creatures in a dictionary of grid cells keyed "x_z". Each cell is 10 world units
    /// square, and height is ignored.
    /// </summary>
    public class BiosAi
    {
        public Dictionary<string, List<bio>> BioPools = new Dictionary<string, List<bio>>();
        public List<bio> bios = new List<bio>();
        /// <summary>
        /// Scratch cell coordinate shared by the methods below. V3_to_pos overwrites it on every
        /// call before it is read.
        /// </summary>
        Vector3 pos;
        public static BiosAi Instance { get; set; }

        /// <summary>
        /// 将单例的成员遍历
        /// </summary>
        /// <param name="bioCircle">中心点</param>
        /// <param name="index">九宫格半径</param>
        public void SetBioExistCircle(Vector3 bioCircle, int index)
        {
            V3_to_pos(bioCircle);
            // The corner sits 50 cells back from the centre cell and is clamped at 0, so the keys
            // looked up here are never negative.
            int tl_x = (pos.x - 50 <= 0 ? 0 : (int)(pos.x - 50));
            int tl_z = (pos.z - 50 <= 0 ? 0 : (int)(pos.z - 50));
            // Each query replaces the previous result instead of adding to it.
            bios.Clear();
            // Per axis the loop runs (int)(index × 1.414 / 100) times. Index 300 gives 4, so i
            // runs 3 down to 0 and 16 cells are read. With index below 71 it runs zero times and
            // bios stays empty.
            for (int i = (int)((float)(1 / Mathf.Cos(Mathf.Deg2Rad * 45.0f) * index) / 100.0f) - 1; i >= 0; i--)
            {
                for (int j = (int)((float)(1 / Mathf.Cos(Mathf.Deg2Rad * 45.0f) * index) / 100.0f) - 1; j >= 0; j--)
                {
                    // Example: centre (1234, 0, 800) with index 300 gives cell (123, 80) and
                    // corner (73, 30), so the keys run from "373_330" to "376_333".
                    string key = $"{tl_x + index + i}_{tl_z + index + j}";
                    if (BioPools.ContainsKey(key))
                    {
                        bios.AddRange(BioPools[key]);
                    }
                }
            }
        }

        /// <summary>
        /// 清空字典
        /// </summary>
        public void ClearAll()
        {
            // Only the cell lists are dropped. The cloned GameObjects and the bios list are left
            // as they are.
            BioPools.Clear();
        }

        /// <summary>
        /// 添加鱼
        /// </summary>
        /// <param name="bio">鱼的名字</param>
        /// <param name="bioPos">鱼的坐标</param>
        /// <param name="bioEulerAngle">鱼的方向</param>
        /// <param name="bioLife">鱼的生命</param>
        /// <param name="bioSpeed">鱼的速度</param>
        /// <param name="bioAction">鱼的动作</param>
        public void AddBio(string bio, Vector3 bioPos, Vector3 bioEulerAngle, float bioLife, float bioSpeed, Action bioAction)
        {
            V3_to_pos(bioPos);
            // pos.x holds a whole number, so it prints without a fraction and matches the int keys
            // built in SetBioExistCircle.
            string pos_key = $"{pos.x}_{pos.z}";
            if (!BioPools.ContainsKey(pos_key))
            {
                List<bio> bioList = new List<bio>();
                // bioGo must come before position and direction in this initializer, because their
                // setters write to bioGo.transform and initializers run in written order.
                bioList.Add(new bio() { bioName = bio, bioGo = UnityEngine.Object.Instantiate(GameObject.Find("DisplayCube")), position = bioPos, life = bioLife, speed = bioSpeed, direction = bioEulerAngle });
                BioPools.Add(pos_key, bioList);
            }
            else
            {
                BioPools[pos_key].Add(new bio() { bioName = bio, bioGo = UnityEngine.Object.Instantiate(GameObject.Find("DisplayCube")), position = bioPos, life = bioLife, speed = bioSpeed, direction = bioEulerAngle });
            }
        }

        /// <summary>
        /// 查询地图上的鱼的数量
        /// </summary>
        public int BiosCount(string qbio)
        {
            int count = 0;
            foreach (var bioQ in BioPools)
            {
                // Compares names by ordinal string equality. Bios hidden by Die stay in their
                // cells and are still counted.
                count += bioQ.Value.Count(_bio => _bio.bioName == qbio);
            }
            return count;
        }
        /// <summary>
        /// 坐标转化方法，使坐标精度控制在10
        /// </summary>
        private void V3_to_pos(Vector3 arg_pos)
        {
            // The cast truncates toward zero: 57.9 gives 5 and -9.9 gives 0, so cell 0 spans -9.99
            // to 9.99 and is twice as wide as the others.
            pos.x = (int)(arg_pos.x / 10);
            pos.y = (int)(arg_pos.y / 10);
            pos.z = (int)(arg_pos.z / 10);
        }
    }
}
