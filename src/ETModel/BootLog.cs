/*
 * Writes boot diagnostics to the Unity log, each line starting with a bracketed tag so the entries
 * can be filtered. Stage and Fail print a one-line summary: the tag, the platform, the app
 * version, and the boot generation and stage read from Init.instance. Fatal instead gathers a
 * multi-line report with the paths, the cache file checks, the CDN URLs derived from the global
 * config, and any exception. It sends that report to Debug.LogError as a single entry.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace ETModel
{
    /// <summary>启动诊断统一日志，便于 Android logcat grep [BOOT]。</summary>
    public static class BootLog
    {
        public static void Stage(string tag, string extra = null)
        {
            // When Init has no instance yet, gen falls back to 0 and stage to the default
            // BootStage value, so the method can be called at any point in startup.
            var gen = Init.instance != null ? Init.instance.BootGeneration : 0;
            var stage = Init.instance != null ? Init.instance.BootStage : default(BootStage);
            Debug.Log(extra == null
                ? $"[{tag}] platform={Application.platform} appVersion={Application.version} gen={gen} stage={stage}"
                : $"[{tag}] platform={Application.platform} appVersion={Application.version} gen={gen} stage={stage} {extra}");
        }

        public static void Fail(string tag, string extra = null)
        {
            // Gives exactly the same output and Debug.Log level as Stage; only the call site tells
            // a failure apart.
            Stage(tag, extra);
        }

        public static void Fatal(string stage, string reason, Exception ex = null)
        {
            var sb = new StringBuilder(512);
            sb.AppendLine("[BOOT_FATAL]");
            sb.Append("platform=").Append(Application.platform).AppendLine();
            sb.Append("appVersion=").Append(Application.version).AppendLine();
            sb.Append("product=").Append(Application.productName).AppendLine();
            sb.Append("streamingAssetsPath=").Append(Application.streamingAssetsPath).AppendLine();
            sb.Append("persistentDataPath=").Append(Application.persistentDataPath).AppendLine();
            sb.Append("AppHotfixResPath=").Append(PathHelper.AppHotfixResPath).AppendLine();
            sb.Append("Define.IsAsync=").Append(Define.IsAsync).AppendLine();
            sb.Append("stage=").Append(stage).AppendLine();
            // Unlike the stage line, this prints the literal text "null" when Init.instance is
            // missing, while the generation line below prints 0.
            sb.Append("bootStage=").Append(Init.instance != null ? Init.instance.BootStage.ToString() : "null").AppendLine();
            sb.Append("bootGen=").Append(Init.instance != null ? Init.instance.BootGeneration : 0).AppendLine();
            sb.Append("reason=").Append(reason ?? "").AppendLine();

            var codePath = Path.Combine(PathHelper.AppHotfixResPath, "code.assetbundle");
            var versionPath = Path.Combine(PathHelper.AppHotfixResPath, "Version.txt");
            var streamingCodePath = Path.Combine(Application.streamingAssetsPath, "code.assetbundle");
            // The size goes on the same line only when the persistent bundle exists. For example,
            // a line might read "persistent_code_exists=True size=1048576".
            sb.Append("persistent_code_exists=").Append(File.Exists(codePath));
            if (File.Exists(codePath))
            {
                try
                {
                    var fi = new FileInfo(codePath);
                    sb.Append(" size=").Append(fi.Length);
                }
                catch { }
            }
            sb.AppendLine();
            sb.Append("persistent_version_exists=").Append(File.Exists(versionPath)).AppendLine();
            sb.Append("streaming_code_File.Exists=").Append(File.Exists(streamingCodePath)).AppendLine();
            sb.Append("HasLocalStreamingAssetsManifest=").Append(DownloadAssetBulderHelper.HasLocalStreamingAssetsManifest()).AppendLine();

            // The CDN lines appear only once the global config and its proto are loaded.
            if (GlobalConfigComponent.Instance != null && GlobalConfigComponent.Instance.GlobalProto != null)
            {
                try
                {
                    var baseUrl = GlobalConfigComponent.Instance.GlobalProto.GetUrl();
                    sb.Append("cdnBase=").Append(baseUrl).AppendLine();
                    // The URLs are built by plain concatenation of the base, "StreamingAssets/"
                    // and the file name, with no separator added.
                    sb.Append("versionUrl=").Append(baseUrl).Append("StreamingAssets/").Append("Version.txt").AppendLine();
                    sb.Append("codeUrl=").Append(baseUrl).Append("StreamingAssets/").Append("code.assetbundle").AppendLine();
                }
                catch (Exception e)
                {
                    sb.Append("cdnBase_error=").Append(e.Message).AppendLine();
                }
            }

            if (ex != null)
            {
                sb.Append("exType=").Append(ex.GetType().FullName).AppendLine();
                sb.Append("exMessage=").Append(ex.Message).AppendLine();
                sb.Append("exStack=").Append(ex.StackTrace).AppendLine();
                // Only one level of inner exception is reported, as its type and message, without
                // its stack trace.
                if (ex.InnerException != null)
                {
                    sb.Append("innerType=").Append(ex.InnerException.GetType().FullName).AppendLine();
                    sb.Append("innerMessage=").Append(ex.InnerException.Message).AppendLine();
                }
            }

            Debug.LogError(sb.ToString());
        }
    }
}
