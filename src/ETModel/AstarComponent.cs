using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ETModel
{
    /// <summary>
    /// The walkable grid of the active scene, read once on Awake from the nav-grid file that
    /// MapJsonCreate.SaveFile writes (Application.dataPath/Res/NavGridData/scene name.txt). A
    /// search is one AstarPathfinder made with ObjectFactory.Create(start, target, callback):
    /// FindPah computes (it may run off the main thread, GetNode is read under a lock on this
    /// component), then NotifyComplete hands the path to the callback.
    /// </summary>
    public class AstarComponent : Component, IAwake
    {
        /// <summary>
        /// World size of a cell, MapJsonCreate's default width, so cell x, z has its centre at
        /// (x * 2 + 1, 0, z * 2 + 1).
        /// </summary>
        private const float CellSize = 2f;

        public static AstarComponent Instance { get; private set; }

        private int width;
        private int height;
        private AstarNode[] nodes = new AstarNode[0];

        public void Awake()
        {
            Instance = this;
            string path = Application.dataPath + "/Res/NavGridData/" + SceneManager.GetActiveScene().name + ".txt";
            // Without a file the grid is empty and every GetNode gives null, so no path is found.
            if (!File.Exists(path))
            {
                Log.Warning("AstarComponent: no nav grid " + path);
                return;
            }

            AstarNodeJsonData data = JsonMapper.ToObject<AstarNodeJsonData>(File.ReadAllText(path, Encoding.UTF8));
            width = data.width;
            height = data.height;
            nodes = new AstarNode[width * height];
            // SceneInfos is row-major (z * width + x) and 1 marks a blocked cell, as SaveFile writes it.
            for (int z = 0; z < height; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = z * width + x;
                    nodes[index] = new AstarNode { x = x, z = z, isWalkable = data.SceneInfos[index] != 1 };
                }
            }
        }

        /// <summary>
        /// The grid's own node for the cell, the same instance each time; null off the grid.
        /// </summary>
        public AstarNode GetNode(int x, int z)
        {
            if (x < 0 || z < 0 || x >= width || z >= height)
            {
                return null;
            }
            return nodes[z * width + x];
        }

        /// <summary>
        /// The world position of the cell's centre on the ground plane.
        /// </summary>
        public Vector3 GetVectory3(int x, int z)
        {
            return new Vector3(CellSize * 0.5f + x * CellSize, 0, CellSize * 0.5f + z * CellSize);
        }
    }
}
