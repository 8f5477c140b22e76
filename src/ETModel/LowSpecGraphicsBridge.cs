/*
 * Wraps Unity rendering, quality, frame-rate, material, renderer, frustum, light and trail calls
 * behind static methods, most of which return a default or do nothing on null input. The class
 * keeps four pieces of shared static state: a shader cache filled by FindShader, one reusable
 * property block used by the renderer vector setters, six frustum planes that RefreshFrustum fills
 * and IsPointInFrustum reads, and a saved frame cap that SetTargetFrameRate records when unlocking
 * and EndUncappedFrameRate restores. IsPointInFrustum tests whatever planes were computed last, so
 * call RefreshFrustum for the intended camera first. Light and trail snapshots are matched to
 * components by index on restore.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;

namespace ETModel
{
    /// <summary>
    /// Unity 绘制细节的集中桥接。Hotfix 层不允许引用具体 Unity 类型，
    /// 具体渲染实现统一放在 Model 层，通过 CLR binding 暴露给热更新。
    /// </summary>
    public static class LowSpecGraphicsBridge
    {
        public static int GraphicsBridgeApiVersion = 4;
        /// <summary>
        /// Frame cap captured when an unlock window opens; it only has meaning while
        /// targetFrameRateHeld is true.
        /// </summary>
        private static int savedTargetFrameRate;
        private static bool targetFrameRateHeld;
        /// <summary>
        /// Set once the quit handler is registered, so repeated SetTargetFrameRate calls subscribe
        /// it only once.
        /// </summary>
        private static bool frameRateQuitHooked;

        #region Shader / Material

        public static Shader FindShader(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            Shader cached;
            // A cached entry is reused only while the Unity object still compares non-null, so a
            // destroyed shader falls through to Shader.Find and its entry is replaced.
            if (shaderCache.TryGetValue(name, out cached) && cached != null)
                return cached;

            Shader shader = Shader.Find(name);
            // Misses are not cached, so an unknown name is searched again on every call.
            if (shader != null) shaderCache[name] = shader;
            return shader;
        }

        public static float GetRenderScale()
        {
            return UrpRenderScaleHelper.GetRenderScale();
        }

        public static bool SetRenderScale(float scale)
        {
            return UrpRenderScaleHelper.SetRenderScale(scale);
        }

        public static int GetQualityLevel()
        {
            return QualitySettings.GetQualityLevel();
        }

        public static void SetQualityLevel(int level, bool applyExpensiveChanges)
        {
            QualitySettings.SetQualityLevel(level, applyExpensiveChanges);
        }

        /// <summary>
        /// -1 = 解锁帧率（并记住之前的上限），其他值直接写入 Application.targetFrameRate。
        /// </summary>
        public static void SetTargetFrameRate(int fps)
        {
            // The quit handler is registered before any capture, so a held cap is written back
            // when the application quits.
            EnsureFrameRateQuitHook();
            if (fps == -1)
            {
                // Only the first -1 of a window records the cap. For example, cap 30 followed by
                // -1 and -1 keeps 30 saved rather than overwriting it with -1.
                if (!targetFrameRateHeld)
                {
                    savedTargetFrameRate = Application.targetFrameRate;
                    targetFrameRateHeld = true;
                }
            }
            else if (targetFrameRateHeld)
            {
                // An explicit value closes the window without restoring. For example, with 30
                // saved, SetTargetFrameRate(60) leaves 60 in place, and a later
                // EndUncappedFrameRate does nothing.
                targetFrameRateHeld = false;
            }

            Application.targetFrameRate = fps;
        }

        public static int GetTargetFrameRate()
        {
            return Application.targetFrameRate;
        }

        /// <summary>
        /// 结束 -1 窗口，并重新写入解锁前捕获的帧上限。
        /// 幂等：可重复调用，应用退出时也会自动调用。
        /// </summary>
        public static void EndUncappedFrameRate()
        {
            // Outside a window this returns at once, so repeated calls and the quit event cannot
            // overwrite a cap that was set later.
            if (!targetFrameRateHeld) return;

            Application.targetFrameRate = savedTargetFrameRate;
            targetFrameRateHeld = false;
        }

        private static void EnsureFrameRateQuitHook()
        {
            if (frameRateQuitHooked) return;

            Application.quitting += EndUncappedFrameRate;
            frameRateQuitHooked = true;
        }

        public static int GetVSyncCount()
        {
            return QualitySettings.vSyncCount;
        }

        /// <summary>QualitySettings.names[currentIndex]，用于 profile 对应质量名。</summary>
        public static string GetActiveQualityName()
        {
            int idx = QualitySettings.GetQualityLevel();
            string[] names = QualitySettings.names;
            // Returns an empty string instead of throwing when the level index falls outside the
            // names array or the entry is null.
            if (names == null || idx < 0 || idx >= names.Length || names[idx] == null)
                return "";
            return names[idx];
        }

        /// <summary>当前激活的 URP Asset 名（可能与层级名不一致）。</summary>
        public static string GetActivePipelineName()
        {
            RenderPipelineAsset asset = QualitySettings.renderPipeline;
            // The current quality level's pipeline is preferred, and the global default is used
            // when the level has none; the result is empty when neither is assigned.
            if (asset == null) asset = GraphicsSettings.currentRenderPipeline;
            return asset == null ? "" : asset.name;
        }

        /// <summary>Screen.currentResolution 的刷新率比值（调试用，不反向推断 vSync 是否生效）。</summary>
        public static string GetRefreshRateRatio()
        {
            Resolution r = Screen.currentResolution;
            RefreshRate rr = r.refreshRateRatio;
            // A zero denominator gives no usable ratio. Otherwise the fraction is printed
            // unreduced with invariant digits; for example, numerator 60000 and denominator 1001
            // give "60000/1001".
            if (rr.denominator == 0)
                return "unavailable";
            return rr.numerator.ToString(CultureInfo.InvariantCulture) + "/"
                + rr.denominator.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>0 = 关闭 vSync（Application.targetFrameRate 生效）。</summary>
        public static void SetVSyncCount(int count)
        {
            QualitySettings.vSyncCount = count;
        }

        public static void SetMainCameraHdr(bool allowHdr)
        {
            // Camera.main can be null when no camera is tagged as the main camera, and the call is
            // then a no-op.
            Camera cam = Camera.main;
            if (cam != null) cam.allowHDR = allowHdr;
        }

        public static Shader GetMaterialShader(Material mat)
        {
            return mat != null ? mat.shader : null;
        }

        public static string GetMaterialShaderName(Material mat)
        {
            return (mat == null || mat.shader == null) ? null : mat.shader.name;
        }

        public static bool IsShaderSupported(Shader shader)
        {
            return shader != null && shader.isSupported;
        }

        public static Material GetParticleTrailMaterial(Renderer renderer)
        {
            // The as cast yields null for any other renderer type and for a null renderer, so both
            // return null.
            ParticleSystemRenderer psr = renderer as ParticleSystemRenderer;
            return psr != null ? psr.trailMaterial : null;
        }

        public static void EnableMaterialKeyword(Material mat, string keyword)
        {
            if (mat != null && !string.IsNullOrEmpty(keyword)) mat.EnableKeyword(keyword);
        }

        public static void DisableMaterialKeyword(Material mat, string keyword)
        {
            if (mat != null && !string.IsNullOrEmpty(keyword)) mat.DisableKeyword(keyword);
        }

        public static void SetMaterialShader(Material mat, Shader shader)
        {
            if (mat != null) mat.shader = shader;
        }

        public static bool MaterialHasProperty(Material mat, string name)
        {
            return mat != null && mat.HasProperty(name);
        }

        public static Texture GetMaterialTexture(Material mat, string name)
        {
            return mat != null ? mat.GetTexture(name) : null;
        }

        public static void SetMaterialTexture(Material mat, string name, Texture tex)
        {
            if (mat != null) mat.SetTexture(name, tex);
        }

        public static Color GetMaterialColor(Material mat, string name)
        {
            // A null material reads as Color.clear, which cannot be told apart from a property
            // that really holds transparent black.
            return mat != null ? mat.GetColor(name) : Color.clear;
        }

        public static void SetMaterialColor(Material mat, string name, Color color)
        {
            if (mat != null) mat.SetColor(name, color);
        }

        public static void SetMaterialFloat(Material mat, string name, float value)
        {
            if (mat != null) mat.SetFloat(name, value);
        }

        #endregion

        #region 渲染器类型判定（统一从 C# 侧做）

        public static bool IsTrailRenderer(Renderer renderer)
        {
            return renderer is TrailRenderer;
        }

        public static bool IsLineRenderer(Renderer renderer)
        {
            return renderer is LineRenderer;
        }

        public static bool IsParticleSystemRenderer(Renderer renderer)
        {
            return renderer is ParticleSystemRenderer;
        }

        public static bool IsParticleTrailOrLineRenderer(Renderer renderer)
        {
            return renderer is ParticleSystemRenderer
                || renderer is TrailRenderer
                || renderer is LineRenderer;
        }

        public static void SetRendererEnabled(Renderer renderer, bool enabled)
        {
            if (renderer != null) renderer.enabled = enabled;
        }

        public static Material[] GetRendererSharedMaterials(Renderer renderer)
        {
            return renderer != null ? renderer.sharedMaterials : null;
        }

        public static void SetRendererVector(Renderer renderer, string property, Vector4 value)
        {
            if (renderer == null) return;
            // The renderer's current block is read first so that its other per-renderer overrides
            // survive. The single shared block is refilled on every call, which avoids an
            // allocation per call.
            renderer.GetPropertyBlock(sharedPropertyBlock);
            sharedPropertyBlock.SetVector(property, value);
            renderer.SetPropertyBlock(sharedPropertyBlock);
        }

        public static void SetRendererVectors(Renderer[] renderers, string property, Vector4 value)
        {
            if (renderers == null) return;
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null) continue;
                // The block is re-read for each renderer because it still holds the previous
                // renderer's values.
                renderer.GetPropertyBlock(sharedPropertyBlock);
                sharedPropertyBlock.SetVector(property, value);
                renderer.SetPropertyBlock(sharedPropertyBlock);
            }
        }

        /// <summary>同时写入两个属性名。</summary>
        public static void SetRendererVectors(Renderer[] renderers, string propertyA, string propertyB, Vector4 value)
        {
            if (renderers == null) return;
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null) continue;
                renderer.GetPropertyBlock(sharedPropertyBlock);
                // Both names receive the same value in a single block write per renderer.
                sharedPropertyBlock.SetVector(propertyA, value);
                sharedPropertyBlock.SetVector(propertyB, value);
                renderer.SetPropertyBlock(sharedPropertyBlock);
            }
        }

        #endregion

        #region 视锥缓存

        private static readonly Dictionary<string, Shader> shaderCache = new Dictionary<string, Shader>(16);
        private static readonly Plane[] frustumScratch = new Plane[6];
        /// <summary>
        /// A frame number of -1 never equals Time.frameCount, so the first RefreshFrustum call
        /// always computes the planes.
        /// </summary>
        private static int frustumFrame = -1;
        private static int frustumCameraId = int.MinValue;
        private static readonly MaterialPropertyBlock sharedPropertyBlock = new MaterialPropertyBlock();

        /// <summary>
        /// 每帧缓存当前相机的视锥平面。返回 false 表示相机为空。
        /// </summary>
        public static bool RefreshFrustum(Camera camera)
        {
            if (camera == null) return false;
            int frame = Time.frameCount;
            int camId = camera.GetInstanceID();
            // The same frame with the same camera reuses the planes. A different camera in the
            // same frame recomputes them and replaces the previous camera's planes.
            if (frustumFrame == frame && frustumCameraId == camId)
                return true;

            GeometryUtility.CalculateFrustumPlanes(camera, frustumScratch);
            frustumFrame = frame;
            frustumCameraId = camId;
            return true;
        }

        public static bool IsPointInFrustum(Vector3 worldPos, float padding)
        {
            for (int i = 0; i < frustumScratch.Length; i++)
            {
                // Unity's frustum planes face inward, so points inside have positive distances. A
                // positive padding shrinks the accepted volume, and a negative one admits points
                // slightly outside; for example, with padding -2, a point 1 unit outside a side
                // plane (distance -1) still passes.
                if (frustumScratch[i].GetDistanceToPoint(worldPos) < padding)
                    return false;
            }
            return true;
        }

        #endregion

        #region 光源 / TrailRenderer 集中控制

        /// <summary>
        /// Parallel arrays are kept in the order of the component arrays at capture time, and
        /// restore pairs each entry with the component at the same index.
        /// </summary>
        public sealed class LightTrailSnapshot
        {
            public bool[] LightEnabled;
            public float[] TrailTime;
        }

        public static LightTrailSnapshot CaptureLightTrailState(GameObject go)
        {
            // A null object gives a snapshot with null arrays, which restore then skips.
            if (go == null) return new LightTrailSnapshot();
            // Inactive children are included in both capture and restore, so a child whose active
            // state changes between the two calls keeps its index.
            return CaptureLightTrailState(go.GetComponentsInChildren<Light>(true), go.GetComponentsInChildren<TrailRenderer>(true));
        }

        public static LightTrailSnapshot CaptureLightTrailState(Light[] lights, TrailRenderer[] trails)
        {
            LightTrailSnapshot snap = new LightTrailSnapshot();
            int lc = lights != null ? lights.Length : 0;
            int tc = trails != null ? trails.Length : 0;
            snap.LightEnabled = new bool[lc];
            for (int i = 0; i < lc; i++)
                snap.LightEnabled[i] = lights[i] != null && lights[i].enabled;
            snap.TrailTime = new float[tc];
            for (int i = 0; i < tc; i++)
                snap.TrailTime[i] = trails[i] != null ? trails[i].time : 0f;
            return snap;
        }

        public static void RestoreLightTrailState(GameObject go, LightTrailSnapshot snap)
        {
            if (go == null || snap == null) return;
            RestoreLightTrailState(go.GetComponentsInChildren<Light>(true), go.GetComponentsInChildren<TrailRenderer>(true), snap);
        }

        public static void RestoreLightTrailState(Light[] lights, TrailRenderer[] trails, LightTrailSnapshot snap)
        {
            if (snap == null) return;
            if (snap.LightEnabled != null && lights != null)
            {
                // The shorter length wins. If components were added or removed since capture,
                // extra entries on either side are ignored, and later pairings can shift to
                // different components.
                int n = Math.Min(snap.LightEnabled.Length, lights.Length);
                for (int i = 0; i < n; i++)
                    if (lights[i] != null) lights[i].enabled = snap.LightEnabled[i];
            }
            if (snap.TrailTime != null && trails != null)
            {
                int n = Math.Min(snap.TrailTime.Length, trails.Length);
                for (int i = 0; i < n; i++)
                {
                    if (trails[i] == null) continue;
                    trails[i].time = snap.TrailTime[i];
                    // Emitting is derived from the saved time. For example, a trail captured at
                    // 0.5, then turned off by DisableAllTrails and restored, gets back time 0.5
                    // and emits again, while a trail captured at 0 stays off.
                    trails[i].emitting = snap.TrailTime[i] > 0.001f;
                }
            }
        }

        public static void SetAllLightsEnabled(GameObject go, bool enabled)
        {
            if (go == null) return;
            SetAllLightsEnabled(go.GetComponentsInChildren<Light>(true), enabled);
        }

        public static void SetAllLightsEnabled(Light[] lights, bool enabled)
        {
            if (lights == null) return;
            for (int i = 0; i < lights.Length; i++)
                if (lights[i] != null) lights[i].enabled = enabled;
        }

        public static void DisableAllTrails(GameObject go)
        {
            if (go == null) return;
            DisableAllTrails(go.GetComponentsInChildren<TrailRenderer>(true));
        }

        public static void DisableAllTrails(TrailRenderer[] trails)
        {
            if (trails == null) return;
            for (int i = 0; i < trails.Length; i++)
            {
                if (trails[i] == null) continue;
                // Setting time to 0 as well as emitting to false means a snapshot taken afterwards
                // records 0, and restoring that snapshot keeps the trail off.
                trails[i].time = 0f;
                trails[i].emitting = false;
            }
        }

        public static void SetAllTrailsEmitting(GameObject go, bool emitting)
        {
            if (go == null) return;
            TrailRenderer[] trails = go.GetComponentsInChildren<TrailRenderer>(true);
            for (int i = 0; i < trails.Length; i++)
                if (trails[i] != null) trails[i].emitting = emitting;
        }

        public static void ClearAllTrails(GameObject go)
        {
            if (go == null) return;
            TrailRenderer[] trails = go.GetComponentsInChildren<TrailRenderer>(true);
            for (int i = 0; i < trails.Length; i++)
                if (trails[i] != null) trails[i].Clear();
        }

        #endregion
    }
}
