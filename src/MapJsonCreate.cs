/*
 * Builds and edits a per-scene navigation grid in the Unity editor: GridX by GridZ square cells,
 * each width world units wide and anchored at the world origin, where a key in mapDic marks a
 * blocked cell and a missing key a walkable one. Cells are indexed row-major as z * GridX + x, and
 * every load, save, paint, resize and auto-fill routine uses that layout. Blocked state comes from
 * the brush, a texture, raycasts against Ground objects or a mesh, renderer bounds on a layer, or
 * a flood fill from the border. Safe-zone cells and NPC and monster spawn cells are kept
 * alongside, each saved to its own JSON file, and gizmos draw all of it in the Scene view. The
 * grid file must load before the safe-zone file, because safe-zone positions become indices
 * through the current GridX.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ExecuteAlways makes OnEnable and OnDrawGizmos run in edit mode as well, so the grid is loaded
/// and drawn without entering Play mode.
/// </summary>
[ExecuteAlways]
public class MapJsonCreate : MonoBehaviour
{
    /// <summary>
    /// Number of columns along world X; also the stride of every cell index, so changing it without
    /// ResizeGrid reinterprets all stored keys.
    /// </summary>
    public int GridX = 256;
    /// <summary>
    /// Number of rows along world Z.
    /// </summary>
    public int GridZ = 256;
    public bool isShowNullGrid = true;
    public bool isShowGrid = true;
    /// <summary>
    /// Blocked-cell set keyed by row-major index; only key presence is read anywhere, and stored
    /// values are always 1.
    /// </summary>
    public Dictionary<int, int> mapDic = new Dictionary<int, int>();
    public Texture2D import;
    /// <summary>
    /// World Y used for cell centers in CellToWorld and as the base of the mesh ray origin;
    /// AutoDetectGridSize sets it to one unit above the ground's top.
    /// </summary>
    public float GridHeight = 15f;
    /// <summary>
    /// Edge length of one square cell in world units, used by every cell/world conversion.
    /// </summary>
    public float width = 2f;
    /// <summary>
    /// Side length in cells of the square brush used by PaintAt and PaintSafeZone.
    /// </summary>
    public int brushSize = 1;
    /// <summary>
    /// Scratch total of cells, refreshed by both paint methods before their bounds checks.
    /// </summary>
    private int maxCount;
    public string NavName = "";

    /// <summary>Returns NavName if set, otherwise the active scene name.</summary>
    public string GetSaveName()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // When NavName equals the scene name the result is the same either way, so the warning
        // fires only for a real override.
        if (!string.IsNullOrEmpty(NavName) && NavName != sceneName)
        {
            Debug.LogWarning($"[MapJsonCreate] NavName override active: saving as '{NavName}' instead of scene '{sceneName}'. Clear NavName field to save to scene name.");
            return NavName;
        }
        return sceneName;
    }

    // ---------- Safe Zone data ----------
    public Dictionary<int, int> safeZoneDic = new Dictionary<int, int>();
    public bool isShowSafeZone = true;

    // ---------- Spawn point data ----------
    public List<SpawnEntry> npcSpawnList = new List<SpawnEntry>();
    public List<SpawnEntry> monsterSpawnList = new List<SpawnEntry>();
    public bool isShowNpcSpawns = true;
    public bool isShowMonsterSpawns = true;

    /// <summary>How many rays per cell for mesh-based walkable detection (N×N grid per cell).</summary>
    public int meshSampleDensity = 2;

    /// <summary>Optional GameObject whose MeshCollider is used to auto-detect walkable cells.</summary>
    public GameObject walkableMeshSource;

    /// <summary>Layers to use as blockers when blocking from a layer. Any walkable cell whose area overlaps a blocker on this layer will be set to BLOCKED.</summary>
    public LayerMask blockerLayer;

    private void OnEnable()
    {
        // Nav data goes first: it may replace GridX from the file, and LoadSafeZoneData needs that
        // GridX to rebuild indices.
        LoadNavData();
        LoadSafeZoneData();
    }

    /// <summary>从 Assets/Res/NavGridData/*.txt 读取已有导航数据并填入 mapDic；无文件则全格子阻挡</summary>
    public void LoadNavData()
    {
        // Loading uses GetSaveName, as saving does, so a file saved under a NavName override is
        // reloaded here.
        string sceneName = GetSaveName();
        string path = Application.dataPath + "/Res/NavGridData/" + sceneName + ".txt";
        // With no saved file the grid starts fully blocked, so walkable areas have to be opened
        // explicitly.
        if (!File.Exists(path))
        {
            FillAll();
            return;
        }

        string json = File.ReadAllText(path, Encoding.UTF8);
        // An empty file returns before mapDic is cleared, so the grid stays as it was.
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        NavGridData d = JsonMapper.ToObject<NavGridData>(json);
        // The file's dimensions replace the inspector values so the flat SceneInfos list maps back
        // onto the same rows and columns.
        GridX = d.width;
        GridZ = d.height;
        mapDic.Clear();
        for (int i = 0; i < d.SceneInfos.Count; i++)
        {
            // Only value 1 becomes a key; 0 entries stay absent, which is the walkable state.
            if (d.SceneInfos[i] == 1)
            {
                mapDic[i] = 1;
            }
        }
    }

    /// <summary>全部格子标为阻挡</summary>
    public void FillAll()
    {
        mapDic.Clear();
        // Keys 0 through GridX * GridZ - 1 are added, e.g. a 4x3 grid gets keys 0 to 11.
        int total = GridX * GridZ;
        for (int i = 0; i < total; i++)
        {
            mapDic[i] = 1;
        }
    }

    /// <summary>将当前未标记为阻挡的格子标记为安全区。</summary>
    public int FillWalkableAsSafeZone()
    {
        int total = GridX * GridZ;
        int added = 0;
        for (int i = 0; i < total; i++)
        {
            // Only walkable cells become safe zone; cells already in safeZoneDic are rewritten yet
            // still counted in added.
            if (!mapDic.ContainsKey(i))
            {
                safeZoneDic[i] = 1;
                added++;
            }
        }
        Debug.Log($"<color=#00FFFF>FillWalkableAsSafeZone: {added} walkable cells marked as safe zone.</color>");
        return added;
    }

    #region Flood-Fill Auto-Block Outside

    /// <summary>
    /// Flood-fills from the outer border of the grid. Any unblocked cell reachable
    /// from the exterior is marked as blocked so players cannot walk outside the map.
    /// </summary>
    public int FloodFillOutside()
    {
        // Breadth-first search from every unblocked border cell over 4-connected walkable
        // neighbours; each cell reached is blocked, so only walkable areas fully enclosed by
        // blocked cells survive.
        int w = GridX, h = GridZ;
        HashSet<int> visited = new HashSet<int>();
        Queue<int> queue = new Queue<int>();

        // Top and bottom rows are seeded in full; the side loop below starts at 1 and stops at h -
        // 2 so corners are not seeded twice.
        for (int x = 0; x < w; x++)
        {
            TryEnqueue(x, 0, queue, visited);
            TryEnqueue(x, h - 1, queue, visited);
        }
        for (int y = 1; y < h - 1; y++)
        {
            TryEnqueue(0, y, queue, visited);
            TryEnqueue(w - 1, y, queue, visited);
        }

        int blocked = 0;
        while (queue.Count > 0)
        {
            int idx = queue.Dequeue();
            // A dequeued cell is blocked before its neighbours are queued, so the flood spreads
            // outward from the border.
            if (mapDic.ContainsKey(idx))
            {
                continue;
            }

            mapDic[idx] = 1;
            blocked++;

            // Index back to coordinates, e.g. w 10 and idx 23 give column 3, row 2.
            int cx = idx % w;
            int cz = idx / w;
            TryEnqueue(cx + 1, cz, queue, visited);
            TryEnqueue(cx - 1, cz, queue, visited);
            TryEnqueue(cx, cz + 1, queue, visited);
            TryEnqueue(cx, cz - 1, queue, visited);
        }

        Debug.Log($"<color=#FF8800>FloodFillOutside: {blocked} outer cells blocked.</color>");
        return blocked;
    }

    /// <summary>
    /// Queues a cell only when it is inside the grid, not yet visited and not blocked; blocked
    /// cells act as the walls that stop the flood.
    /// </summary>
    private void TryEnqueue(int x, int z, Queue<int> queue, HashSet<int> visited)
    {
        if (x < 0 || x >= GridX || z < 0 || z >= GridZ)
            return;
        int idx = z * GridX + x;
        // Cells are marked visited as they are queued, so each cell enters the queue at most once
        // even when several neighbours reach it.
        if (visited.Contains(idx))
            return;
        if (mapDic.ContainsKey(idx))
            return;
        visited.Add(idx);
        queue.Enqueue(idx);
    }

    #endregion

    #region Auto-Detect Grid Size

    /// <summary>
    /// Finds all scene GameObjects with Tag "Ground" or a Layer named "Ground",
    /// computes the combined bounds, and auto-sets GridX, GridZ, and GridHeight
    /// so the grid covers the entire ground plane.
    /// </summary>
    public bool AutoDetectGridSize()
    {
        GameObject[] groundObjects = FindGroundObjects();
        if (groundObjects.Length == 0)
        {
            Debug.LogWarning("AutoDetect: No GameObjects with Tag or Layer named 'Ground' found in scene.");
            return false;
        }

        Bounds combined = default;
        bool first = true;
        foreach (GameObject go in groundObjects)
        {
            // A Renderer's bounds take priority; the Collider is read only for objects that have
            // no Renderer.
            Renderer r = go.GetComponent<Renderer>();
            if (r != null)
            {
                if (first)
                {
                    combined = r.bounds;
                    first = false;
                }
                else
                {
                    combined.Encapsulate(r.bounds);
                }
                continue;
            }
            Collider col = go.GetComponent<Collider>();
            if (col != null)
            {
                if (first)
                {
                    combined = col.bounds;
                    first = false;
                }
                else
                {
                    combined.Encapsulate(col.bounds);
                }
            }
        }

        // first still true means no object contributed bounds, so combined would be meaningless.
        if (first)
        {
            Debug.LogWarning("AutoDetect: Ground objects found but none have a Renderer or Collider.");
            return false;
        }

        // Cell counts come from the ground extent alone, e.g. 101 units wide with width 2 gives
        // ceil(50.5) = 51 columns; cell 0 still starts at world origin, not at combined.min.
        int detectedX = Mathf.CeilToInt(combined.size.x / width);
        int detectedZ = Mathf.CeilToInt(combined.size.z / width);
        // A floor of 8 cells per axis keeps a tiny or flat ground from producing a near-empty
        // grid.
        detectedX = Mathf.Max(detectedX, 8);
        detectedZ = Mathf.Max(detectedZ, 8);

        GridX = detectedX;
        GridZ = detectedZ;
        GridHeight = combined.max.y + 1f;

        Debug.Log(
            $"<color=#00FFFF>AutoDetect: Grid set to {GridX}x{GridZ}, " +
            $"covering bounds {combined.min} → {combined.max}, GridHeight={GridHeight:F1}</color>"
        );
        return true;
    }

    /// <summary>
    /// Resizes the grid to the specified dimensions while preserving existing cell data.
    /// Newly added cells are initialized as blocked (red).
    /// </summary>
    public void ResizeGrid(int newGridX, int newGridZ)
    {
        Dictionary<int, int> newMapDic = new Dictionary<int, int>();
        foreach (var kvp in mapDic)
        {
            // Old coordinates are decoded with the old GridX before it is replaced below, e.g. key
            // 5 at width 4 is (1,1).
            int oldX = kvp.Key % GridX;
            int oldZ = kvp.Key / GridX;
            if (oldX < newGridX && oldZ < newGridZ)
            {
                // The same cell re-encoded with the new stride: (1,1) at width 6 becomes key 7;
                // cells beyond the new edges are dropped.
                int newKey = oldZ * newGridX + oldX;
                newMapDic[newKey] = kvp.Value;
            }
        }

        Dictionary<int, int> newSafeZoneDic = new Dictionary<int, int>();
        foreach (var kvp in safeZoneDic)
        {
            int oldX = kvp.Key % GridX;
            int oldZ = kvp.Key / GridX;
            if (oldX < newGridX && oldZ < newGridZ)
            {
                int newKey = oldZ * newGridX + oldX;
                newSafeZoneDic[newKey] = kvp.Value;
            }
        }

        int prevGridX = GridX;
        int prevGridZ = GridZ;
        GridX = newGridX;
        GridZ = newGridZ;
        mapDic = newMapDic;
        safeZoneDic = newSafeZoneDic;

        for (int z = 0; z < GridZ; z++)
        {
            for (int x = 0; x < GridX; x++)
            {
                // Only cells outside the previous rectangle are filled as blocked; kept cells
                // retain their old state, and new cells get no safe-zone entry.
                if (x >= prevGridX || z >= prevGridZ)
                {
                    int idx = z * GridX + x;
                    if (!mapDic.ContainsKey(idx))
                    {
                        mapDic[idx] = 1;
                    }
                }
            }
        }

        Debug.Log(
            $"<color=#00FFFF>ResizeGrid: {prevGridX}x{prevGridZ} → {GridX}x{GridZ}. " +
            "New cells blocked (red). Paint walkable areas as needed.</color>"
        );
    }

    #endregion

    #region Save / Load

    /// <summary>保存 JSON 到 Assets/Res/NavGridData/ 下，文件名为场景名</summary>
    public void SaveFile()
    {
        NavGridData d = new NavGridData();
        d.width = GridX;
        d.height = GridZ;
        // SceneInfoSize records the flat list length, GridX * GridZ, alongside the dimensions.
        d.SceneInfoSize = GridX * GridZ;
        d.SceneInfos = new List<int>();
        // Rows are written z-outer, x-inner, so list position equals the cell index that
        // LoadNavData reads back; keys outside the grid are not written.
        for (int z = 0; z < GridZ; z++)
        {
            for (int x = 0; x < GridX; x++)
            {
                int idx = z * GridX + x;
                d.SceneInfos.Add(mapDic.ContainsKey(idx) ? 1 : 0);
            }
        }

        string sceneName = GetSaveName();
        string path = Application.dataPath + "/Res/NavGridData/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        string json = JsonMapper.ToJson(d);
        File.WriteAllText(path + sceneName + ".txt", json, Encoding.UTF8);
        Debug.Log($"<color=#00FF00>Save complete: {sceneName}.txt</color>");
    }

    /// <summary>返回指定场景的安全区 JSON 文件完整路径。</summary>
    public string SafeZonePath(string sceneName)
    {
        // Lives next to the grid file and shares the GetSaveName-based scene name used by load and
        // save.
        return Application.dataPath + "/Res/NavGridData/" + sceneName + "_SafeZone.json";
    }

    /// <summary>从 JSON 加载安全区数据到 safeZoneDic。</summary>
    public void LoadSafeZoneData()
    {
        // Cleared up front so a missing, empty or unparsable file leaves no safe zone rather than
        // stale cells.
        safeZoneDic.Clear();
        string sceneName = GetSaveName();
        string path = SafeZonePath(sceneName);

        if (!File.Exists(path))
        {
            return;
        }

        string json = File.ReadAllText(path, Encoding.UTF8);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        try
        {
            List<SafeZoneEntry> entries = JsonMapper.ToObject<List<SafeZoneEntry>>(json);
            foreach (SafeZoneEntry e in entries)
            {
                // PositionY holds the grid row, and the index uses the current GridX, so the grid
                // must already have its final width.
                int idx = e.PositionY * GridX + e.PositionX;
                safeZoneDic[idx] = 1;
            }
            Debug.Log($"<color=#00FFFF>Loaded {safeZoneDic.Count} safe zone cells.</color>");
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"Failed to parse safe zone JSON: {ex.Message}");
        }
    }

    /// <summary>将当前安全区数据保存为 JSON 到 Assets/Res/NavGridData/SceneName_SafeZone.json</summary>
    public void SaveSafeZoneFile()
    {
        string sceneName = GetSaveName();
        string dir = Application.dataPath + "/Res/NavGridData/";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        List<SafeZoneEntry> entries = new List<SafeZoneEntry>();
        foreach (int idx in safeZoneDic.Keys)
        {
            int x = idx % GridX;
            int z = idx / GridX;
            // Each cell is written with Index 1 and Direction 0; only the positions carry data.
            entries.Add(new SafeZoneEntry { Index = 1, PositionX = x, PositionY = z, Direction = 0 });
        }
        // Sorting by row, then column, makes the file order independent of dictionary iteration
        // order.
        entries.Sort((a, b) =>
        {
            if (a.PositionY == b.PositionY)
            {
                return a.PositionX.CompareTo(b.PositionX);
            }
            return a.PositionY.CompareTo(b.PositionY);
        });

        string json = JsonMapper.ToJson(entries);
        File.WriteAllText(SafeZonePath(sceneName), json, Encoding.UTF8);
        Debug.Log($"<color=#00FF00>Safe zone saved: {sceneName}_SafeZone.json ({entries.Count} cells)</color>");
    }

    /// <summary>返回指定场景的 NPC 生成点 JSON 文件完整路径。</summary>
    public string NpcSpawnPath(string sceneName)
    {
        // The scene name is appended directly to the file prefix, with no separator.
        return Application.dataPath + "/Res/SpawnPoint/Npc/NpcSpawnPoint" + sceneName + ".json";
    }

    /// <summary>返回指定场景的怪物生成点 JSON 文件完整路径。</summary>
    public string MonsterSpawnPath(string sceneName)
    {
        return Application.dataPath + "/Res/SpawnPoint/Monster/MonsterSpawnPoint" + sceneName + ".json";
    }

    /// <summary>从 JSON 加载 NPC 生成点到 npcSpawnList。</summary>
    public void LoadNpcSpawnData(string path)
    {
        // Cleared first, so a missing file or a parse failure leaves an empty list.
        npcSpawnList.Clear();
        if (!File.Exists(path))
        {
            Debug.LogWarning($"NPC spawn file not found: {path}");
            return;
        }

        string json = File.ReadAllText(path, Encoding.UTF8);
        try
        {
            // The whole list is replaced by the parsed one, not merged.
            npcSpawnList = JsonMapper.ToObject<List<SpawnEntry>>(json);
            Debug.Log($"<color=#00FFFF>Loaded {npcSpawnList.Count} NPC spawn points.</color>");
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"Failed to parse NPC spawn JSON: {ex.Message}");
        }
    }

    /// <summary>将 NPC 生成点保存为 JSON。</summary>
    public void SaveNpcSpawnData(string path)
    {
        // The directory is taken from the given path, so callers may pass any location, not only
        // NpcSpawnPath.
        string dir = Path.GetDirectoryName(path);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        string json = JsonMapper.ToJson(npcSpawnList);
        File.WriteAllText(path, json, Encoding.UTF8);
        Debug.Log($"<color=#00FF00>NPC spawns saved: {Path.GetFileName(path)} ({npcSpawnList.Count} entries)</color>");
    }

    /// <summary>从 JSON 加载怪物生成点到 monsterSpawnList。</summary>
    public void LoadMonsterSpawnData(string path)
    {
        // Same clear-then-replace behaviour as the NPC loader.
        monsterSpawnList.Clear();
        if (!File.Exists(path))
        {
            Debug.LogWarning($"Monster spawn file not found: {path}");
            return;
        }

        string json = File.ReadAllText(path, Encoding.UTF8);
        try
        {
            monsterSpawnList = JsonMapper.ToObject<List<SpawnEntry>>(json);
            Debug.Log($"<color=#00FFFF>Loaded {monsterSpawnList.Count} Monster spawn points.</color>");
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"Failed to parse Monster spawn JSON: {ex.Message}");
        }
    }

    /// <summary>将怪物生成点保存为 JSON。</summary>
    public void SaveMonsterSpawnData(string path)
    {
        // Creates the target folder if needed, as the NPC saver does.
        string dir = Path.GetDirectoryName(path);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        string json = JsonMapper.ToJson(monsterSpawnList);
        File.WriteAllText(path, json, Encoding.UTF8);
        Debug.Log($"<color=#00FF00>Monster spawns saved: {Path.GetFileName(path)} ({monsterSpawnList.Count} entries)</color>");
    }

    #endregion

    #region Grid Coordinate Conversion

    /// <summary>
    /// Returns the cell's center at height GridHeight; with width 2, cell (3,0) maps to (7,
    /// GridHeight, 1).
    /// </summary>
    public Vector3 CellToWorld(int x, int z)
    {
        return new Vector3(width * 0.5f + x * width, GridHeight, width * 0.5f + z * width);
    }

    /// <summary>
    /// Inverse of CellToWorld for non-negative coordinates by truncating division; with width 2, wx
    /// 7 gives column 3.
    /// </summary>
    public void WorldToCell(float wx, float wz, out int cellX, out int cellZ)
    {
        cellX = (int)(wx / width);
        cellZ = (int)(wz / width);
    }

    #endregion

    #region Editor Operations

    /// <summary>
    /// Sets or clears blocked state for a brushSize square around the given cell; an odd size is
    /// centered, e.g. size 3 covers -1 to +1, while size 2 covers -1 to 0.
    /// </summary>
    public void PaintAt(int currX, int currZ, bool block)
    {
        maxCount = GridX * GridZ;
        int half = brushSize / 2;
        for (int bz = 0; bz < brushSize; bz++)
        {
            for (int bx = 0; bx < brushSize; bx++)
            {
                int px = currX - half + bx;
                int idx = (currZ - half + bz) * GridX + px;
                // px is checked per column so the brush cannot wrap onto the neighbouring row;
                // rows beyond the grid fall outside 0 to maxCount and are skipped by the index
                // check.
                if (px < 0 || px >= GridX || idx < 0 || idx >= maxCount) continue;
                if (block)
                {
                    mapDic[idx] = 1;
                }
                else
                {
                    mapDic.Remove(idx);
                }
            }
        }
    }

    /// <summary>在可行走格子上绘制/擦除安全区（仅处理未被 mapDic 阻挡的格子）。</summary>
    public void PaintSafeZone(int currX, int currZ, bool addZone)
    {
        // Same brush shape and bounds checks as PaintAt, applied to safeZoneDic instead.
        maxCount = GridX * GridZ;
        int half = brushSize / 2;
        for (int bz = 0; bz < brushSize; bz++)
        {
            for (int bx = 0; bx < brushSize; bx++)
            {
                int px = currX - half + bx;
                int idx = (currZ - half + bz) * GridX + px;
                if (px < 0 || px >= GridX || idx < 0 || idx >= maxCount) continue;
                if (addZone)
                {
                    // Blocked cells are skipped when adding, but erasing removes safe-zone entries
                    // whatever their blocked state.
                    if (!mapDic.ContainsKey(idx))
                        safeZoneDic[idx] = 1;
                }
                else
                {
                    safeZoneDic.Remove(idx);
                }
            }
        }
    }

    #endregion

    #region Scene Visualization

    /// <summary>
    /// Draws the navigation grid in the Scene view using Gizmos so you can see
    /// blocked cells (dark red), safe zone cells (blue) and walkable cells (faint white wire).
    /// </summary>
    private void OnDrawGizmos()
    {
        for (int z = 0; z < GridZ; z++)
        {
            for (int x = 0; x < GridX; x++)
            {
                int idx = z * GridX + x;
                Vector3 center = CellToWorld(x, z);
                // A zero Y size draws each cell as a flat square at GridHeight.
                Vector3 size = new Vector3(width, 0f, width);
                // Draw priority is blocked, then safe zone, then walkable: a blocked safe-zone
                // cell shows red unless isShowGrid is off, in which case it shows blue.
                bool blocked = mapDic.ContainsKey(idx);
                bool safeZone = safeZoneDic.ContainsKey(idx);

                if (blocked && isShowGrid)
                {
                    Gizmos.color = new Color(0.2627451f, 0f, 0f, 0.39215687f);
                    Gizmos.DrawCube(center, size);
                }
                else if (safeZone && isShowSafeZone)
                {
                    Gizmos.color = new Color(0f, 0.4f, 1.0f, 0.47058824f);
                    Gizmos.DrawCube(center, size);
                }
                else if (!blocked && isShowNullGrid)
                {
                    Gizmos.color = new Color(1f, 1f, 1f, 0.039215688f);
                    Gizmos.DrawWireCube(center, size);
                }
            }
        }

        DrawSpawnGizmos();
    }

    /// <summary>在 Scene 视图中绘制所有 NPC 和怪物生成点标记。</summary>
    private void DrawSpawnGizmos()
    {
        // Markers are spheres of 0.4 cell widths placed at cell centers, with PositionY read as
        // the grid row.
        float markerSize = width * 0.4f;

        if (isShowNpcSpawns)
        {
            Gizmos.color = new Color(0f, 1f, 0.3f, 0.85f);
            foreach (SpawnEntry e in npcSpawnList)
            {
                Vector3 pos = CellToWorld(e.PositionX, e.PositionY);
                Gizmos.DrawSphere(pos, markerSize);
            }
        }

        if (isShowMonsterSpawns)
        {
            Gizmos.color = new Color(1f, 0.2f, 0.2f, 0.85f);
            foreach (SpawnEntry e in monsterSpawnList)
            {
                Vector3 pos = CellToWorld(e.PositionX, e.PositionY);
                Gizmos.DrawSphere(pos, markerSize);
            }
        }
    }

    #endregion

    #region Texture Import

    private GameObject[] FindGroundObjects()
    {
        // NameToLayer returns -1 when no Ground layer exists, which the >= 0 check below turns
        // into no layer match.
        int groundLayer = LayerMask.NameToLayer("Ground");
        List<GameObject> results = new List<GameObject>();
        // An object is collected when either its tag or its layer is Ground.
        foreach (GameObject go in FindObjectsOfType<GameObject>())
        {
            bool tagMatch = go.CompareTag("Ground");
            bool layerMatch = groundLayer >= 0 && go.layer == groundLayer;
            if (tagMatch || layerMatch)
            {
                results.Add(go);
            }
        }
        return results.ToArray();
    }

    /// <summary>
    /// Rebuilds mapDic from a texture whose pixel size must equal the grid, one pixel per cell.
    /// </summary>
    public void imageToList(Texture2D image)
    {
        if (GridX != image.width || GridZ != image.height)
        {
            Debug.LogError("Image size does not match map size");
            return;
        }

        mapDic.Clear();
        // GetPixels returns rows bottom-up, row by row, so pixel index i matches cell index z *
        // GridX + x directly.
        Color[] pixels = image.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            // Any pixel whose red channel is not exactly 1 becomes blocked; only full-red pixels
            // such as white stay walkable.
            if (pixels[i].r != 1) // non-white is obstacle
            {
                mapDic[i] = 1;
            }
        }
    }
    #endregion

    #region Map Auto Define

    /// <summary>
    /// Blocks every cell that checkOnePoint reports as not fully over ground; it never unblocks,
    /// and fixedCount counts only cells that were walkable before.
    /// </summary>
    public void fixHoll()
    {
        int fixedCount = 0;
        for (int i = 0; i < GridX; i++)
        {
            for (int j = 0; j < GridZ; j++)
            {
                if (!checkOnePoint(i, j))
                {
                    // i is the column and j the row here, so this is the usual z * GridX + x
                    // index.
                    int idx = i + j * GridX;
                    if (!mapDic.ContainsKey(idx) || mapDic[idx] != 1)
                    {
                        mapDic[idx] = 1;
                        fixedCount++;
                    }
                }
            }
        }
        Debug.Log($"<color=#00FF00>Fix holes complete, {fixedCount} cells blocked.</color>");
    }

    public bool checkOnePoint(float i, float j)
    {
        bool flag = true;
        // Maps the cell to its center, as CellToWorld does, so with width 2 cell 3 becomes 7. The
        // eight probes are then half a cell away around it.
        float half = width * 0.5f;
        i = i * width + half;
        j = j * width + half;
        if (flag)
        {
            // All eight probes, at the four corners and four edge midpoints of the cell, must hit
            // ground; one miss marks the cell for blocking.
            return rayGround(i - half, j - half) && rayGround(i + half, j - half) && rayGround(i - half, j + half) && rayGround(i + half, j + half)
                && rayGround(i - half, j) && rayGround(i + half, j) && rayGround(i, j - half) && rayGround(i, j + half);
        }
        return false;
    }


	public bool rayGround(float i, float j)
	{
        int groundLayer = LayerMask.NameToLayer("Ground");
        // Casts from y 100 straight down with no length limit against all layers, so ground above
        // y 100 is never hit.
        Ray ray = new Ray(new Vector3(i, 100f, j), Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        for (int k = 0; k < hits.Length; k++)
        {
            RaycastHit raycastHit = hits[k];
            bool tagMatch = raycastHit.collider.CompareTag("Ground");
            bool layerMatch = groundLayer >= 0 && raycastHit.collider.gameObject.layer == groundLayer;
            if (tagMatch || layerMatch)
            {
                return true;
            }
        }
		return false;
	}

	#endregion

	#region Mesh Wireframe + Layer Blocking

	/// <summary>
	/// Same as FillWalkableFromMesh(GameObject), but also returns the indices of all cells that were cleared.
	/// </summary>
	public int FillWalkableFromMesh(GameObject source, out HashSet<int> clearedSet)
	{
		// The out set is created before the guards, so callers get an empty set on every early
		// return.
		clearedSet = new HashSet<int>();
		if (source == null)
		{
			Debug.LogWarning("FillWalkableFromMesh: no source GameObject assigned.");
			return 0;
		}

		MeshCollider meshCollider = source.GetComponent<MeshCollider>();
		if (meshCollider == null)
		{
			Debug.LogWarning($"FillWalkableFromMesh: '{source.name}' has no MeshCollider.");
			return 0;
		}

		// The mask holds only the source's own layer, cutting out unrelated colliders before the
		// collider identity check.
		int layerMask = 1 << source.layer;
		// Rays start 100 above GridHeight and run GridHeight + 110, so they reach down to world y
		// -10.
		float originY = GridHeight + 100f;
		float rayLength = originY + 10f;
		int samplesPerAxis = Mathf.Max(1, meshSampleDensity);

		List<Vector2> offsets = new List<Vector2>();
		if (samplesPerAxis == 1)
		{
			offsets.Add(Vector2.zero);
		}
		else
		{
			// For N > 1 the N sample points per axis are spaced evenly inside the cell, excluding
			// its edges: width 2 and N 2 give step 2/3 and offsets -1/3 and +1/3 around the
			// center.
			float step = width / (samplesPerAxis + 1);
			float first = -width * 0.5f + step;
			for (int ox = 0; ox < samplesPerAxis; ox++)
			{
				for (int oz = 0; oz < samplesPerAxis; oz++)
				{
					offsets.Add(new Vector2(first + ox * step, first + oz * step));
				}
			}
		}

		Bounds bounds = meshCollider.bounds;
		// Only cells under the collider's bounds are tested; truncation plus one extra cell of
		// margin, clamped to the grid, keeps the scan covering the bounds' edges.
		int fromX = Mathf.Max(0, (int)(bounds.min.x / width));
		int toX = Mathf.Min(GridX - 1, (int)(bounds.max.x / width) + 1);
		int fromZ = Mathf.Max(0, (int)(bounds.min.z / width));
		int toZ = Mathf.Min(GridZ - 1, (int)(bounds.max.z / width) + 1);

		int cleared = 0;
		for (int cz = fromZ; cz <= toZ; cz++)
		{
			for (int cx = fromX; cx <= toX; cx++)
			{
				int cellIndex = cz * GridX + cx;
				// Only blocked cells are tested, since this pass only opens cells; walkable cells
				// are left as they are.
				if (!mapDic.ContainsKey(cellIndex))
					continue;

				Vector3 cellCenter = CellToWorld(cx, cz);
				bool hitMesh = false;

				foreach (Vector2 offset in offsets)
				{
					Vector3 rayOrigin = new Vector3(cellCenter.x + offset.x, originY, cellCenter.z + offset.y);
					foreach (RaycastHit hit in Physics.RaycastAll(rayOrigin, Vector3.down, rayLength, layerMask))
					{
						// Comparing to this exact collider ignores other colliders that share the
						// layer.
						if (hit.collider == meshCollider)
						{
							hitMesh = true;
							break;
						}
					}
					if (hitMesh) break;
				}

				if (hitMesh)
				{
					mapDic.Remove(cellIndex);
					clearedSet.Add(cellIndex);
					cleared++;
				}
			}
		}

		Debug.Log($"<color=#00FF00>FillWalkableFromMesh: {cleared} cells cleared from '{source.name}'.</color>");
		return cleared;
	}

	/// <summary>
	/// Performs the same sampling and clearing as the overload above, without reporting which cells
	/// were cleared.
	/// </summary>
	public int FillWalkableFromMesh(GameObject source)
	{
		if (source == null)
		{
			Debug.LogWarning("FillWalkableFromMesh: no source assigned.");
			return 0;
		}

		MeshCollider mc = source.GetComponent<MeshCollider>();
		if (mc == null)
		{
			Debug.LogWarning($"FillWalkableFromMesh: '{source.name}' has no MeshCollider.");
			return 0;
		}

		int layerMask = 1 << source.layer;
		float rayOriginY = GridHeight + 100f;
		float maxRayDist = rayOriginY + 10f;
		int density = Mathf.Max(1, meshSampleDensity);

		List<Vector2> samplePoints = new List<Vector2>();
		if (density == 1)
		{
			samplePoints.Add(Vector2.zero);
		}
		else
		{
			float sampleStep = width / (density + 1);
			float start = -width * 0.5f + sampleStep;
			for (int sx = 0; sx < density; sx++)
			{
				for (int sz = 0; sz < density; sz++)
				{
					samplePoints.Add(new Vector2(start + sx * sampleStep, start + sz * sampleStep));
				}
			}
		}

		Bounds meshBounds = mc.bounds;
		int minGridX = Mathf.Max(0, (int)(meshBounds.min.x / width));
		int maxGridX = Mathf.Min(GridX - 1, (int)(meshBounds.max.x / width) + 1);
		int minGridZ = Mathf.Max(0, (int)(meshBounds.min.z / width));
		int maxGridZ = Mathf.Min(GridZ - 1, (int)(meshBounds.max.z / width) + 1);

		int clearedCount = 0;
		for (int gz = minGridZ; gz <= maxGridZ; gz++)
		{
			for (int gx = minGridX; gx <= maxGridX; gx++)
			{
				int idx = gz * GridX + gx;
				if (!mapDic.ContainsKey(idx))
					continue;

				Vector3 cellWorld = CellToWorld(gx, gz);
				bool isOnMesh = false;

				foreach (Vector2 offset in samplePoints)
				{
					Vector3 origin = new Vector3(cellWorld.x + offset.x, rayOriginY, cellWorld.z + offset.y);
					RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.down, maxRayDist, layerMask);
					foreach (var hit in hits)
					{
						if (hit.collider == mc)
						{
							isOnMesh = true;
							break;
						}
					}
					if (isOnMesh) break;
				}

				if (isOnMesh)
				{
					mapDic.Remove(idx);
					clearedCount++;
				}
			}
		}

		Debug.Log($"<color=#00FF00>FillWalkableFromMesh: {clearedCount} cells cleared from '{source.name}'.</color>");
		return clearedCount;
	}

	/// <summary>
	/// Blocks all walkable cells that overlap a Renderer on the selected blocker layer.
	/// Any cell whose world position falls within a blocker's bounding box is marked as blocked.
	/// </summary>
	public int BlockFromLayer()
	{
		// A mask value of 0 selects no layers, so nothing could be matched.
		if (blockerLayer.value == 0)
		{
			Debug.LogWarning("BlockFromLayer: no layer selected.");
			return 0;
		}

		System.Collections.Generic.List<Renderer> blockerRenderers = new System.Collections.Generic.List<Renderer>();
		GameObject[] allObjects = FindObjectsOfType<GameObject>();
		foreach (GameObject go in allObjects)
		{
			// Inactive objects are skipped, and GetComponentsInChildren(false) below also skips
			// inactive children.
			if (!go.activeInHierarchy)
			{
				continue;
			}
			// Tests the object's layer bit against the mask; renderers on its children are then
			// collected whatever their own layers.
			if ((blockerLayer.value & (1 << go.layer)) == 0)
			{
				continue;
			}
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>(false))
			{
				blockerRenderers.Add(r);
			}
		}

		if (blockerRenderers.Count == 0)
		{
			Debug.LogWarning("BlockFromLayer: no active Renderers found on the selected layer. " +
				"Make sure GameObjects have a MeshRenderer and their Layer is set correctly.");
			return 0;
		}
		Debug.Log($"BlockFromLayer: found {blockerRenderers.Count} renderers on layer. Processing...");

		int blockedCount = 0;
		int maxCount = GridX * GridZ;

		foreach (Renderer r in blockerRenderers)
		{
			Bounds b = r.bounds;
			// Expand grows the box's total size by a tenth of a cell, a twentieth on each side, so
			// centers lying on an edge still count.
			b.Expand(width * 0.1f);

			// Candidate cells span floor to ceil of the expanded bounds, e.g. width 2 and x bounds
			// 2.9 to 5.1 give columns 1 to 3.
			int minGX = Mathf.Max(0, Mathf.FloorToInt(b.min.x / width));
			int maxGX = Mathf.Min(GridX - 1, Mathf.CeilToInt(b.max.x / width));
			int minGZ = Mathf.Max(0, Mathf.FloorToInt(b.min.z / width));
			int maxGZ = Mathf.Min(GridZ - 1, Mathf.CeilToInt(b.max.z / width));

			for (int gz = minGZ; gz <= maxGZ; gz++)
			{
				for (int gx = minGX; gx <= maxGX; gx++)
				{
					int idx = gz * GridX + gx;
					if (idx < 0 || idx >= maxCount)
						continue;
					if (mapDic.ContainsKey(idx))
						continue;

					Vector3 cellWorld = CellToWorld(gx, gz);
					// A cell is blocked only when its center lies inside the box: in that example
					// column 1 (center 3) and column 2 (center 5) qualify, column 3 (center 7)
					// does not.
					if (cellWorld.x >= b.min.x && cellWorld.x <= b.max.x &&
						cellWorld.z >= b.min.z && cellWorld.z <= b.max.z)
					{
						mapDic[idx] = 1;
						blockedCount++;
					}
				}
			}
		}

		Debug.Log($"<color=#FF8800>BlockFromLayer: {blockedCount} cells blocked from {blockerRenderers.Count} renderers.</color>");
		return blockedCount;
	}

	/// <summary>
	/// Removes blocked cells from the walkable grid where a Renderer on the selected blocker layer
	/// overlaps the cell. Only affects cells currently in mapDic as blocked.
	/// </summary>
	public int UnblockFromLayer()
	{
		if (blockerLayer.value == 0)
		{
			Debug.LogWarning("UnblockFromLayer: no layer selected.");
			return 0;
		}

		System.Collections.Generic.List<Renderer> blockerRenderers = new System.Collections.Generic.List<Renderer>();
		GameObject[] allObjects = FindObjectsOfType<GameObject>();
		foreach (GameObject go in allObjects)
		{
			if (!go.activeInHierarchy)
			{
				continue;
			}
			if ((blockerLayer.value & (1 << go.layer)) == 0)
			{
				continue;
			}
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>(false))
			{
				blockerRenderers.Add(r);
			}
		}

		if (blockerRenderers.Count == 0)
		{
			Debug.LogWarning("UnblockFromLayer: no active Renderers found on the selected layer.");
			return 0;
		}

		int unblockedCount = 0;
		int maxCount = GridX * GridZ;

		// Matches are collected first and removed after the loop, because mapDic cannot be changed
		// while it is being enumerated.
		System.Collections.Generic.List<int> keysToRemove = new System.Collections.Generic.List<int>();
		foreach (var kvp in mapDic)
		{
			int idx = kvp.Key;
			if (idx < 0 || idx >= maxCount)
				continue;

			int gx = idx % GridX;
			int gz = idx / GridX;
			Vector3 cellWorld = CellToWorld(gx, gz);

			// The first renderer whose expanded box contains the cell center is enough; the break
			// keeps each key from being added twice.
			foreach (Renderer r in blockerRenderers)
			{
				Bounds b = r.bounds;
				b.Expand(width * 0.1f);
				if (cellWorld.x >= b.min.x && cellWorld.x <= b.max.x &&
					cellWorld.z >= b.min.z && cellWorld.z <= b.max.z)
				{
					keysToRemove.Add(idx);
					break;
				}
			}
		}

		foreach (int idx in keysToRemove)
		{
			mapDic.Remove(idx);
			unblockedCount++;
		}

		Debug.Log($"<color=#00FF00>UnblockFromLayer: {unblockedCount} cells unblocked.</color>");
		return unblockedCount;
	}
	#endregion
}

/// <summary>
/// Serialized form of the grid file; LitJson uses these property names as the JSON keys, and
/// SceneInfos holds one 0 or 1 per cell in row-major order.
/// </summary>
public class NavGridData
{
	public int width { get; set; }
	public int height { get; set; }
	public int SceneInfoSize { get; set; }
	public List<int> SceneInfos { get; set; }
}

/// <summary>单条安全区格子数据。</summary>
public class SafeZoneEntry
{
	public int Index { get; set; }
	public int PositionX { get; set; }
	/// <summary>
	/// Holds the grid row, the z coordinate, not a world Y.
	/// </summary>
	public int PositionY { get; set; }
	public int Direction { get; set; }
}

/// <summary>单条 NPC 或怪物生成点数据。</summary>
public class SpawnEntry
{
	public int PositionX { get; set; }
	/// <summary>
	/// Grid row of the spawn cell, read as z by the gizmo drawing.
	/// </summary>
	public int PositionY { get; set; }
}
