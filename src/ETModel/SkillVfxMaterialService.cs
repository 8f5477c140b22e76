/*
 * Repairs the materials on a pooled effect object's renderers so they draw with the Universal
 * Render Pipeline particle shaders. EnsureMaterialState walks the lease's cached renderers and
 * resolves each material slot and particle trail through ResolveSlotMaterial. It writes changed
 * arrays back, records the results on the lease, and then either marks the lease validated or sets
 * NeedsRepair. AreStructurallyValid answers from that lease state without repairing anything.
 * ResolveSlotMaterial keeps a lease-owned ready material, clones a renderable one, or clones a
 * broken one and retargets it to a URP particle shader, inferring the blend mode from the old
 * shader name or blend factors. Shader lookups are cached in static fields shared by all calls.
 */
using System;
using UnityEngine;

namespace ETModel
{
    public static class SkillVfxMaterialService
    {
        /// <summary>
        /// Shader names looked up with Shader.Find; the unlit one is the default target for both
        /// repairs and fallbacks.
        /// </summary>
        private const string UrpParticlesUnlit = "Universal Render Pipeline/Particles/Unlit";
        private const string UrpParticlesSimpleLit = "Universal Render Pipeline/Particles/Simple Lit";
        /// <summary>
        /// IsErrorOrMissingShaderName also matches any name that merely contains
        /// InternalErrorShader.
        /// </summary>
        private const string HiddenErrorShader = "Hidden/InternalErrorShader";

        /// <summary>
        /// Values written to and read from the _Blend property; InferBlendMode accepts any _Blend
        /// from 0 to 3, so these four cover that range.
        /// </summary>
        private const float BlendAlpha = 0;
        private const float BlendPremultiply = 1;
        private const float BlendAdditive = 2;
        private const float BlendMultiply = 3;

