using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 场景数据
    /// </summary>
  public  class AstarNodeJsonData
    {
        /// <summary>
        /// 行数
        /// </summary>
        public int width
        {
            set;get;
        }
        /// <summary>
        /// 列数
        /// </summary>
        public int height
        {
            set;get;
        }

        /// <summary>
        /// array的长度
        /// </summary>
        public int SceneInfoSize
        {
            // Stored separately from SceneInfos, so the two are not kept in step here.
            set;get;
        }

        /// <summary>
        /// 场景数据
        /// </summary>
        public List<int> SceneInfos
        {
            // Auto-properties with public setters, so a serializer can fill the object by property
            // assignment.
            set;get;
        }

    }
}
