namespace ETModel
{
    /// <summary>
    /// 杰森转表的类
    /// </summary>
   public class AstarSceneData
    {
        /// <summary>
        /// 场景的名字
        /// </summary>
        public string SceneName
        {
            set;get;
        }
        /// <summary>
        /// 二维数组的宽
        /// </summary>
        public int Width
        {
            set;get;
        }
        /// <summary>
        /// 二维数组的高
        /// </summary>
        public int Hieght
        {
            set;get;
        }

        /// <summary>
        /// Jagged array whose rows may differ in length; Width and Hieght are not derived from it.
        /// </summary>
        public AstarNode[][] Nodes
        {
            set;get;
        }
    }
}
