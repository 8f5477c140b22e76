using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Keeps objects made at run time, such as skill bodies, under one scene root, and takes them
    /// out again.
    /// </summary>
    public class SceneLayoutHelper
    {
        public static SceneLayoutHelper Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new SceneLayoutHelper();
                }

                return _instance;
            }
        }
        private static SceneLayoutHelper _instance;

        private Transform root;

        /// <summary>
        /// Puts the object under the root, which is made again if the scene lost it.
        /// </summary>
        public void SetNew(GameObject go)
        {
            if (root == null)
            {
                root = new GameObject("SceneLayout").transform;
            }
            go.transform.SetParent(root, false);
        }

        /// <summary>
        /// Takes the object out of the layout and destroys it with its children.
        /// </summary>
        public void PopGo(GameObject go)
        {
            go.transform.SetParent(null, false);
            UnityEngine.Object.Destroy(go);
        }
    }
}