        /// <summary>
        /// Static cache filled by EnsureShaders and shared by every call in the process.
        /// </summary>
        private static Shader particlesUnlit;
        private static Shader particlesSimpleLit;
        /// <summary>
        /// Becomes true only once the unlit shader has been found, so EnsureShaders keeps retrying
        /// Shader.Find until that lookup succeeds.
        /// </summary>
        private static bool shadersResolved;
        /// <summary>
        /// Returns false for a null object or null lease and true at once when the lease is already
        /// warm-validated. Otherwise it refreshes the lease caches and returns whether the assigned
        /// materials are intact. It never calls the repair path in this class; only
        /// EnsureMaterialState sets the validated flag.
        /// </summary>
        public static bool AreStructurallyValid(GameObject effect)
        {
            if (effect == null)
            {
                return false;
            }

            PooledGoLease lease = PooledGoLease.GetOrAdd(effect);
            if (lease == null)
            {
                return false;
            }

            if (lease.IsMaterialWarmValidated)
            {
                return true;
            }

            lease.EnsureCaches();
            return lease.AreAssignedMaterialsIntact();
        }
        /// <summary>
        /// Brings every material slot and particle trail on the effect to a drawable state. A
        /// warm-validated lease returns after refreshing its caches, so the full pass runs only
        /// until validation succeeds. The pass ends either in MarkMaterialValidated or, when any
        /// slot or trail is null or not structurally ready, with ShaderState set to NeedsRepair.
        /// </summary>
        public static void EnsureMaterialState(GameObject effect)
        {
            if (effect == null)
            {
                return;
            }

            PooledGoLease lease = PooledGoLease.GetOrAdd(effect);
            lease.EnsureCaches();

            if (lease.IsMaterialWarmValidated)
            {
                return;
            }

            // The dirty mark is set before any work; each path below ends in MarkMaterialValidated
            // or NeedsRepair.
            lease.MarkMaterialDirty();
            // Shaders are resolved before slots, so ResolveSlotMaterial and CreateFallbackMaterial
            // can use the cache; the source snapshot is taken before any slot is read, because
            // each slot is resolved against GetSourceSharedMaterials.
            EnsureShaders();
            lease.EnsureSourceMaterialSnapshot();
            Renderer[] renderers = lease.CachedRenderers;
            // With no cached renderers there is nothing to repair, so the baseline is captured and
            // the lease counts as validated.
            if (renderers == null)
            {
                lease.CaptureRepairedBaselineFromCachedAssigned();
                lease.MarkMaterialValidated();
                return;
            }

            bool allReady = true;
            for (int ri = 0; ri < renderers.Length; ri++)
            {
                Renderer r = renderers[ri];
                if (r == null)
                {
                    continue;
                }

                Material[] slotSourceMaterialArray = lease.GetSourceSharedMaterials(ri);
                Material[] current = r.sharedMaterials;
                // Slot count prefers the source snapshot's length over the current array's. For
                // example, a source of 2 and a current of 3 gives 2 slots, so the third current
                // material is dropped if any slot changes and the array is rewritten.
                int slotCount = slotSourceMaterialArray != null
                    ? slotSourceMaterialArray.Length
                    : (current != null ? current.Length : 0);
                if (slotCount <= 0)
                {
                    continue;
                }

                // A fresh array is built for each renderer; a missing source or current entry is
                // passed on as null, and ResolveSlotMaterial then supplies a fallback.
                Material[] assigned = new Material[slotCount];
                bool changed = false;
                for (int si = 0; si < slotCount; si++)
                {
                    Material source = slotSourceMaterialArray != null && si < slotSourceMaterialArray.Length
                        ? slotSourceMaterialArray[si]
                        : null;
                    Material currentSlot = current != null && si < current.Length ? current[si] : null;
                    Material next = ResolveSlotMaterial(lease, source, currentSlot);
                    assigned[si] = next;
                    // A null result (no fallback shader found) or an unsupported or error-shader
                    // material clears allReady, but the loop carries on so every renderer still
                    // gets its best material.
                    if (next == null)
                    {
                        allReady = false;
                    }
                    else if (!IsStructurallyReady(next))
                    {
                        allReady = false;
                    }
                    if (next != currentSlot)
                    {
                        changed = true;
                    }
                }

                // The renderer is written only when at least one slot reference changed; the lease
                // record is stored in either case.
                if (changed)
                {
                    r.sharedMaterials = assigned;
                }

                lease.StoreAssignedMaterials(ri, assigned);

                // Trails are handled only for particle renderers, and only when trails are enabled
                // or a trail material exists on either side, so a renderer without trails does not
                // get a fallback trail material created for it.
                ParticleSystemRenderer psr = r as ParticleSystemRenderer;
                if (psr != null)
                {
                    Material sourceTrail = lease.GetSourceTrailMaterial(ri);
                    Material currentTrail = psr.trailMaterial;
                    ParticleSystem ps = r.GetComponent<ParticleSystem>();
                    if ((ps != null && ps.trails.enabled) || sourceTrail != null || currentTrail != null)
                    {
                        Material nextTrail = ResolveSlotMaterial(lease, sourceTrail, currentTrail);
                        if (nextTrail != currentTrail)
                        {
                            psr.trailMaterial = nextTrail;
                        }

                        if (nextTrail != null && !IsStructurallyReady(nextTrail))
                        {
                            allReady = false;
                        }

                        // The recorded source trail keeps the original when one is known;
                        // otherwise the resolved trail becomes the source for later passes.
                        lease.SetSourceTrailMaterial(ri, sourceTrail != null ? sourceTrail : nextTrail);
                        lease.StoreAssignedTrailMaterial(ri, nextTrail);
                    }
                }
            }

            // The repaired baseline is captured whether or not every slot is ready.
            lease.CaptureRepairedBaselineFromCachedAssigned();

            if (allReady)
            {
                lease.MarkMaterialValidated();
            }
            else
            {
                // MarkMaterialValidated is not called, so the lease stays as MarkMaterialDirty
                // left it, with NeedsRepair recording that some slot or trail is null or not
                // ready.
                lease.ShaderState = ShaderValidationState.NeedsRepair;
            }
        }

