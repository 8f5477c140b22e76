/*
 * Logs runtime details of a visual-effect object as warnings tagged [VFX_RUNTIME_FORENSIC], and
 * offers switches over its renderers for narrowing a visual fault down to one renderer. Dump
 * writes a header from the effect's PooledGoLease. DumpRenderer then writes one line per renderer
 * and DumpMaterial one line per material slot, with small Append helpers adding only properties
 * the shader has. ShouldDump returns false and DumpIfNeeded is empty, so output appears only when
 * Dump is called directly. EnableAllRenderers turns back on whatever IsolateRenderer turned off.
 */
using System.Text;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// VfxRuntimeForensic — instrumentation for "特效还原度不够" investigation running on device;
    /// this dumps what the actual runtime assets are.
    /// </summary>
    public static class VfxRuntimeForensic
    {
        public static bool Enabled = false;
        public static bool BypassMaterialRepair = false;
        public static string NameFilter = "deathstab,gigantic";

        public static bool ShouldDump(GameObject effect)
        {
            if (!Enabled || effect == null) return false;
            return false; // disabled globally
        }

        public static void DumpIfNeeded(GameObject effect, string stage)
        {
        }

        /// <summary>
        /// A null lease is replaced by PooledGoLease.GetOrAdd(effect), and EnsureCaches runs before
        /// CachedRenderers is read. Printed indices are positions in that cached array, while
        /// IsolateRenderer counts in GetComponentsInChildren&lt;Renderer&gt;(true) order. An index
        /// from here selects the same renderer there only if both orders agree.
        /// </summary>
        public static void Dump(GameObject effect, PooledGoLease lease, string stage)
        {
            if (effect == null) return;
            lease = lease ?? PooledGoLease.GetOrAdd(effect);
            lease.EnsureCaches();
            var renderers = lease.CachedRenderers;
            // With no cached renderer array nothing is logged, not even the header.
            if (renderers == null) return;

            var sb = new StringBuilder(512);
            sb.Append("[VFX_RUNTIME_FORENSIC] stage=").Append(stage)
              .Append(" effect=").Append(effect.name)
              .Append(" goId=").Append(effect.GetInstanceID())
              .Append(" gen=").Append(lease.Generation)
              .Append(" bypassRepair=").Append(BypassMaterialRepair)
              .Append(" shaderState=").Append(lease.ShaderState)
              .Append(" renderers=").Append(renderers.Length);
            Debug.LogWarning(sb.ToString());

            for (int i = 0; i < renderers.Length; ++i)
            {
                var r = renderers[i];
                // Destroyed or missing entries are skipped without renumbering, so logged indices
                // stay aligned with the array.
                if (r == null) continue;
                DumpRenderer(effect, lease, r, i);
            }
        }

        /// <summary>
        /// Builds one line of common renderer state, adds type-specific fields through independent
        /// as-casts, logs it with the slot count, then hands each material to DumpMaterial.
        /// </summary>
        private static void DumpRenderer(GameObject effect, PooledGoLease lease, Renderer r, int index)
        {
            var sb = new StringBuilder(768);
            // Relative to the effect, starting with the effect's own name.
            string path = GetPath(r.transform, effect.transform);
            sb.Append("[VFX_RUNTIME_FORENSIC] renderer[").Append(index).Append("]")
              .Append(" path=").Append(path)
              .Append(" type=").Append(r.GetType().Name)
              .Append(" enabled=").Append(r.enabled)
              .Append(" active=").Append(r.gameObject.activeInHierarchy)
              .Append(" id=").Append(r.GetInstanceID());

            var psr = r as ParticleSystemRenderer;
            if (psr != null)
            {
                sb.Append(" renderMode=").Append(psr.renderMode)
                  .Append(" alignment=").Append(psr.alignment)
                  .Append(" lengthScale=").Append(psr.lengthScale)
                  .Append(" velocityScale=").Append(psr.velocityScale)
                  .Append(" minSize=").Append(psr.minParticleSize)
                  .Append(" maxSize=").Append(psr.maxParticleSize)
                  .Append(" mesh=").Append(psr.mesh != null ? psr.mesh.name : "null")
                  .Append(" trailMat=").Append(psr.trailMaterial != null ? psr.trailMaterial.name : "null");
            }

            var mr = r as MeshRenderer;
            if (mr != null)
            {
                var mf = mr.GetComponent<MeshFilter>();
                sb.Append(" mesh=").Append((mf != null && mf.sharedMesh != null) ? mf.sharedMesh.name : "null")
                  .Append(" bounds=").Append(mr.bounds)
                  .Append(" lossyScale=").Append(mr.transform.lossyScale);
            }

            var smr = r as SkinnedMeshRenderer;
            if (smr != null)
            {
                sb.Append(" mesh=").Append(smr.sharedMesh != null ? smr.sharedMesh.name : "null")
                  .Append(" bounds=").Append(smr.bounds)
                  .Append(" lossyScale=").Append(smr.transform.lossyScale);
            }

            var mats = r.sharedMaterials;
            sb.Append(" slots=").Append(mats != null ? mats.Length : 0);
            Debug.LogWarning(sb.ToString());

            // With no material array the slot count above reads 0 and no material lines follow.
            if (mats == null) return;
            for (int i = 0; i < mats.Length; ++i)
            {
                DumpMaterial(lease, mats[i], slot: "shared", index: i);
            }
            // Logged as slot trail[0] after the shared slots whenever a trail material is
            // assigned.
            if (psr != null && psr.trailMaterial != null)
            {
                DumpMaterial(lease, psr.trailMaterial, slot: "trail", index: 0);
            }

            // GetPropertyBlock fills mpb with the renderer's per-renderer overrides; a non-empty
            // block means shared material values may be overridden when drawn, so only its
            // presence is flagged.
            var mpb = new MaterialPropertyBlock();
            r.GetPropertyBlock(mpb);
            if (mpb != null && !mpb.isEmpty)
            {
                Debug.LogWarning("[VFX_RUNTIME_FORENSIC] MPB path=" + path + " present=true");
            }
        }

        /// <summary>
        /// owned prints the lease's IsOwnedMaterial answer, or false when there is no lease;
        /// supported is false for a null shader.
        /// </summary>
        private static void DumpMaterial(PooledGoLease lease, Material mat, string slot, int index)
        {
            if (mat == null)
            {
                Debug.LogWarning("[VFX_RUNTIME_FORENSIC] mat slot=" + slot + "[" + index + "] NULL");
                return;
            }
            var shader = mat.shader;
            var sb = new StringBuilder(512);
            sb.Append("[VFX_RUNTIME_FORENSIC] mat slot=").Append(slot).Append("[").Append(index).Append("]")
              .Append(" name=").Append(mat.name)
              .Append(" id=").Append(mat.GetInstanceID())
              .Append(" owned=").Append(lease != null && lease.IsOwnedMaterial(mat))
              .Append(" shader=").Append(shader != null ? shader.name : "null")
              .Append(" supported=").Append(shader != null && shader.isSupported)
              .Append(" queue=").Append(mat.renderQueue);

            AppendTex(sb, mat, "_MainTex");
            AppendTex(sb, mat, "_BaseMap");
            // A null _BaseMap or Texture2D.whiteTexture counts as default white. Textures are
            // compared by instance id, and baseEqualsMain is False when either is missing.
            // Example: both slots holding the same texture print baseEqualsMain=True.
            if (mat.HasProperty("_BaseMap"))
            {
                var baseMapTex = mat.GetTexture("_BaseMap");
                var mainTexTex = mat.HasProperty("_MainTex") ? mat.GetTexture("_MainTex") : null;
                bool baseIsWhite = baseMapTex == null || baseMapTex == Texture2D.whiteTexture;
                sb.Append(" BaseMapIsDefaultWhite=").Append(baseIsWhite);
                sb.Append(" needsMainTexBaseMapAlias=").Append(SkillVfxMaterialService.NeedsMainTexBaseMapAlias(mat));
                if (mainTexTex != null)
                {
                    sb.Append(" mainTexId=").Append(mainTexTex.GetInstanceID());
                }
                if (baseMapTex != null)
                {
                    sb.Append(" baseMapId=").Append(baseMapTex.GetInstanceID());
                }
                sb.Append(" baseEqualsMain=").Append(mainTexTex != null && baseMapTex != null && mainTexTex.GetInstanceID() == baseMapTex.GetInstanceID());
            }
            AppendCol(sb, mat, "_Color");
            AppendCol(sb, mat, "_TintColor");
            AppendCol(sb, mat, "_BaseColor");
            AppendCol(sb, mat, "_EmissionColor");
            AppendFloat(sb, mat, "_Surface");
            AppendFloat(sb, mat, "_Blend");
            AppendFloat(sb, mat, "_SrcBlend");
            AppendFloat(sb, mat, "_DstBlend");
            AppendFloat(sb, mat, "_ZWrite");
            AppendFloat(sb, mat, "_Cull");
            // Keywords are joined with |; a null array prints nothing after the equals sign.
            sb.Append(" keywords=").Append(mat.shaderKeywords != null ? string.Join("|", mat.shaderKeywords) : "");

            Debug.LogWarning(sb.ToString());
        }

        private static void AppendTex(StringBuilder sb, Material mat, string prop)
        {
            // Properties the shader lacks are left out entirely, and AppendCol and AppendFloat
            // follow the same rule, so a key absent from the log means the shader has no such
            // property.
            if (!mat.HasProperty(prop)) return;
            var tex = mat.GetTexture(prop);
            // ST prints tiling then offset as (scale.x,scale.y,offset.x,offset.y), the same order
            // as Unity's _ST vectors.
            Vector2 scale = mat.GetTextureScale(prop);
            Vector2 offset = mat.GetTextureOffset(prop);
            sb.Append(" ").Append(prop).Append("=").Append(tex != null ? tex.name : "null")
              .Append(" ST=(").Append(scale.x).Append(",").Append(scale.y)
              .Append(",").Append(offset.x).Append(",").Append(offset.y).Append(")");
        }

        private static void AppendCol(StringBuilder sb, Material mat, string prop)
        {
            if (!mat.HasProperty(prop)) return;
            var c = mat.GetColor(prop);
            sb.Append(" ").Append(prop).Append("=(").Append(c.r).Append(",").Append(c.g)
              .Append(",").Append(c.b).Append(",").Append(c.a).Append(")");
        }

        private static void AppendFloat(StringBuilder sb, Material mat, string prop)
        {
            if (!mat.HasProperty(prop)) return;
            sb.Append(" ").Append(prop).Append("=").Append(mat.GetFloat(prop));
        }

        /// <summary>
        /// Walks parents from t, prepending each name, and stops right after adding root, so the
        /// path starts at root; if root is not an ancestor, the walk continues to the scene top.
        /// Example: Spark under Fx under root Hit gives Hit/Fx/Spark.
        /// </summary>
        private static string GetPath(Transform t, Transform root)
        {
            if (t == null) return "";
            var sb = new StringBuilder(64);
            var cur = t;
            while (cur != null)
            {
                // The separator goes in before each new name, so the result never starts or ends
                // with a slash.
                if (sb.Length > 0) sb.Insert(0, "/");
                sb.Insert(0, cur.name);
                if (root != null && cur == root) break;
                cur = cur.parent;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Disable every renderer on the effect except the one matched by index. Useful for
        /// localizing "黑色方块 / 光轨" to a specific renderer.
        /// </summary>
        public static void IsolateRenderer(GameObject effect, int enableIndex)
        {
            if (effect == null) return;
            // Inactive renderers are included and counted, and an index outside 0..Length-1, such
            // as -1, disables every renderer.
            var rs = effect.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < rs.Length; ++i)
            {
                if (rs[i] == null) continue;
                rs[i].enabled = (i == enableIndex);
            }
            Debug.LogWarning("[VFX_RUNTIME_FORENSIC] IsolateRenderer enableIndex=" + enableIndex + " total=" + rs.Length);
        }

        public static void EnableAllRenderers(GameObject effect)
        {
            if (effect == null) return;
            // Enables every renderer, including ones that were already disabled before any
            // isolation, not only those IsolateRenderer turned off.
            var rs = effect.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < rs.Length; ++i)
            {
                if (rs[i] == null) continue;
                rs[i].enabled = true;
            }
        }
    }
}
