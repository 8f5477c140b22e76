/*
 * Drives MapJsonCreate through its grid. A key z * GridX + x present in mapDic marks that cell
 * blocked, an absent key marks it walkable, and safeZoneDic holds the safe cells. The nav grid is
 * saved as NavGridData under Application.dataPath, named after the active scene unless NavName
 * overrides it. An enabled tool loads that file and its safe zones. The geometry tests build boxes
 * and meshes whose bounds decide which cells the raycast and bounds fills touch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The map editor tool, MapJsonCreate, on the stand-in host: nav grid, safe zones and spawns
	/// saved under the host's data path and loaded back, painting, fills, resize, auto-detect, texture
	/// import, hole fixing and mesh/layer fills through the stand-in's raycasts and bounds.
	/// </summary>
	[Collection("Engine")]
	public class MapEditorTests : IDisposable
	{
		private readonly string oldDataRoot = EngineHost.DataRoot;
		private readonly string root = Path.Combine(Path.GetTempPath(), "map-tests-" + Guid.NewGuid().ToString("N"));

		public MapEditorTests()
		{
			EngineHost.Reset();
			EngineHost.DataRoot = root;
			EngineHost.ActiveSceneName = "Map01";
		}

		public void Dispose()
		{
			EngineHost.Reset();
			EngineHost.DataRoot = oldDataRoot;
			try { Directory.Delete(root, true); } catch (IOException) { }
		}

		/// <summary>Adds the tool as the editor does: OnEnable loads the scene's files.</summary>
		private static MapJsonCreate NewTool(int gridX, int gridZ)
		{
			GameObject go = new GameObject("MapTool");
			// The object starts inactive so OnEnable runs only after GridX and GridZ are set; a
			// saved grid then replaces them.
			go.SetActive(false);
			MapJsonCreate tool = go.AddComponent<MapJsonCreate>();
			tool.GridX = gridX;
			tool.GridZ = gridZ;
			go.SetActive(true);
			return tool;
		}

		private static GameObject Box(string name, Vector3 center, Vector3 size)
		{
			GameObject go = new GameObject(name);
			go.transform.position = center;
			go.AddComponent<BoxCollider>().size = size;
			return go;
		}

		[Fact]
		public void SavedGridSafeZonesAndSpawnsLoadBack()
		{
			MapJsonCreate tool = NewTool(4, 3);
			Assert.Equal(12, tool.mapDic.Count);

			// Cell (1, 1) is 1*4+1 = 5 and is now walkable. The safe zone sticks only there, not
			// on cell 0, which is still blocked.
			tool.PaintAt(1, 1, false);
			tool.PaintSafeZone(1, 1, true);
			tool.PaintSafeZone(0, 0, true);
			tool.SaveFile();
			tool.SaveSafeZoneFile();

			string navPath = Application.dataPath + "/Res/NavGridData/Map01.txt";
			NavGridData saved = JsonMapper.ToObject<NavGridData>(File.ReadAllText(navPath));
			Assert.Equal(4, saved.width);
			Assert.Equal(12, saved.SceneInfos.Count);
			Assert.Equal(0, saved.SceneInfos[5]);

			// OnEnable loads Map01.txt, which replaces the requested 10 by 10 with the saved 4 by
			// 3.
			MapJsonCreate loaded = NewTool(10, 10);
			Assert.Equal(4, loaded.GridX);
			Assert.Equal(3, loaded.GridZ);
			Assert.Equal(11, loaded.mapDic.Count);
			Assert.False(loaded.mapDic.ContainsKey(5));
			Assert.Equal(new[] { 5 }, loaded.safeZoneDic.Keys);

			tool.npcSpawnList.Add(new SpawnEntry { PositionX = 2, PositionY = 1 });
			string npcPath = tool.NpcSpawnPath("Map01");
			tool.SaveNpcSpawnData(npcPath);
			loaded.LoadNpcSpawnData(npcPath);
			Assert.Single(loaded.npcSpawnList);
			Assert.Equal(1, loaded.npcSpawnList[0].PositionY);

			// No monster file exists, so the list loads empty.
			loaded.LoadMonsterSpawnData(tool.MonsterSpawnPath("Map01"));
			Assert.Empty(loaded.monsterSpawnList);
		}

		[Fact]
		public void NavNameOverrideSavesUnderItsOwnName()
		{
			MapJsonCreate tool = NewTool(2, 2);
			tool.NavName = "Other";
			tool.SaveFile();
			Assert.True(File.Exists(Application.dataPath + "/Res/NavGridData/Other.txt"));
			Assert.False(File.Exists(Application.dataPath + "/Res/NavGridData/Map01.txt"));

			// Re-enabled, the tool reloads the override's grid and safe zones, so saving again keeps them.
			tool.mapDic.Remove(3);
			tool.PaintSafeZone(1, 1, true);
			tool.SaveFile();
			tool.SaveSafeZoneFile();
			tool.gameObject.SetActive(false);
			tool.gameObject.SetActive(true);
			Assert.False(tool.mapDic.ContainsKey(3));
			Assert.Equal(new[] { 3 }, tool.safeZoneDic.Keys);
		}

		[Fact]
		public void BrushPaintsAroundTheCellAndStaysInTheGrid()
		{
			MapJsonCreate tool = NewTool(4, 4);
			tool.mapDic.Clear();
			tool.brushSize = 3;
			// A brush of size 3 covers x±1 and z±1, clipped to the grid: around (1, 0) that is
			// columns 0-2 of rows 0-1.
			tool.PaintAt(1, 0, true);
			Assert.Equal(new HashSet<int> { 0, 1, 2, 4, 5, 6 }, new HashSet<int>(tool.mapDic.Keys));

			// At the right and left edges the brushes do not wrap into the next or previous row.
			tool.PaintAt(3, 2, true);
			// Around (3, 2), columns 2-3 of rows 1-3 add cells 7, 10, 11, 14 and 15. Cell 12,
			// where column 4 would wrap, is not touched.
			Assert.Equal(new HashSet<int> { 0, 1, 2, 4, 5, 6, 7, 10, 11, 14, 15 }, new HashSet<int>(tool.mapDic.Keys));
			// The brush covers rows 1-3 and columns 0-1, but cells 4 and 5 are blocked, so safe
			// zones land only on walkable cells.
			tool.PaintSafeZone(0, 2, true);
			Assert.Equal(new HashSet<int> { 8, 9, 12, 13 }, new HashSet<int>(tool.safeZoneDic.Keys));
		}

		[Fact]
		public void FloodFillBlocksOnlyWhatTheEdgeReaches()
		{
			MapJsonCreate tool = NewTool(5, 5);
			tool.mapDic.Clear();
			for (int x = 1; x <= 3; x++)
			{
				for (int z = 1; z <= 3; z++)
				{
					if (x != 2 || z != 2)
					{
						tool.mapDic[z * 5 + x] = 1;
					}
				}
			}

			// 9 of the 25 cells are the ring and its centre. The fill from the edge blocks the
			// other 16, and cell 12, the one walkable cell left, becomes the only safe one.
			Assert.Equal(16, tool.FloodFillOutside());
			Assert.False(tool.mapDic.ContainsKey(12));
			Assert.Equal(1, tool.FillWalkableAsSafeZone());
		}

		[Fact]
		public void ResizeKeepsCellsAndBlocksNewOnes()
		{
			MapJsonCreate tool = NewTool(4, 3);
			tool.mapDic.Remove(9);
			tool.safeZoneDic[9] = 1;

			// Cells keep their coordinates: (1, 2) moves from 9 to 2*6+1 = 13 along with its safe
			// zone, and the other 23 of the 24 cells are blocked.
			tool.ResizeGrid(6, 4);

			Assert.Equal(6, tool.GridX);
			Assert.False(tool.mapDic.ContainsKey(13));
			Assert.True(tool.safeZoneDic.ContainsKey(13));
			Assert.Equal(23, tool.mapDic.Count);
		}

		[Fact]
		public void AutoDetectSizesTheGridFromGroundBounds()
		{
			MapJsonCreate tool = NewTool(2, 2);
			Assert.False(tool.AutoDetectGridSize());

			// The box spans x 0-40 and z 0-20, which gives 20 by 10 cells of two units each. Its
			// top is at y 2.5, and the grid height is expected one unit above that.
			Box("Ground", new Vector3(20f, 2f, 10f), new Vector3(40f, 1f, 20f)).tag = "Ground";
			Assert.True(tool.AutoDetectGridSize());
			Assert.Equal(20, tool.GridX);
			Assert.Equal(10, tool.GridZ);
			Assert.Equal(3.5f, tool.GridHeight, 3);
		}

		[Fact]
		public void TextureImportBlocksNonWhiteAndChecksSize()
		{
			MapJsonCreate tool = NewTool(2, 2);
			Texture2D image = new Texture2D(2, 2);
			Color[] pixels = image.GetPixels();
			// A new texture is white, so only the grey pixel 3 is blocked.
			pixels[3] = new Color(0.5f, 0.5f, 0.5f, 1f);
			image.SetPixels(pixels);

			tool.imageToList(image);
			Assert.Equal(new[] { 3 }, tool.mapDic.Keys);

			// An image whose size does not match the 2 by 2 grid is ignored.
			tool.imageToList(new Texture2D(3, 2));
			Assert.Equal(new[] { 3 }, tool.mapDic.Keys);
		}

		[Fact]
		public void FixHolesBlocksCellsWhoseProbesMissTheGround()
		{
			MapJsonCreate tool = NewTool(3, 3);
			tool.mapDic.Clear();
			// The box spans x -0.5 to 4.5. With two-unit cells, column 2 covers 4-6 and its centre
			// probe at 5 misses, so cells 2, 5 and 8 are blocked.
			GameObject ground = Box("Ground", new Vector3(2f, 0f, 3f), new Vector3(5f, 1f, 7f));
			ground.layer = LayerMask.NameToLayer("Ground");

			tool.fixHoll();

			Assert.Equal(new HashSet<int> { 2, 5, 8 }, new HashSet<int>(tool.mapDic.Keys));

			// With 4-unit cells the probes sit on the wider cells' centres and edges.
			tool.width = 4f;
			tool.mapDic.Clear();
			// The box is doubled along with the cells and now spans x -0.5 to 8.5, so column 2
			// (8-12) misses again.
			ground.transform.position = new Vector3(4f, 0f, 6f);
			ground.GetComponent<BoxCollider>().size = new Vector3(9f, 1f, 13f);
			tool.fixHoll();
			Assert.Equal(new HashSet<int> { 2, 5, 8 }, new HashSet<int>(tool.mapDic.Keys));
		}

		[Fact]
		public void MeshAndLayerFillsFollowTheirObjects()
		{
			MapJsonCreate tool = NewTool(4, 4);
			GameObject walk = new GameObject("Walkable");
			walk.layer = 8;
			// Bounds of 0.1 to 3.9 on x and z cover cells 0, 1, 4 and 5.
			walk.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(3.8f, 1f, 3.8f)) };
			walk.AddComponent<MeshCollider>();
			walk.transform.position = new Vector3(2f, 0f, 2f);

			HashSet<int> cleared;
			Assert.Equal(4, tool.FillWalkableFromMesh(walk, out cleared));
			Assert.Equal(new HashSet<int> { 0, 1, 4, 5 }, cleared);
			Assert.Equal(0, tool.FillWalkableFromMesh(new GameObject("NoCollider")));

			// blockerLayer starts empty, so no object matches.
			Assert.Equal(0, tool.BlockFromLayer());
			tool.blockerLayer = new LayerMask { value = 1 << 8 };
			walk.AddComponent<MeshRenderer>();
			// Layer 8 is now in the mask, so the object's four cells are blocked again, bringing
			// the count back to 16.
			Assert.Equal(4, tool.BlockFromLayer());
			Assert.Equal(16, tool.mapDic.Count);
			Assert.Equal(4, tool.UnblockFromLayer());
		}
	}
}
