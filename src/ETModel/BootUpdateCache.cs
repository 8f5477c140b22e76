/*
 * Tracks whether the hotfix cache directory holds a fully applied update. It does this with two
 * files: Version.txt, which holds the remote VersionConfig as JSON, and UpdateComplete.marker,
 * which holds just the version string. CanSkipFullMd5 allows the full check to be skipped only
 * when both files name the same version as the remote config. PersistSuccess writes the version
 * file first and the marker last, so an interrupted update leaves no matching marker. Writes go
 * through a .tmp file that is then moved into place, and DeleteTmpFiles clears any .tmp files left
 * behind.
 */
using System;
using System.IO;
using UnityEngine;

namespace ETModel
{
    public static class BootUpdateCache
    {
        public static string HotfixDir
        {
            // Read again on every access, so every path below follows PathHelper.AppHotfixResPath.
            get { return PathHelper.AppHotfixResPath; }
        }

        public static string VersionPath
        {
            get { return Path.Combine(HotfixDir, "Version.txt"); }
        }

        public static string CompleteMarkerPath
        {
            get { return Path.Combine(HotfixDir, "UpdateComplete.marker"); }
        }

        public static void EnsureHotfixDir()
        {
            if (!Directory.Exists(HotfixDir))
            {
                Directory.CreateDirectory(HotfixDir);
            }
        }

        public static void DeleteTmpFiles()
        {
            if (!Directory.Exists(HotfixDir))
            {
                return;
            }
            // Only the top directory is searched. A file that cannot be deleted is logged and
            // skipped, so the loop carries on.
            var tmps = Directory.GetFiles(HotfixDir, "*.tmp");
            for (int i = 0; i < tmps.Length; i++)
            {
                try
                {
                    File.Delete(tmps[i]);
                }
                catch (Exception ex)
                {
                    Debug.Log("[BOOT] delete tmp failed " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true for the two bookkeeping files and any temp file, which are not content
        /// files. The names are matched exactly, so "version.txt" returns false. The .tmp check
        /// ignores case, so "a.TMP" returns true.
        /// </summary>
        public static bool IsReservedCacheFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (fileName == "Version.txt")
            {
                return true;
            }
            if (fileName == "UpdateComplete.marker")
            {
                return true;
            }
            if (fileName.EndsWith(".tmp", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public static bool TryReadLocalVersion(out string version)
        {
            version = null;
            try
            {
                if (!File.Exists(VersionPath))
                {
                    return false;
                }
                var json = File.ReadAllText(VersionPath);
                if (string.IsNullOrEmpty(json))
                {
                    return false;
                }
                // Any read or JSON parse failure is caught below and reported as false with
                // version null. A config with an empty Version is also treated as absent.
                var cfg = JsonHelper.FromJson<VersionConfig>(json);
                if (cfg == null || string.IsNullOrEmpty(cfg.Version))
                {
                    return false;
                }
                version = cfg.Version;
                return true;
            }
            catch
            {
                version = null;
                return false;
            }
        }

        public static bool TryReadCompleteMarker(out string version)
        {
            version = null;
            try
            {
                if (!File.Exists(CompleteMarkerPath))
                {
                    return false;
                }
                // The text is trimmed, so a marker holding "1.2" plus a newline reads as "1.2". A
                // marker holding only whitespace counts as missing.
                version = File.ReadAllText(CompleteMarkerPath).Trim();
                return !string.IsNullOrEmpty(version);
            }
            catch
            {
                version = null;
                return false;
            }
        }

        /// <summary>
        /// Both files must exist and each must equal the remote version. For example, with remote
        /// 5, local 5 and marker 4, the result is false, and the full MD5 check runs.
        /// </summary>
        public static bool CanSkipFullMd5(VersionConfig remote)
        {
            if (remote == null || string.IsNullOrEmpty(remote.Version))
            {
                return false;
            }
            string localVersion;
            if (!TryReadLocalVersion(out localVersion))
            {
                return false;
            }
            string markerVersion;
            if (!TryReadCompleteMarker(out markerVersion))
            {
                return false;
            }
            if (localVersion != remote.Version)
            {
                return false;
            }
            if (markerVersion != remote.Version)
            {
                return false;
            }
            return true;
        }

        public static void LogFastPathDecision(VersionConfig remote, bool skipped)
        {
            string localVersion;
            string markerVersion;
            // The return values are ignored. A failed read leaves null, which string concatenation
            // prints as empty.
            TryReadLocalVersion(out localVersion);
            TryReadCompleteMarker(out markerVersion);
            Debug.Log("[BOOT_VERSION] fastPath=" + skipped + " remoteVersion=" +
                      (remote != null ? remote.Version : "") + " localVersion=" + localVersion +
                      " markerVersion=" + markerVersion);
        }

        public static void MarkIncomplete()
        {
            try
            {
                if (File.Exists(CompleteMarkerPath))
                {
                    File.Delete(CompleteMarkerPath);
                }
            }
            catch (Exception ex)
            {
                // A failed delete is only logged, so the marker may survive.
                Debug.Log("[BOOT] MarkIncomplete failed " + ex.Message);
            }
        }

        public static void MarkComplete(string version)
        {
            // With an empty version no marker is written, so CanSkipFullMd5 stays false.
            if (string.IsNullOrEmpty(version))
            {
                return;
            }
            EnsureHotfixDir();
            AtomicWriteText(CompleteMarkerPath, version);
        }

        public static void PersistVersionMetadata(VersionConfig remote)
        {
            if (remote == null)
            {
                return;
            }
            EnsureHotfixDir();
            var json = JsonHelper.ToJson(remote);
            AtomicWriteText(VersionPath, json);
        }

        public static void PersistSuccess(VersionConfig remote)
        {
            // The version file is written before the marker. If the write stops between the two,
            // the marker is missing or stale, and the next start runs the full check.
            PersistVersionMetadata(remote);
            if (remote != null)
            {
                MarkComplete(remote.Version);
            }
        }

        public static void AtomicWriteText(string finalPath, string content)
        {
            // The .tmp suffix is what DeleteTmpFiles and IsReservedCacheFile look for. Write
            // exceptions reach the caller.
            var tmpPath = finalPath + ".tmp";
            File.WriteAllText(tmpPath, content);
            ReplaceFile(tmpPath, finalPath);
        }

        public static void ReplaceFile(string tmpPath, string finalPath)
        {
            // File.Move fails when the destination already exists, so the old file is deleted
            // first.
            if (File.Exists(finalPath))
            {
                File.Delete(finalPath);
            }
            File.Move(tmpPath, finalPath);
        }

        public static void TryDelete(string path)
        {
            try
            {
                // A null or empty path is ignored, and a failed delete is only logged.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("[BOOT] delete failed " + ex.Message);
            }
        }

        /// <summary>整包丢弃：视为未完整更新，便于下次强制全量校验。</summary>
        public static void InvalidateCodeBundle()
        {
            // The marker is removed before the bundle. If deleting the bundle fails, the fast path
            // is still closed and the next check runs in full.
            MarkIncomplete();
            TryDelete(Path.Combine(HotfixDir, "code.assetbundle"));
        }
    }
}