        /// <summary>
        /// Picks the material for one slot from the pre-repair source and the currently assigned
        /// material. It reuses an assigned material that the lease owns and that is ready; it
        /// creates an alpha-blended fallback when both are null; it clones a source that already
        /// renders; or it clones a broken source and retargets it to a URP particle shader. Every
        /// material it creates is registered as owned by the lease, which is what lets the first
        /// check reuse it on later passes. It returns null only when CreateFallbackMaterial cannot
        /// find its shader.
        /// </summary>
        private static Material ResolveSlotMaterial(PooledGoLease lease, Material source, Material assigned)
        {
            if (assigned != null && lease.IsOwnedMaterial(assigned) && IsStructurallyReady(assigned))
            {
                return assigned;
            }

            // The source is preferred over the assigned material, so an assigned clone that is
            // unowned or not ready is rebuilt from the original.
            Material eff = source != null ? source : assigned;
            if (eff == null)
            {
                Material empty = CreateFallbackMaterial(BlendAlpha);
                if (empty != null)
                {
                    lease.RegisterOwnedMaterial(empty);
                }
                return empty;
            }

            // Renderable here means the shader exists, is supported and is not the error shader;
            // the old name is kept for blend inference and for choosing the replacement shader.
            string oldName = eff.shader != null ? eff.shader.name : null;
            bool alreadyRenderable = eff.shader != null
                                     && eff.shader.isSupported
                                     && !IsErrorOrMissingShaderName(oldName);

            if (alreadyRenderable)
            {
                if (assigned != null && lease.IsOwnedMaterial(assigned) && IsStructurallyReady(assigned))
                {
                    return assigned;
                }

                // If cloning throws, the shared source itself is returned unowned, so the next
                // pass tries to clone it again.
                Material clone = CloneOrNull(eff);
                if (clone == null)
                {
                    return eff;
                }

                ApplyMainTexBaseMapAliasIfIncomplete(clone, eff);

                lease.RegisterOwnedMaterial(clone);
                return clone;
            }

            // Broken shader: the clone is retargeted rather than the shared source; if cloning
            // fails, a fresh fallback with the inferred blend mode takes its place.
            Material urpClone = CloneOrNull(eff);
            if (urpClone == null)
            {
                Material fallback = CreateFallbackMaterial(InferBlendMode(eff, oldName));
                if (fallback != null)
                {
                    lease.RegisterOwnedMaterial(fallback);
                }
                return fallback;
            }

            lease.RegisterOwnedMaterial(urpClone);

            float blend = InferBlendMode(eff, oldName);
            ApplyUrpRepairToClone(urpClone, eff, oldName, blend);

            return urpClone;
        }

        /// <summary>
        /// Null or empty names count as missing, so a material with no shader name is treated as
        /// not renderable.
        /// </summary>
        private static bool IsErrorOrMissingShaderName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }

