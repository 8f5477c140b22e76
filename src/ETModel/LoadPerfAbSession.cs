/*
 * Gathers asset-bundle load and unload statistics for one session in static fields and logs them
 * as a summary. Begin switches collection on, zeroes every counter and clears the four name lists.
 * Other code updates these fields, and EndFlush writes one summary line plus each non-empty list,
 * then switches collection off. Calls are expected in pairs, with Begin before EndFlush.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace ETModel
{
    public static class LoadPerfAbSession
    {
        /// <summary>
        /// Set by Begin and cleared by EndFlush. EndFlush logs only while this is true, so a second
        /// EndFlush without a Begin in between logs nothing.
        /// </summary>
        public static bool Active;
        /// <summary>
        /// Time totals are in milliseconds and held as long; the counts are int.
        /// </summary>
        public static long TotalLoadFromFileMs;
        public static long TotalLoadAllAssetsMs;
        public static int LoadFromFileCount;
        public static int LoadAllAssetsCount;
        public static int CacheHitCount;
        public static int DependencyVisitCount;
        public static int UnloadDisposedCount;
        public static int UnloadRefKeptCount;
        public static int UnloadSharedSkipCount;
        public static long UnloadDisposedTotalMs;
        public static int EditorAssetDbCount;
        public static long TotalEditorAssetDbMs;
        /// <summary>
        /// The readonly lists start with capacity 64 and grow as needed. Begin clears them rather
        /// than replacing them, so any reference to them stays valid.
        /// </summary>
        public static readonly List<string> LoadedBundles = new List<string>(64);
        public static readonly List<string> CacheHitBundles = new List<string>(64);
        public static readonly List<string> UnloadedBundles = new List<string>(64);
        public static readonly List<string> RefKeptBundles = new List<string>(64);

        /// <summary>
        /// Calling Begin in the middle of a session discards everything collected so far.
        /// </summary>
        public static void Begin()
        {
            Active = true;
            TotalLoadFromFileMs = 0;
            TotalLoadAllAssetsMs = 0;
            LoadFromFileCount = 0;
            LoadAllAssetsCount = 0;
            CacheHitCount = 0;
            DependencyVisitCount = 0;
            UnloadDisposedCount = 0;
            UnloadRefKeptCount = 0;
            UnloadSharedSkipCount = 0;
            UnloadDisposedTotalMs = 0;
            EditorAssetDbCount = 0;
            TotalEditorAssetDbMs = 0;
            LoadedBundles.Clear();
            CacheHitBundles.Clear();
            UnloadedBundles.Clear();
            RefKeptBundles.Clear();
        }

        public static void EndFlush(string scene)
        {
            if (!Active)
                return;
            // Active is cleared before the output is built.
            Active = false;
            StringBuilder sb = new StringBuilder(512);
            // The summary's BUNDLE_COUNT value is taken from LoadFromFileCount.
            sb.Append("[LOAD PERF] AB_SESSION_SUMMARY scene=").Append(scene)
                .Append(" TOTAL_AB_LOADFROMFILE_MS=").Append(TotalLoadFromFileMs)
                .Append(" TOTAL_AB_LOADALLASSETS_MS=").Append(TotalLoadAllAssetsMs)
                .Append(" BUNDLE_COUNT=").Append(LoadFromFileCount)
                .Append(" CACHE_HIT_COUNT=").Append(CacheHitCount)
                .Append(" DEPENDENCY_COUNT=").Append(DependencyVisitCount)
                .Append(" EDITOR_ASSETDB_COUNT=").Append(EditorAssetDbCount)
                .Append(" EDITOR_ASSETDB_MS=").Append(TotalEditorAssetDbMs)
                .Append(" UNLOAD_DISPOSED_COUNT=").Append(UnloadDisposedCount)
                .Append(" UNLOAD_REF_KEPT_COUNT=").Append(UnloadRefKeptCount)
                .Append(" UNLOAD_SHARED_SKIP_COUNT=").Append(UnloadSharedSkipCount)
                .Append(" UNLOAD_DISPOSED_MS=").Append(UnloadDisposedTotalMs);
            UnityEngine.Debug.Log(sb.ToString());
            // Each list is logged only when it is non-empty, with names joined by commas. For
            // example, loaded bundles "a" and "b" give "count=2 names=a,b".
            if (LoadedBundles.Count > 0)
                UnityEngine.Debug.Log("[LOAD PERF] AB_LOADED_LIST count=" + LoadedBundles.Count + " names=" + string.Join("," , LoadedBundles));
            if (CacheHitBundles.Count > 0)
                UnityEngine.Debug.Log("[LOAD PERF] AB_CACHEHIT_LIST count=" + CacheHitBundles.Count + " names=" + string.Join("," , CacheHitBundles));
            if (UnloadedBundles.Count > 0)
                UnityEngine.Debug.Log("[LOAD PERF] AB_UNLOADED_LIST count=" + UnloadedBundles.Count + " names=" + string.Join("," , UnloadedBundles));
            if (RefKeptBundles.Count > 0)
                UnityEngine.Debug.Log("[LOAD PERF] AB_REFKEPT_LIST count=" + RefKeptBundles.Count + " names=" + string.Join("," , RefKeptBundles));
        }
    }
}
