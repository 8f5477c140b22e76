/*
 * A component attached to each pooled GameObject that records its lease state and caches what is
 * needed to put its look back. PoolData.GetObj attaches it through GetOrAdd, clears InPool, bumps
 * Generation and kills its bound tweens and timer. The first access to a Cached* property or a
 * restore method runs EnsureCaches, which scans the children once. It keeps arrays, indexed like
 * the renderers, of scan-time enabled flags, baseline materials, source materials and trail
 * materials. A signature of material instance ids and two generation counters decide whether the
 * material route counts as validated. InvalidateCaches tears all of this down, so the next access
 * rescans.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ETModel
{
    public class PooledGoLease : MonoBehaviour
    {
        /// <summary>
        /// These hold defaults until CaptureOrigIfNeeded copies the transform's local values;
        /// RestoreTransformLocal writes the three back.
        /// </summary>
        public Vector3 OrigLocalScale = Vector3.one;

        public Quaternion OrigLocalRotation = Quaternion.identity;

        public Vector3 OrigLocalPosition = Vector3.zero;

        /// <summary>
        /// PoolData.GetObj increments this on every take-out; nothing here resets it.
        /// </summary>
        public int Generation;

        /// <summary>
        /// PoolData.GetObj clears this, and the idle-unload callback in PoolObjExtend only unloads
        /// while it is true.
        /// </summary>
        public bool InPool;

        /// <summary>保证 Orig* 只在首次捕获时写入。</summary>
        public bool OrigCaptured;

        /// <summary>
        /// KillBoundTweens kills and nulls both this and ExtraTween.
        /// </summary>
        public Tween RecycleTween;

        public Tween ExtraTween;

        /// <summary>
        /// Zero means no timer. KillBoundTweens removes a non-zero id and sets it back to zero.
        /// </summary>
        public long RecycleTimerId;

        /// <summary>
        /// EnsureCaches fills the arrays below. The renderer-related ones share the renderers
        /// index, and origLightEnabled shares the lights index.
        /// </summary>
        private ParticleSystem[] particles;
        private TrailRenderer[] trails;
        private Light[] lights;
        private bool[] origLightEnabled;
        private LineRenderer[] lines;
        private Renderer[] renderers;
        /// <summary>
        /// For each renderer, the baseline material array that RestoreRendererMaterials reapplies.
        /// It starts as the scan-time materials and is replaced by StoreAssignedMaterials or
        /// CaptureRepairedBaselineFromRenderers.
        /// </summary>
        private Material[][] origSharedMaterials;
        /// <summary>
        /// A false slot makes RestoreRendererMaterials skip that renderer.
        /// </summary>
        private bool[] rendererMaterialsCaptured;
        private bool[] origRendererEnabled;
        /// <summary>
        /// Scan-time materials kept in arrays separate from origSharedMaterials, so replacing the
        /// baseline leaves these untouched.
        /// </summary>
        private Material[][] sourceSharedMaterials;
        private Material[] sourceTrailMaterials;
        private Material[] assignedTrailMaterials;
        private bool sourceCaptured;
        /// <summary>
        /// A flat list of material instance ids: for each non-null renderer, its materials in
        /// order, then one slot for its trail material, with 0 standing for null.
        /// </summary>
        private int[] assignedMaterialSignature;
        private bool cachesBuilt;
        private ShaderValidationState shaderState;
        /// <summary>
        /// Bumped on every material change. IsMaterialWarmValidated holds only while this equals
        /// materialValidatedGeneration.
        /// </summary>
        private int materialMutationGeneration;
        /// <summary>
        /// StopAndClearVfx sets this and PlayVfx clears it, so PlayVfx skips its own Clear right
        /// after a stop.
        /// </summary>
        private bool vfxParticlesCleared;
        /// <summary>
        /// InvalidateCaches and DisposeOwnedRuntimeMaterials reset this to Unknown; StopAndClearVfx
        /// and PlayVfx reset only the two LowSpecRemote states.
        /// </summary>
        public VfxGpuBudgetState GpuBudgetState;
        private GameObject[] lowSpecDecorTargets;
        private bool[] lowSpecDecorOrigActive;
        /// <summary>
        /// For each decor target, the smallest LOD byte at which ApplyLowSpecDecor hides it.
        /// </summary>
        private byte[] lowSpecDecorMinLod;
        private bool lowSpecDecorBuilt;
        /// <summary>
        /// The last LOD applied; ApplyLowSpecDecor returns early when asked for the same one again.
        /// </summary>
        private SkillVfxLowSpecDecor.Lod lowSpecDecorAppliedLod;
        /// <summary>
        /// Inside this class, only InvalidateCaches touches this, clearing it.
        /// </summary>
        public bool ForceNearDecor;

        public bool CachesBuilt { get { return cachesBuilt; } }

        public ShaderValidationState ShaderState { get { return shaderState; } set { shaderState = value; } }

        /// <summary>材质路线已验证，且材质生成号仍等于验证时的生成号。</summary>
        public bool IsMaterialWarmValidated { get { return shaderState == ShaderValidationState.Validated && materialValidatedGeneration == materialMutationGeneration && assignedMaterialSignature != null && cachesBuilt; } }

        /// <summary>与 RestoreRendererMaterials 共用同一份缓存。</summary>
        public Renderer[] CachedRenderers
        {
            get
            {
                // Because the cache is built on first read, the first property access pays for all
                // the child scans.
                EnsureCaches();
                return renderers;
            }
        }

        /// <summary>与 CachedRenderers 共用 EnsureCaches，避免重复 GetComponentsInChildren。</summary>
        public ParticleSystem[] CachedParticles
        {
            get
            {
                EnsureCaches();
                return particles;
            }
        }

        public TrailRenderer[] CachedTrails
        {
            get
            {
                EnsureCaches();
                return trails;
            }
        }

        public Light[] CachedLights
        {
            get
            {
                EnsureCaches();
                return lights;
            }
        }

        public LineRenderer[] CachedLines
        {
            get
            {
                EnsureCaches();
                return lines;
            }
        }

        public void MarkMaterialDirty()
        {
            // Moves the counter away from the validated value, which turns IsMaterialWarmValidated
            // false.
            materialMutationGeneration++;
        }

        public void MarkMaterialValidated()
        {
            // The validation applies to the current mutation number only. It does not build the
            // signature, so IsMaterialWarmValidated also needs a Capture call beforehand.
            materialValidatedGeneration = materialMutationGeneration;
            shaderState = ShaderValidationState.Validated;
        }

        public void KillBoundTweens()
        {
            // The cast to object checks for a plain null reference before asking DOTween whether
            // the tween is still active; Kill(false) stops the tween without completing it.
            if ((object)RecycleTween != null && RecycleTween.IsActive())
                RecycleTween.Kill(false);

            RecycleTween = null;
            if ((object)ExtraTween != null && ExtraTween.IsActive())
                ExtraTween.Kill(false);

            ExtraTween = null;
            // The timer is removed only when an id is set and TimerComponent exists, but the id is
            // zeroed either way.
            if (RecycleTimerId != 0L && TimerComponent.Instance != null)
                TimerComponent.Instance.RemoveTimer(RecycleTimerId);
            RecycleTimerId = 0L;
        }

        public void CaptureOrigIfNeeded()
        {
            // The first capture wins, so later calls keep the first values even if the transform
            // has changed since.
            if (OrigCaptured)
                return;

            Transform transform = this.transform;
            OrigLocalScale = transform.localScale;
            OrigLocalRotation = transform.localRotation;
            OrigLocalPosition = transform.localPosition;
            OrigCaptured = true;
        }

        public void RestoreTransformLocal()
        {
            Transform transform = this.transform;
            // Writes back whatever the Orig* fields hold; before CaptureOrigIfNeeded, that is unit
            // scale, identity rotation and the origin.
            transform.localScale = OrigLocalScale;
            transform.localRotation = OrigLocalRotation;
            transform.localPosition = OrigLocalPosition;
        }

        /// <summary>
        /// Hidden decor is shown again and owned materials are destroyed before the references are
        /// dropped. The next access rescans the children. Orig* transform values and OrigCaptured are kept.
        /// </summary>
        public void InvalidateCaches()
        {
            // Applying Off restores the decor to its recorded activity before the target list is
            // dropped. The decor cache is already built, so this does not trigger a rescan.
            if (lowSpecDecorBuilt)
                ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod.Off);
            DisposeOwnedRuntimeMaterials();
            cachesBuilt = false;
            sourceCaptured = false;
            shaderState = ShaderValidationState.Unknown;
            // The increment, together with the -1 below, keeps IsMaterialWarmValidated false until
            // a new validation.
            materialMutationGeneration++;
            materialValidatedGeneration = -1;
            vfxParticlesCleared = false;
            GpuBudgetState = VfxGpuBudgetState.Unknown;
            particles = null;
            trails = null;
            lights = null;
            origLightEnabled = null;
            lines = null;
            renderers = null;
            origSharedMaterials = null;
            sourceSharedMaterials = null;
            sourceTrailMaterials = null;
            assignedTrailMaterials = null;
            rendererMaterialsCaptured = null;
            origRendererEnabled = null;
            assignedMaterialSignature = null;
            lowSpecDecorTargets = null;
            lowSpecDecorOrigActive = null;
            lowSpecDecorMinLod = null;
            lowSpecDecorBuilt = false;
            lowSpecDecorAppliedLod = SkillVfxLowSpecDecor.Lod.Off;
            ForceNearDecor = false;
        }

        public void RefreshSharedMaterialBaseline()
        {
            // CaptureRepairedBaselineFromRenderers also marks dirty at its end, so afterwards the
            // new baseline is in place but unvalidated. If the cache is not built, only this dirty
            // mark remains.
            MarkMaterialDirty();
            CaptureRepairedBaselineFromRenderers();
        }

        /// <summary>只驱逐材质验证结论，保留缓存与运行时材质。</summary>
        public void InvalidateShaderState()
        {
            // Caches and owned materials stay; only the signature and the validation verdict are
            // dropped.
            shaderState = ShaderValidationState.Unknown;
            assignedMaterialSignature = null;
            MarkMaterialDirty();
        }

        public void EnsureCaches()
        {
            // Runs once per cache lifetime; InvalidateCaches clears the flag so the next call
            // rescans.
            if (cachesBuilt)
                return;

            // Passing true includes inactive children, so objects hidden at scan time are cached
            // too.
            particles = this.GetComponentsInChildren<ParticleSystem>(true);
            trails = this.GetComponentsInChildren<TrailRenderer>(true);
            lights = this.GetComponentsInChildren<Light>(true);
            lines = this.GetComponentsInChildren<LineRenderer>(true);
            origLightEnabled = new bool[lights.Length];
            for (int i = 0; i < lights.Length; i++)
                origLightEnabled[i] = lights[i] != null && lights[i].enabled;
            // Renderer also matches ParticleSystemRenderer, TrailRenderer and LineRenderer, so
            // those components appear here too.
            renderers = this.GetComponentsInChildren<Renderer>(true);
            origSharedMaterials = new Material[renderers.Length][];
            sourceSharedMaterials = new Material[renderers.Length][];
            sourceTrailMaterials = new Material[renderers.Length];
            assignedTrailMaterials = new Material[renderers.Length];
            rendererMaterialsCaptured = new bool[renderers.Length];
            origRendererEnabled = new bool[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null)
                    continue;
                origRendererEnabled[i] = renderer.enabled;
                // The materials are copied element by element into two separate arrays, so later
                // writes to the baseline do not change the source snapshot.
                Material[] sourceMats = renderer.sharedMaterials;
                origSharedMaterials[i] = new Material[sourceMats.Length];
                sourceSharedMaterials[i] = new Material[sourceMats.Length];
                for (int m = 0; m < sourceMats.Length; m++)
                {
                    origSharedMaterials[i][m] = sourceMats[m];
                    sourceSharedMaterials[i][m] = sourceMats[m];
                }
                // Null renderers keep a false flag and null arrays, and later loops skip them.
                rendererMaterialsCaptured[i] = true;
                ParticleSystemRenderer psRenderer = renderer as ParticleSystemRenderer;
                if (psRenderer != null)
                {
                    sourceTrailMaterials[i] = psRenderer.trailMaterial;
                    assignedTrailMaterials[i] = psRenderer.trailMaterial;
                }
            }
            sourceCaptured = true;
            cachesBuilt = true;
            // Any earlier validation no longer applies to the freshly scanned arrays.
            MarkMaterialDirty();
            // The decor targets came from the previous scan, so they are discarded and resolved
            // again on the next EnsureLowSpecDecorCache.
            lowSpecDecorBuilt = false;
            lowSpecDecorTargets = null;
            lowSpecDecorOrigActive = null;
            lowSpecDecorMinLod = null;
            lowSpecDecorAppliedLod = SkillVfxLowSpecDecor.Lod.Off;
        }

        public void EnsureLowSpecDecorCache()
        {
            if (lowSpecDecorBuilt)
                return;
            EnsureCaches();
            // The flag is set before resolving, so an object with no decor targets is not resolved
            // again until the cache is rebuilt.
            lowSpecDecorBuilt = true;
            GameObject[] decorTargets;
            byte[] minLod;
            SkillVfxLowSpecDecor.ResolveTargets(
                this.gameObject != null ? this.gameObject.name : null,
                renderers, particles, trails,
                out decorTargets, out minLod);
            lowSpecDecorTargets = decorTargets;
            lowSpecDecorMinLod = minLod;
            // With no targets, the arrays stay null and ApplyLowSpecDecor returns at its null
            // check.
            if (lowSpecDecorTargets == null || lowSpecDecorTargets.Length == 0)
            {
                lowSpecDecorOrigActive = null;
                lowSpecDecorMinLod = null;
                return;
            }
            lowSpecDecorOrigActive = new bool[lowSpecDecorTargets.Length];
            for (int i = 0; i < lowSpecDecorTargets.Length; i++)
            {
                GameObject go = lowSpecDecorTargets[i];
                // Records each target's own activeSelf at this moment; applying Off later restores
                // exactly this.
                lowSpecDecorOrigActive[i] = go != null && go.activeSelf;
            }
        }

        /// <summary>按 LOD 等级批量隐藏已登记的装饰子节点；与上次应用的 LOD 相同时直接跳过。</summary>
        public void ApplyLowSpecDecor(SkillVfxLowSpecDecor.Lod lod)
        {
            EnsureLowSpecDecorCache();
            if (lowSpecDecorTargets == null || lowSpecDecorOrigActive == null || lowSpecDecorMinLod == null)
                return;
            // The applied level starts as Off, so a first call with Off changes nothing.
            if (lowSpecDecorAppliedLod == lod)
                return;
            for (int i = 0; i < lowSpecDecorTargets.Length; i++)
            {
                GameObject go = lowSpecDecorTargets[i];
                if (go == null)
                    continue;
                bool want = lowSpecDecorOrigActive[i];
                // Example: a target with minimum 2 keeps its recorded activity at a level whose
                // byte value is 1 and is hidden at 2 or higher. Off always restores the recorded
                // activity.
                if (lod != SkillVfxLowSpecDecor.Lod.Off && lowSpecDecorMinLod[i] <= (byte)lod)
                    want = false;
                if (go.activeSelf != want)
                    go.SetActive(want);
            }
            lowSpecDecorAppliedLod = lod;
        }

        /// <summary>true → Near，false → Off。</summary>
        public void ApplyLowSpecDecor(bool enableSimplification)
        {
            ApplyLowSpecDecor(enableSimplification
                ? SkillVfxLowSpecDecor.Lod.Near
                : SkillVfxLowSpecDecor.Lod.Off);
        }

        public void EnsureSourceMaterialSnapshot()
        {
            EnsureCaches();
            if (sourceCaptured)
                return;
            if (renderers == null)
                return;

            sourceSharedMaterials = new Material[renderers.Length][];
            sourceTrailMaterials = new Material[renderers.Length];
            if (assignedTrailMaterials == null || assignedTrailMaterials.Length != renderers.Length)
                assignedTrailMaterials = new Material[renderers.Length];

            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null)
                    continue;

                Material[] mats = renderer.sharedMaterials;
                sourceSharedMaterials[i] = new Material[mats.Length];
                for (int m = 0; m < mats.Length; m++)
                    sourceSharedMaterials[i][m] = mats[m];

                ParticleSystemRenderer psRenderer = renderer as ParticleSystemRenderer;
                if (psRenderer != null)
                {
                    sourceTrailMaterials[i] = psRenderer.trailMaterial;
                    if (assignedTrailMaterials[i] == null)
                        assignedTrailMaterials[i] = psRenderer.trailMaterial;
                }
            }
            sourceCaptured = true;
        }

        public Material[] GetSourceSharedMaterials(int rendererIndex)
        {
            EnsureSourceMaterialSnapshot();
            // Returns null for an index outside the renderers range or when there is no snapshot.
            if (sourceSharedMaterials == null || rendererIndex < 0 || rendererIndex >= sourceSharedMaterials.Length)
                return null;
            // Returns the stored array itself, so a caller that writes into it changes the
            // snapshot.
            return sourceSharedMaterials[rendererIndex];
        }

        public Material GetSourceTrailMaterial(int rendererIndex)
        {
            EnsureSourceMaterialSnapshot();
            if (sourceTrailMaterials == null || rendererIndex < 0 || rendererIndex >= sourceTrailMaterials.Length)
                return null;
            return sourceTrailMaterials[rendererIndex];
        }

        public void SetSourceTrailMaterial(int rendererIndex, Material mat)
        {
            EnsureSourceMaterialSnapshot();
            if (sourceTrailMaterials == null || rendererIndex < 0 || rendererIndex >= sourceTrailMaterials.Length)
                return;
            // Materials this component created at runtime are never recorded as source materials.
            if (mat != null && IsOwnedMaterial(mat))
                return;
            // Only an empty slot is filled, so the first non-owned material set for a renderer is
            // the one kept.
            if (sourceTrailMaterials[rendererIndex] == null)
                sourceTrailMaterials[rendererIndex] = mat;
        }

        public void StoreAssignedMaterials(int rendererIndex, Material[] assigned)
        {
            EnsureCaches();
            if (origSharedMaterials == null || rendererIndex < 0 || rendererIndex >= origSharedMaterials.Length)
            {
                return;
            }
            // Null clears this renderer's baseline and marks it uncaptured, so
            // RestoreRendererMaterials leaves that renderer alone.
            if (assigned == null)
            {
                origSharedMaterials[rendererIndex] = null;
                rendererMaterialsCaptured[rendererIndex] = false;
                return;
            }
            // The array is copied, so later changes to the caller's array don't reach the
            // baseline; the signature is not rebuilt here.
            Material[] copy = new Material[assigned.Length];
            for (int m = 0; m < assigned.Length; m++)
                copy[m] = assigned[m];
            origSharedMaterials[rendererIndex] = copy;
            rendererMaterialsCaptured[rendererIndex] = true;
        }

        public void StoreAssignedTrailMaterial(int rendererIndex, Material trail)
        {
            EnsureCaches();
            if (assignedTrailMaterials == null || rendererIndex < 0 || rendererIndex >= assignedTrailMaterials.Length)
            {
                return;
            }
            // Null is accepted, and RestoreRendererMaterials then leaves that renderer's trail
            // material as it is.
            assignedTrailMaterials[rendererIndex] = trail;
        }

        public void RegisterOwnedMaterial(Material mat)
        {
            if (mat == null)
                return;
            // Duplicates are ignored, so DisposeOwnedRuntimeMaterials destroys each material once.
            if (ownedRuntimeMaterials.Contains(mat))
                return;
            ownedRuntimeMaterials.Add(mat);
        }

        public bool IsOwnedMaterial(Material mat)
        {
            return mat != null && ownedRuntimeMaterials.Contains(mat);
        }

        /// <summary>以缓存的已分配材质生成材质签名。</summary>
        public void CaptureRepairedBaselineFromCachedAssigned()
        {
            // Works only from the stored arrays; it does not read the renderers or mark materials
            // dirty.
            if (!cachesBuilt || renderers == null || origSharedMaterials == null)
                return;
            if (assignedTrailMaterials == null || assignedTrailMaterials.Length != renderers.Length)
                assignedTrailMaterials = new Material[renderers.Length];
            int count = 0;
            for (int i = 0; i < renderers.Length; i++)
                if (renderers[i] != null && origSharedMaterials[i] != null)
                    count += origSharedMaterials[i].Length + 1;
            assignedMaterialSignature = new int[count];
            int index = 0;
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null || origSharedMaterials[i] == null)
                    continue;
                for (int m = 0; m < origSharedMaterials[i].Length; m++)
                {
                    Material mat = origSharedMaterials[i][m];
                    assignedMaterialSignature[index++] = mat != null ? mat.GetInstanceID() : 0;
                }
                Material trail = assignedTrailMaterials[i];
                assignedMaterialSignature[index++] = trail != null ? trail.GetInstanceID() : 0;
            }
        }

        public void CaptureRepairedBaselineFromRenderers()
        {
            if (!cachesBuilt || renderers == null)
                return;
            // Each array is recreated when it is missing or sized for a different renderer count.
            if (origSharedMaterials == null || origSharedMaterials.Length != renderers.Length)
                origSharedMaterials = new Material[renderers.Length][];
            if (rendererMaterialsCaptured == null || rendererMaterialsCaptured.Length != renderers.Length)
                rendererMaterialsCaptured = new bool[renderers.Length];
            if (assignedTrailMaterials == null || assignedTrailMaterials.Length != renderers.Length)
                assignedTrailMaterials = new Material[renderers.Length];
            int count = 0;
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null)
                {
                    rendererMaterialsCaptured[i] = false;
                    continue;
                }
                // The baseline becomes whatever the renderer shows right now, including materials
                // set at runtime.
                Material[] materials = renderer.sharedMaterials;
                origSharedMaterials[i] = new Material[materials.Length];
                for (int m = 0; m < materials.Length; m++)
                    origSharedMaterials[i][m] = materials[m];
                rendererMaterialsCaptured[i] = true;
                ParticleSystemRenderer particle = renderer as ParticleSystemRenderer;
                // Non-particle renderers get a null trail, which the signature records as 0.
                assignedTrailMaterials[i] = particle != null ? particle.trailMaterial : null;
                count += materials.Length + 1;
            }

            assignedMaterialSignature = new int[count];
            int index = 0;
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null || origSharedMaterials[i] == null)
                    continue;
                for (int m = 0; m < origSharedMaterials[i].Length; m++)
                {
                    Material mat = origSharedMaterials[i][m];
                    assignedMaterialSignature[index++] = mat != null ? mat.GetInstanceID() : 0;
                }
                Material trail = assignedTrailMaterials[i];
                assignedMaterialSignature[index++] = trail != null ? trail.GetInstanceID() : 0;
            }
            // The new baseline stays unvalidated until MarkMaterialValidated is called.
            MarkMaterialDirty();
        }

        public bool AreAssignedMaterialsIntact()
        {
            // Compares the stored baseline and trail arrays, not the live renderers, against the
            // signature that was built from them.
            if (assignedMaterialSignature == null || renderers == null || origSharedMaterials == null)
                return false;
            if (assignedTrailMaterials == null || assignedTrailMaterials.Length != renderers.Length)
                return false;
            int index = 0;
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null)
                    continue;
                Material[] materials = origSharedMaterials[i];
                // A live renderer whose baseline was cleared by StoreAssignedMaterials(null) fails
                // the check.
                if (materials == null)
                    return false;
                for (int m = 0; m < materials.Length; m++)
                {
                    if (index >= assignedMaterialSignature.Length)
                        return false;
                    Material mat = materials[m];
                    int id = mat != null ? mat.GetInstanceID() : 0;
                    if (id != assignedMaterialSignature[index++])
                        return false;
                    // A null baseline material fails the check even when the signature also
                    // recorded 0 for it.
                    if (mat == null)
                        return false;
                }
                if (index >= assignedMaterialSignature.Length)
                    return false;
                Material trail = assignedTrailMaterials[i];
                int trailId = trail != null ? trail.GetInstanceID() : 0;
                if (trailId != assignedMaterialSignature[index++])
                    return false;
            }
            return true;
        }

        public void DisposeOwnedRuntimeMaterials()
        {
            // Unity's Object.Destroy takes effect at the end of the current frame, not
            // immediately.
            for (int i = 0; i < ownedRuntimeMaterials.Count; i++)
            {
                Material mat = ownedRuntimeMaterials[i];
                if (mat != null)
                    UnityEngine.Object.Destroy(mat);
            }
            ownedRuntimeMaterials.Clear();
            // The signature may refer to destroyed materials, so it is reset along with the
            // validation verdict.
            assignedMaterialSignature = null;
            shaderState = ShaderValidationState.Unknown;
            materialMutationGeneration++;
            materialValidatedGeneration = -1;
            GpuBudgetState = VfxGpuBudgetState.Unknown;
        }

        private void OnDestroy()
        {
            // Runtime-created materials are destroyed together with this component.
            DisposeOwnedRuntimeMaterials();
        }

        public void RestoreRendererMaterials()
        {
            if (!cachesBuilt || renderers == null)
                return;
            // This skip relies on there having been no MarkMaterialDirty call since
            // MarkMaterialValidated.
            if (IsMaterialWarmValidated)
                return; // 材质已验证且未再变更时无需重绑。

            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null || !rendererMaterialsCaptured[i])
                    continue;
                Material[] original = origSharedMaterials[i];
                if (original == null)
                    continue;
                bool hasAny = false;
                for (int m = 0; m < original.Length; m++)
                {
                    if (original[m] != null)
                    {
                        hasAny = true;
                        break;
                    }
                }
                // A baseline made only of null materials is not applied, and the renderer keeps
                // what it has.
                if (!hasAny)
                    continue;
                renderer.sharedMaterials = original;
                // Each reassignment invalidates validation, so this method leaves
                // IsMaterialWarmValidated false whenever it changed a renderer.
                MarkMaterialDirty();

                if (assignedTrailMaterials != null && i < assignedTrailMaterials.Length)
                {
                    ParticleSystemRenderer particleRenderer = renderer as ParticleSystemRenderer;
                    // Only a non-null stored trail material is written back.
                    if (particleRenderer != null && assignedTrailMaterials[i] != null)
                        particleRenderer.trailMaterial = assignedTrailMaterials[i];
                }
            }
        }

        public void RestoreRendererEnabled()
        {
            if (!cachesBuilt || renderers == null || origRendererEnabled == null)
                return;
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer renderer = renderers[i];
                if (renderer == null)
                    continue;
                // Returns each renderer to the enabled flag it had at scan time.
                if (renderer.enabled != origRendererEnabled[i])
                    renderer.enabled = origRendererEnabled[i];
            }
        }

        public void RestoreVisualState()
        {
            // Restores materials first, then enabled flags, then resets particles, trails, lines
            // and lights.
            RestoreRendererMaterials();
            RestoreRendererEnabled();
            StopAndClearVfx();
        }

        public void StopAndClearVfx()
        {
            EnsureCaches();
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    ParticleSystem ps = particles[i];
                    if (ps == null)
                        continue;
                    // Stops each system together with its children and removes live particles at
                    // once.
                    ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                }
            }
            if (trails != null)
            {
                for (int i = 0; i < trails.Length; i++)
                {
                    if (trails[i] != null)
                        trails[i].Clear();
                }
            }
            if (lines != null)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    LineRenderer line = lines[i];
                    if (line == null)
                        continue;
                    // Line points are moved to zero, but positionCount is kept.
                    int n = line.positionCount;
                    for (int p = 0; p < n; p++)
                        line.SetPosition(p, Vector3.zero);
                }
            }
            if (lights != null)
            {
                for (int i = 0; i < lights.Length; i++)
                {
                    if (lights[i] == null)
                        continue;
                    // Lights go back to their scan-time enabled flags.
                    bool orig = origLightEnabled[i];
                    if (lights[i].enabled != orig)
                        lights[i].enabled = orig;
                }
            }
            vfxParticlesCleared = true;
            // Clearing the effect drops a LowSpecRemote or LowSpecRemoteHot budget state back to
            // Unknown.
            if (GpuBudgetState == VfxGpuBudgetState.LowSpecRemote
                || GpuBudgetState == VfxGpuBudgetState.LowSpecRemoteHot)
                GpuBudgetState = VfxGpuBudgetState.Unknown;
        }

        /// <summary>重新播放粒子：未经 StopAndClearVfx 清理时先 Clear 再 Play；
        /// Light 恢复到缓存的原始启用状态。</summary>
        public void PlayVfx()
        {
            EnsureCaches();
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    ParticleSystem ps = particles[i];
                    if (ps == null)
                        continue;
                    // Right after StopAndClearVfx the particles are already empty, so only Play
                    // runs.
                    if (!vfxParticlesCleared)
                        ps.Clear(true);
                    ps.Play(true);
                }
            }
            // A later PlayVfx with no StopAndClearVfx in between clears the particles first.
            vfxParticlesCleared = false;
            if (lights != null)
            {
                for (int i = 0; i < lights.Length; i++)
                {
                    if (lights[i] == null)
                        continue;
                    bool orig = origLightEnabled[i];
                    if (lights[i].enabled != orig)
                        lights[i].enabled = orig;
                }
                // This reset sits inside the lights block, so it runs only when the lights array
                // is non-null.
                if (GpuBudgetState == VfxGpuBudgetState.LowSpecRemote
                    || GpuBudgetState == VfxGpuBudgetState.LowSpecRemoteHot)
                    GpuBudgetState = VfxGpuBudgetState.Unknown;
            }
        }

        public static PooledGoLease GetOrAdd(GameObject go)
        {
            // Null input gives null; otherwise the method returns the existing component or adds
            // exactly one.
            if (go == null)
                return null;
            PooledGoLease lease = go.GetComponent<PooledGoLease>();
            if (lease == null)
                lease = go.AddComponent<PooledGoLease>();
            return lease;
        }

        /// <summary>
        /// -1 never equals the mutation count, which starts at 0 and only increases.
        /// </summary>
        private int materialValidatedGeneration = -1;
        /// <summary>
        /// Materials created at runtime for this object; DisposeOwnedRuntimeMaterials destroys them
        /// on invalidation or when the component is destroyed.
        /// </summary>
        private readonly List<Material> ownedRuntimeMaterials = new List<Material>(8);
    }
}