            return name == HiddenErrorShader || name.Contains("InternalErrorShader");
        }

        /// <summary>
        /// Accepts either slash direction after the URP particle path.
        /// </summary>
        private static bool IsUrpParticlesShader(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            return name.Contains("Universal Render Pipeline/Particles/") ||
                   name.Contains("Universal Render Pipeline/Particles\\");
        }

        /// <summary>
        /// Matches names that begin with the legacy built-in particle prefixes.
        /// </summary>
        private static bool IsLegacyBuiltinParticleName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            return name.StartsWith("Particles/") ||
                   name.StartsWith("Mobile/Particles/") ||
                   name.StartsWith("Legacy Shaders/Particles/");
        }

        /// <summary>
        /// Reports that a material needs a light fix when it has a _MainTex but no _BaseMap, an
        /// opaque One/Zero blend, or depth writing on. Each test runs only when the material has
        /// the properties it reads.
        /// </summary>
        private static bool NeedsSoftUrpParticleFix(Material mat)
        {
            if (mat == null)
            {
                return false;
            }

            Texture mainTex = null;
            if (mat.HasProperty("_MainTex"))
            {
                mainTex = mat.GetTexture("_MainTex");
            }

            Texture baseMap = null;
            if (mat.HasProperty("_BaseMap"))
            {
                baseMap = mat.GetTexture("_BaseMap");
            }

            if (mainTex != null && baseMap == null)
            {
                return true;
            }

            if (mat.HasProperty("_SrcBlend") && mat.HasProperty("_DstBlend"))
            {
                float src = mat.GetFloat("_SrcBlend");
                float dst = mat.GetFloat("_DstBlend");
                if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                    Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.Zero))
                {
                    return true;
                }
            }

            if (mat.HasProperty("_ZWrite") && mat.GetFloat("_ZWrite") > 0.5f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fixes a clone in place without changing its shader. It copies the source main texture,
        /// with its tiling and offset, into whichever of _BaseMap and _MainTex is empty. If the
        /// blend is One/Zero or depth writing is on, it forces additive transparent blending and
        /// picks a colour; otherwise it only realigns _Blend with the existing factors.
        /// </summary>
        private static void SoftFixUrpParticleClone(Material clone, Material source)
        {
            Texture mainTex = CaptureMainTexture(source);
            Vector2 scale = Vector2.one;
            Vector2 offset = Vector2.zero;
            CaptureTexST(source, out scale, out offset);

            if (mainTex != null)
            {
                if (clone.HasProperty("_BaseMap") && clone.GetTexture("_BaseMap") == null)
                {
                    clone.SetTexture("_BaseMap", mainTex);
                    clone.SetTextureScale("_BaseMap", scale);
                    clone.SetTextureOffset("_BaseMap", offset);
                }

                if (clone.HasProperty("_MainTex") && clone.GetTexture("_MainTex") == null)
                {
                    clone.SetTexture("_MainTex", mainTex);
                    clone.SetTextureScale("_MainTex", scale);
                    clone.SetTextureOffset("_MainTex", offset);
                }
            }

            bool needsBlendFix = false;
            if (clone.HasProperty("_SrcBlend") && clone.HasProperty("_DstBlend"))
            {
                float src = clone.GetFloat("_SrcBlend");
                float dst = clone.GetFloat("_DstBlend");
                if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                    Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.Zero))
                {
                    needsBlendFix = true;
                }
            }

            bool needsZWriteFix = clone.HasProperty("_ZWrite") && clone.GetFloat("_ZWrite") > 0.5f;

            if (needsBlendFix || needsZWriteFix)
            {
                EnsureParticleBlendState(clone, BlendAdditive);

                Color tint;
                // A visible source _TintColor (alpha above 0.001) becomes the colour. Otherwise a
                // missing base colour, or one whose r, g and b are all 0.99 or more (alpha is
                // ignored), is replaced by grey 0.5 with alpha 0.5. Any other base colour is left
                // as the clone already has it.
                if (TryGetColor(source, "_TintColor", out tint) && tint.a > 0.001f)
                {
                    if (clone.HasProperty("_BaseColor"))
                    {
                        clone.SetColor("_BaseColor", tint);
                    }

                    if (clone.HasProperty("_Color"))
                    {
                        clone.SetColor("_Color", tint);
                    }
                }
                else
                {
                    Color baseColor;
                    bool hasBase = TryGetColor(source, "_BaseColor", out baseColor) ||
                                   TryGetColor(source, "_Color", out baseColor);
                    bool isClippedWhite = hasBase &&
                                          baseColor.r >= 0.99f &&
                                          baseColor.g >= 0.99f &&
                                          baseColor.b >= 0.99f;

                    if (!hasBase || isClippedWhite)
                    {
                        Color halfGrey = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                        if (clone.HasProperty("_BaseColor"))
                        {
                            clone.SetColor("_BaseColor", halfGrey);
                        }

                        if (clone.HasProperty("_Color"))
                        {
                            clone.SetColor("_Color", halfGrey);
                        }

                        if (clone.HasProperty("_TintColor"))
                        {
                            clone.SetColor("_TintColor", halfGrey);
                        }
                    }
                }
            }
            else
            {
                SyncBlendEnumFromSrcDst(clone);
            }
        }

        /// <summary>
        /// Sets _Blend to match a recognised _SrcBlend/_DstBlend pair and leaves it unchanged
        /// otherwise. For example, SrcAlpha (5) with One (1), or One with One, gives additive 2;
        /// One with OneMinusSrcAlpha (10) gives premultiply 1; any DstColor (2) source gives
        /// multiply 3; and SrcAlpha with OneMinusSrcAlpha gives alpha 0.
        /// </summary>
        private static void SyncBlendEnumFromSrcDst(Material mat)
        {
            if (mat == null || !mat.HasProperty("_Blend") || !mat.HasProperty("_SrcBlend") || !mat.HasProperty("_DstBlend"))
            {
                return;
            }

            float src = mat.GetFloat("_SrcBlend");
            float dst = mat.GetFloat("_DstBlend");

            float targetBlend = 0;
            bool known = false;
            if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.SrcAlpha) &&
                Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.One))
            {
                targetBlend = BlendAdditive;
                known = true;
            }
            else if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                     Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.One))
            {
                targetBlend = BlendAdditive;
                known = true;
            }
            else if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                     Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha))
            {
                targetBlend = BlendPremultiply;
                known = true;
            }
            else if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.DstColor))
            {
                targetBlend = BlendMultiply;
                known = true;
            }
            else if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.SrcAlpha) &&
                     Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha))
            {
                targetBlend = BlendAlpha;
                known = true;
            }

            if (!known)
            {
                return;
            }

            if (!Mathf.Approximately(mat.GetFloat("_Blend"), targetBlend))
            {
                mat.SetFloat("_Blend", targetBlend);
            }
        }

        /// <summary>
        /// Reads the texture, tiling, colours and emission from the source, sets the replacement
        /// shader on the clone, and writes them back under both the URP and the legacy property
        /// names. If no replacement shader is found, it returns before touching the clone, which
        /// keeps its broken shader.
        /// </summary>
        private static void ApplyUrpRepairToClone(Material clone, Material source, string oldShaderName, float blend)
        {
            Texture mainTex = CaptureMainTexture(source);
            Vector2 scale = Vector2.one;
            Vector2 offset = Vector2.zero;
            CaptureTexST(source, out scale, out offset);

            Color tint;
            bool hasTint = TryGetColor(source, "_TintColor", out tint);
            Color color;
            bool hasColor = TryGetColor(source, "_Color", out color);
            Color baseColor;
            bool hasBase = TryGetColor(source, "_BaseColor", out baseColor);
            Color emission;
            bool hasEmission = TryGetColor(source, "_EmisColor", out emission) ||
                               TryGetColor(source, "_EmissionColor", out emission);

            Shader target = ResolveReplacement(source != null ? source.shader : null, oldShaderName);
            if (target == null)
            {
                return;
            }

            clone.shader = target;

            if (mainTex != null)
            {
                if (clone.HasProperty("_BaseMap"))
                {
                    clone.SetTexture("_BaseMap", mainTex);
                    clone.SetTextureScale("_BaseMap", scale);
                    clone.SetTextureOffset("_BaseMap", offset);
                }

                if (clone.HasProperty("_MainTex"))
                {
                    clone.SetTexture("_MainTex", mainTex);
                    clone.SetTextureScale("_MainTex", scale);
                    clone.SetTextureOffset("_MainTex", offset);
                }
            }

            Color drawn = ResolveParticleColor(hasTint, tint, hasColor, color, hasBase, baseColor);
            if (clone.HasProperty("_BaseColor"))
            {
                clone.SetColor("_BaseColor", drawn);
            }

            if (clone.HasProperty("_Color"))
            {
                clone.SetColor("_Color", drawn);
            }

            // Emission is written only when the source has one and some channel is above 0.001,
            // and then the _EMISSION keyword is switched on too.
            if (hasEmission && clone.HasProperty("_EmissionColor"))
            {
                if (emission.r > 0.001f || emission.g > 0.001f || emission.b > 0.001f)
                {
                    clone.SetColor("_EmissionColor", emission);
                    clone.EnableKeyword("_EMISSION");
                }
            }

            // Blend state is applied last, after the shader swap, so it sets the surface, factors
            // and keywords on the new shader's properties.
            EnsureParticleBlendState(clone, blend);
        }

        /// <summary>
        /// Makes a material transparent with the given blend mode, writing only the properties the
        /// material exposes. A material with none of _Surface, _Blend and _SrcBlend is left
        /// untouched. Otherwise depth writing and culling are turned off, the render queue is set
        /// to 3000 (Unity's Transparent queue), and the transparent surface keyword is enabled.
        /// </summary>
        private static void EnsureParticleBlendState(Material mat, float blendMode)
        {
            if (mat == null)
            {
                return;
            }

            if (!mat.HasProperty("_Surface") && !mat.HasProperty("_Blend") && !mat.HasProperty("_SrcBlend"))
            {
                return;
            }

            if (mat.HasProperty("_Surface"))
            {
                mat.SetFloat("_Surface", 1);
            }

            if (mat.HasProperty("_Blend"))
            {
                mat.SetFloat("_Blend", blendMode);
            }

            // Additive 2 gives SrcAlpha/One, premultiply 1 gives One/OneMinusSrcAlpha, multiply 3
            // gives DstColor/Zero, and any other value gives SrcAlpha/OneMinusSrcAlpha; the same
            // pair is used for the alpha channel.
            float srcBlend = (float) UnityEngine.Rendering.BlendMode.SrcAlpha;
            float dstBlend = (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha;
            float zWrite = 0;
            int renderQueue = 3000;

            if (Mathf.Approximately(blendMode, BlendAdditive))
            {
                srcBlend = (float) UnityEngine.Rendering.BlendMode.SrcAlpha;
                dstBlend = (float) UnityEngine.Rendering.BlendMode.One;
            }
            else if (Mathf.Approximately(blendMode, BlendPremultiply))
            {
                srcBlend = (float) UnityEngine.Rendering.BlendMode.One;
                dstBlend = (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha;
            }
            else if (Mathf.Approximately(blendMode, BlendMultiply))
            {
                srcBlend = (float) UnityEngine.Rendering.BlendMode.DstColor;
                dstBlend = (float) UnityEngine.Rendering.BlendMode.Zero;
            }
            else
            {
                srcBlend = (float) UnityEngine.Rendering.BlendMode.SrcAlpha;
                dstBlend = (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha;
            }

            if (mat.HasProperty("_SrcBlend"))
            {
                mat.SetFloat("_SrcBlend", srcBlend);
            }

            if (mat.HasProperty("_DstBlend"))
            {
                mat.SetFloat("_DstBlend", dstBlend);
            }

            if (mat.HasProperty("_SrcBlendAlpha"))
            {
                mat.SetFloat("_SrcBlendAlpha", srcBlend);
            }

            if (mat.HasProperty("_DstBlendAlpha"))
            {
                mat.SetFloat("_DstBlendAlpha", dstBlend);
            }

            if (mat.HasProperty("_ZWrite"))
            {
                mat.SetFloat("_ZWrite", zWrite);
            }

            if (mat.HasProperty("_Cull"))
            {
                mat.SetFloat("_Cull", (float) UnityEngine.Rendering.CullMode.Off);
            }

            mat.renderQueue = renderQueue;
            mat.EnableKeyword("_SURFACE_TYPE_TRANSPARENT");

            // Both keywords are set or cleared on every call, so a material switched from one mode
            // to another does not keep the old keyword.
            if (Mathf.Approximately(blendMode, BlendPremultiply))
            {
                mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
            }
            else
            {
                mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            }

            if (Mathf.Approximately(blendMode, BlendMultiply))
            {
                mat.EnableKeyword("_ALPHAMODULATE_ON");
            }
            else
            {
                mat.DisableKeyword("_ALPHAMODULATE_ON");
            }
        }

        /// <summary>
        /// Chooses a blend mode in stages: keywords in the shader name, then the blend factor pair,
        /// then a _Blend value from 0 to 3, and finally alpha as the default. Name checks ignore
        /// case and run in order, so Premultiply is tested before Multiply, which it contains. A
        /// name such as Particles/Additive returns 2 before any factor is read.
        /// </summary>
        private static float InferBlendMode(Material source, string oldShaderName)
        {
            string name = oldShaderName;
            if (string.IsNullOrEmpty(name) && source != null && source.shader != null)
            {
                name = source.shader.name;
            }

            if (!string.IsNullOrEmpty(name))
            {
                string n = name;
                if (n.IndexOf("Additive", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    n.IndexOf("/Add", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BlendAdditive;
                }

                if (n.IndexOf("Premultiply", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BlendPremultiply;
                }

                if (n.IndexOf("Multiply", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BlendMultiply;
                }

                if (n.IndexOf("Alpha Blended", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    n.IndexOf("AlphaBlend", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return BlendAlpha;
                }
            }

            if (source != null && source.HasProperty("_SrcBlend") && source.HasProperty("_DstBlend"))
            {
                float src = source.GetFloat("_SrcBlend");
                float dst = source.GetFloat("_DstBlend");

                // An opaque One/Zero pair is skipped on purpose, so it falls through to the _Blend
                // check instead of matching a mode.
                if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                    Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.Zero))
                {
                }
                else
                {
                    if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.SrcAlpha) &&
                        Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.One))
                    {
                        return BlendAdditive;
                    }

                    if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                        Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.One))
                    {
                        return BlendAdditive;
                    }

                    if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.DstColor))
                    {
                        return BlendMultiply;
                    }

                    if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.One) &&
                        Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha))
                    {
                        return BlendPremultiply;
                    }

                    if (Mathf.Approximately(src, (float) UnityEngine.Rendering.BlendMode.SrcAlpha) &&
                        Mathf.Approximately(dst, (float) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha))
                    {
                        return BlendAlpha;
                    }
                }
            }

            if (source != null && source.HasProperty("_Blend"))
            {
                float b = source.GetFloat("_Blend");
                // Any value from 0 to 3 is returned as is. For example, 1.5 comes back unchanged,
                // matches none of the four modes in EnsureParticleBlendState, and is blended as
                // alpha there.
                if (b >= 0 && b <= 3)
                {
                    return b;
                }
            }

            return BlendAlpha;
        }

        /// <summary>
        /// True when the soft fix applies or when IsShaderNameRenderable rejects the shader name; a
        /// material with no shader counts only when the soft fix applies.
        /// </summary>
        private static bool NeedsUrpParticleRepair(Material mat)
        {
            if (NeedsSoftUrpParticleFix(mat))
            {
                return true;
            }

            if (mat == null || mat.shader == null)
            {
                return false;
            }

            return !IsShaderNameRenderable(mat.shader.name);
        }

        /// <summary>
        /// Ready means the material has a shader that the current platform reports as supported and
        /// whose name is neither empty nor the error shader; textures and other properties are not
        /// checked.
        /// </summary>
        private static bool IsStructurallyReady(Material mat)
        {
            if (mat == null)
            {
                return false;
            }

            Shader shader = mat.shader;
            if (shader == null || !shader.isSupported)
            {
                return false;
            }

            if (IsErrorOrMissingShaderName(shader.name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the texture, tiling and offset from _MainTex into the clone's _BaseMap when three
        /// things hold: either material needs the alias, the clone's _BaseMap exists and is empty
        /// or Unity's default white texture, and the captured _MainTex is set and not white. The
        /// values are read from the source when there is one, else from the clone.
        /// </summary>
        private static void ApplyMainTexBaseMapAliasIfIncomplete(Material clone, Material source)
        {
            if (clone == null)
            {
                return;
            }

            if (!NeedsMainTexBaseMapAlias(clone) && !NeedsMainTexBaseMapAlias(source))
            {
                return;
            }

            if (clone.HasProperty("_BaseMap"))
            {
                Texture existingBase = clone.GetTexture("_BaseMap");
                if (existingBase != null && existingBase != Texture2D.whiteTexture)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            Material capture = source != null ? source : clone;
            if (!capture.HasProperty("_MainTex"))
            {
                return;
            }

            Texture mainTex = capture.GetTexture("_MainTex");
            if (mainTex == null || mainTex == Texture2D.whiteTexture)
            {
                return;
            }

            Vector2 scale = capture.GetTextureScale("_MainTex");
            Vector2 offset = capture.GetTextureOffset("_MainTex");
            clone.SetTexture("_BaseMap", mainTex);
            clone.SetTextureScale("_BaseMap", scale);
            clone.SetTextureOffset("_BaseMap", offset);
        }

        /// <summary>
        /// True only for a URP particle shader that has both properties, a real _MainTex, and a
        /// _BaseMap that is null or the default white texture.
        /// </summary>
        public static bool NeedsMainTexBaseMapAlias(Material mat)
        {
            if (mat == null)
            {
                return false;
            }

            if (!IsUrpParticlesShader(mat.shader != null ? mat.shader.name : null))
            {
                return false;
            }

            if (!mat.HasProperty("_MainTex") || !mat.HasProperty("_BaseMap"))
            {
                return false;
            }

            Texture mainTex = mat.GetTexture("_MainTex");
            if (mainTex == null || mainTex == Texture2D.whiteTexture)
            {
                return false;
            }

            Texture baseMap = mat.GetTexture("_BaseMap");
            return baseMap == null || baseMap == Texture2D.whiteTexture;
        }

        /// <summary>
        /// Forwards unchanged to ApplyMainTexBaseMapAliasIfIncomplete.
        /// </summary>
        private static void ApplyUrpMainTexBaseMapAlias(Material clone, Material source)
        {
            ApplyMainTexBaseMapAliasIfIncomplete(clone, source);
        }

        private static bool NeedsUrpMainTexBaseMapAlias(Material mat)
        {
            return NeedsMainTexBaseMapAlias(mat);
        }

        /// <summary>
        /// Null counts the same as Unity's default white texture.
        /// </summary>
        private static bool IsNullOrDefaultWhiteTexture(Texture tex)
        {
            if (tex == null)
            {
                return true;
            }

            return tex == Texture2D.whiteTexture;
        }

        /// <summary>
        /// Rejects empty names, the error shader, legacy built-in particle and other legacy
        /// shaders, the Standard shader and its variants, and Mobile shaders whose name lacks
        /// Universal; every other name counts as renderable.
        /// </summary>
        private static bool IsShaderNameRenderable(string name)
        {
            if (IsErrorOrMissingShaderName(name))
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (name.StartsWith("Particles/"))
            {
                return false;
            }

            if (name.StartsWith("Mobile/Particles/"))
            {
                return false;
            }

            if (name.StartsWith("Legacy Shaders/Particles/"))
            {
                return false;
            }

            if (name == "Standard" || name.StartsWith("Standard ("))
            {
                return false;
            }

            if (name.StartsWith("Legacy Shaders/"))
            {
                return false;
            }

            if (name.StartsWith("Mobile/") && name.IndexOf("Universal") < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null instead of throwing when the copy constructor fails.
        /// </summary>
        private static Material CloneOrNull(Material source)
        {
            if (source == null)
            {
                return null;
            }

            try
            {
                return new Material(source);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a material on the URP unlit particle shader with the given blend and a white base
        /// colour. It returns null when that shader cannot be found, and callers pass that null on
        /// as the slot's material.
        /// </summary>
        private static Material CreateFallbackMaterial(float blend)
        {
            EnsureShaders();
            Shader unlit = particlesUnlit != null ? particlesUnlit : Shader.Find(UrpParticlesUnlit);
            if (unlit == null)
            {
                return null;
            }

            Material fallback = new Material(unlit);
            EnsureParticleBlendState(fallback, blend);
            if (fallback.HasProperty("_BaseColor"))
            {
                fallback.SetColor("_BaseColor", Color.white);
            }

            return fallback;
        }

        /// <summary>
        /// Prefers a non-null _MainTex and falls back to _BaseMap, which may itself be null.
        /// </summary>
        private static Texture CaptureMainTexture(Material mat)
        {
            if (mat == null)
            {
                return null;
            }

            if (mat.HasProperty("_MainTex"))
            {
                Texture mainTex = mat.GetTexture("_MainTex");
                if (mainTex != null)
                {
                    return mainTex;
                }
            }

            if (mat.HasProperty("_BaseMap"))
            {
                return mat.GetTexture("_BaseMap");
            }

            return null;
        }

        /// <summary>
        /// Defaults to scale 1 and offset 0. When _MainTex exists, its tiling is used even if its
        /// texture is empty; _BaseMap is read only when _MainTex does not exist.
        /// </summary>
        private static void CaptureTexST(Material mat, out Vector2 scale, out Vector2 offset)
        {
            scale = Vector2.one;
            offset = Vector2.zero;
            if (mat == null)
            {
                return;
            }

            if (mat.HasProperty("_MainTex"))
            {
                scale = mat.GetTextureScale("_MainTex");
                offset = mat.GetTextureOffset("_MainTex");
                return;
            }

            if (mat.HasProperty("_BaseMap"))
            {
                scale = mat.GetTextureScale("_BaseMap");
                offset = mat.GetTextureOffset("_BaseMap");
            }
        }

        /// <summary>
        /// Gives Color.clear and returns false when the material is null or lacks the property.
        /// </summary>
        private static bool TryGetColor(Material mat, string prop, out Color c)
        {
            c = Color.clear;
            if (mat == null || !mat.HasProperty(prop))
            {
                return false;
            }

            c = mat.GetColor(prop);
            return true;
        }

        /// <summary>
        /// Chooses the colour in this order: a visible tint (alpha above 0.001), a base colour that
        /// is not near-white in all four channels, _Color, the tint forced to alpha 1, the
        /// near-white base colour, and finally white. For example, a source with only _TintColor
        /// (0.5, 0.5, 0.5, 0) yields (0.5, 0.5, 0.5, 1).
        /// </summary>
        private static Color ResolveParticleColor(bool hasTint, Color tint, bool hasColor, Color color, bool hasBase, Color baseColor)
        {
            if (hasTint && tint.a > 0.001f)
            {
                return tint;
            }

            if (hasBase)
            {
                bool isClippedWhite = baseColor.r >= 0.99f && baseColor.g >= 0.99f && baseColor.b >= 0.99f && baseColor.a >= 0.99f;
                if (!isClippedWhite)
                {
                    return baseColor;
                }
            }

            if (hasColor)
            {
                return color;
            }

            if (hasTint)
            {
                return new Color(tint.r, tint.g, tint.b, 1f);
            }

            if (hasBase)
            {
                return baseColor;
            }

            return Color.white;
        }

        /// <summary>
        /// The early return needs the unlit shader, so a failed lookup is retried on the next call;
        /// Simple Lit may stay null even after success.
        /// </summary>
        private static void EnsureShaders()
        {
            if (shadersResolved && particlesUnlit != null)
            {
                return;
            }

            particlesUnlit = Shader.Find(UrpParticlesUnlit);
            particlesSimpleLit = Shader.Find(UrpParticlesSimpleLit);
            shadersResolved = particlesUnlit != null;
        }

        /// <summary>
        /// Returns Simple Lit when the old name, or the current shader name if no old name is
        /// given, contains Particles/Simple Lit, and Unlit otherwise. It uses the cache first and
        /// Shader.Find second, and can return null when the lookup fails.
        /// </summary>
        private static Shader ResolveReplacement(Shader shader, string oldName)
        {
            string name = !string.IsNullOrEmpty(oldName) ? oldName : (shader != null ? shader.name : null);
            if (!string.IsNullOrEmpty(name) && name.Contains("Particles/Simple Lit"))
            {
                return particlesSimpleLit != null ? particlesSimpleLit : Shader.Find(UrpParticlesSimpleLit);
            }

            if (particlesUnlit != null)
            {
                return particlesUnlit;
            }

            return Shader.Find(UrpParticlesUnlit);
        }
    }
}
