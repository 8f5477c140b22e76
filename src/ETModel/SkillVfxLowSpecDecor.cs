/*
 * Keeps a fixed table, per skill-effect asset name, of rules that name child objects to switch off
 * or thin out at lower quality levels, and turns those rules into concrete GameObjects for one
 * effect instance. The static constructor fills the table once. GetRules and HasRules look an
 * asset name up in that table, while IsBossAsset only tests the name's prefix. ResolveTargets
 * collects the distinct GameObjects behind the caller's renderers, particle systems and trails and
 * matches each one against the asset's rules by exact name. It returns two parallel arrays: the
 * objects hit and, for each one, the smallest start level among its matching rules.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// 技能特效低配降级规则表：按特效资源名列出需要关闭或限量的子对象。
    /// </summary>
    public static class SkillVfxLowSpecDecor
    {
        // 单条规则。Name 按 GameObject.name 精确匹配。
        public struct Rule
        {
            /// <summary>
            /// Compared with != against GameObject.name in ResolveTargets, so case and trailing
            /// spaces count: "Plane " and "Plane" are separate names.
            /// </summary>
            public string Name;
            public RuleKind Kind;
            public int KeepCount; // KeepFirst：同名对象保留前 KeepCount 个不处理
            public Lod MinLod;     // 规则生效起始 LOD

            /// <summary>
            /// Shorthand for a rule that hits every object with this name from minLod upward; the
            /// default is Near, the lowest level above Off.
            /// </summary>
            public static Rule Disable(string name, Lod minLod = Lod.Near)
            {
                return new Rule { Name = name, Kind = RuleKind.DisableAll, KeepCount = 0, MinLod = minLod };
            }

            /// <summary>
            /// Shorthand for a rule that spares the first keep objects carrying this name and hits
            /// every later one from minLod upward.
            /// </summary>
            public static Rule Keep(string name, int keep, Lod minLod = Lod.Near)
            {
                return new Rule { Name = name, Kind = RuleKind.KeepFirst, KeepCount = keep, MinLod = minLod };
            }
        }

        /// <summary>
        /// ResolveTargets compares levels as their byte values, so the numeric order Off &lt; Near
        /// &lt; Mid &lt; Far decides which matching rule's level is kept.
        /// </summary>
        public enum Lod : byte
        {
            Off = 0,   // 不降级
            Near = 1,
            Mid = 2,
            Far = 3,
        }

        public enum RuleKind : byte
        {
            DisableAll = 0, // 所有同名对象都处理
            KeepFirst = 1,  // 同名对象只保留前 KeepCount 个
        }

        // ---------------- 规则表 ----------------

        static readonly Dictionary<string, Rule[]> rulesByAsset;

        static SkillVfxLowSpecDecor()
        {
            // Fifteen assets are registered below; keys use the default string comparer, so a
            // lookup must match the asset name exactly, case included.
            rulesByAsset = new Dictionary<string, Rule[]>(24);

            rulesByAsset["meteorstorm"] = new[] {
                Rule.Disable("meteorstorm (1)"), Rule.Disable("meteorstorm (2)"),
                Rule.Disable("meteorstorm (3)"), Rule.Disable("meteorstorm (4)"),
                Rule.Disable("meteorstorm (5)"), Rule.Disable("meteorstorm (6)"),
                Rule.Disable("meteorstorm (7)"),
                Rule.Disable("zhezhao", Lod.Mid), Rule.Disable("Plane (1)", Lod.Far),
                Rule.Keep("yan", 1, Lod.Far), Rule.Disable("dimian_guang02", Lod.Far)
            };

            rulesByAsset["darklord_firescream"] = new[] {
                Rule.Keep("dilie", 1), Rule.Keep("tou", 1), Rule.Keep("tuowei_huo", 1),
                Rule.Keep("tou_bing1", 1), Rule.Disable("tou_bo3", Lod.Mid),
                Rule.Disable("tou_bo2", Lod.Far)
            };

            // With two rules for tuowei_yan, the first tuowei_yan collected gets seen count 0,
            // which is below KeepCount 1, so the Keep rule skips it and only the Far rule hits it
            // (level 3). The second has count 1, meets KeepCount 1, and gets Near (level 1).
            rulesByAsset["darklord_chaotic"] = new[] {
                Rule.Disable("tuowei_yan (1)"), Rule.Disable("tuowei_tou (1)"), Rule.Disable("tuowei_yumao (1)"),
                Rule.Keep("hazl_lujing1", 1), Rule.Keep("hazl_lujing2", 1), Rule.Keep("tuowei_yan", 1),
                Rule.Keep("tuowei_tou", 1), Rule.Keep("tuowei_yumao", 1),
                Rule.Disable("tuowei_yumao", Lod.Mid), Rule.Disable("tuowei_yan", Lod.Far)
            };

            rulesByAsset["ragefulblow"] = new[] {
                Rule.Disable("Plane"), Rule.Disable("stone_smoke"), Rule.Disable("grandmark_down 01"),
                Rule.Disable("lizi 01"), Rule.Keep("lieshan_bao", 1),
                Rule.Disable("lizi", Lod.Mid), Rule.Disable("lines2_up", Lod.Far)
            };

            rulesByAsset["inferno"] = new[] {
                Rule.Disable("glow"), Rule.Disable("Plane "), Rule.Disable("yan"), Rule.Disable("llizi_dian02"),
                Rule.Disable("llizi_dian", Lod.Mid), Rule.Disable("shitou02", Lod.Far)
            };

            rulesByAsset["powerslash"] = new[] {
                Rule.Disable("Eff_z_tianleishan2 (1)"), Rule.Disable("Eff_z_tianleishan3 (1)"),
                Rule.Keep("glow", 1), Rule.Keep("yan", 1),
                Rule.Disable("Eff_z_tianleishan3", Lod.Mid), Rule.Disable("glow", Lod.Far),
                Rule.Disable("yan", Lod.Far)
            };

            rulesByAsset["summoner_lightning"] = new[] {
                Rule.Disable("glow (1)"), Rule.Disable("lei (1)"), Rule.Disable("glowhuan (1)"),
                Rule.Disable("Plane (1)"), Rule.Disable("yan02"), Rule.Disable("ModEff_monster67"),
                Rule.Keep("glow", 1), Rule.Keep("lei", 1), Rule.Keep("yan", 1),
                Rule.Disable("glowhuan", Lod.Mid), Rule.Disable("yan", Lod.Far), Rule.Disable("glow", Lod.Far)
            };

            rulesByAsset["decay"] = new[] {
                Rule.Disable("Plane"), Rule.Keep("yan", 1), Rule.Keep("glow", 1),
                Rule.Disable("ModEff_duyan", Lod.Mid), Rule.Disable("ModEff_baoyan", Lod.Mid),
                Rule.Disable("yan", Lod.Far), Rule.Disable("glow", Lod.Far), Rule.Disable("shitou ", Lod.Far)
            };

            rulesByAsset["icestorm"] = new[] {
                Rule.Disable("Plane"), Rule.Keep("yan", 1),
                Rule.Disable("yan02", Lod.Mid), Rule.Disable("yanlan", Lod.Mid),
                Rule.Disable("yan", Lod.Far), Rule.Disable("shitou", Lod.Far)
            };

            rulesByAsset["darklord_electric"] = new[] {
                Rule.Disable("baokai_guang2"), Rule.Disable("chanrao2", Lod.Mid),
                Rule.Disable("tuowei_shandian1", Lod.Mid), Rule.Disable("baokai_guang1", Lod.Far),
                Rule.Disable("chanrao1", Lod.Far)
            };

            rulesByAsset["darklord_critical"] = new[] {
                Rule.Keep("chixu_chanrao1", 1), Rule.Keep("chixu_chanrao2", 1), Rule.Keep("chixu_zhongxin1", 1),
                Rule.Disable("xuli_guang2", Lod.Mid), Rule.Disable("xuli_guang1", Lod.Far),
                Rule.Disable("chixu_chanrao2", Lod.Far)
            };

            rulesByAsset["summoner_explosion"] = new[] {
                Rule.Disable("fazhen_guangxian4"), Rule.Disable("fazhen_guangxian3", Lod.Mid),
                Rule.Disable("fazhen_guangxian2", Lod.Mid), Rule.Disable("fazhen_guang_bowen", Lod.Far),
                Rule.Disable("fazhen2", Lod.Far)
            };

            // These two names differ only by a trailing space: "tuowei_huo " is hit from Near,
            // "tuowei_huo" only from Mid.
            rulesByAsset["summoner_explosion_hit"] = new[] {
                Rule.Disable("tuowei_huo "), Rule.Disable("tuowei_huo", Lod.Mid)
            };

            rulesByAsset["boss_huoyanshu"] = new[] {
                Rule.Disable("yanwu"), Rule.Disable("GameObject (3)"),
                Rule.Disable("lizi", Lod.Mid), Rule.Disable("lizituowei", Lod.Mid),
                Rule.Disable("Object1", Lod.Mid), Rule.Disable("Object3", Lod.Mid)
            };

            // Keep rules at Mid count their matches under a key that includes level 2, so these
            // counts are separate from those of any rule for the same name at another level.
            rulesByAsset["boss_binshuangshu"] = new[] {
                Rule.Disable("smoke01"), Rule.Disable("snow02"),
                Rule.Keep("ice01", 1, Lod.Mid), Rule.Keep("Object5", 1, Lod.Mid),
                Rule.Disable("snow01", Lod.Mid)
            };
        }

        public static Rule[] GetRules(string assetName)
        {
            // Null or empty names return null before reaching the dictionary, where a null key
            // would throw.
            if (string.IsNullOrEmpty(assetName)) return null;
            Rule[] rules;
            // Hands back the stored array itself, so a caller that writes into it changes the
            // rules for every later lookup.
            return rulesByAsset.TryGetValue(assetName, out rules) ? rules : null;
        }

        public static bool HasRules(string assetName)
        {
            return GetRules(assetName) != null;
        }

        public static bool IsBossAsset(string assetName)
        {
            // Only a prefix test; it does not consult the rule table, so a "boss_" name with no
            // rules still returns true.
            return !string.IsNullOrEmpty(assetName) && assetName.StartsWith("boss_");
        }

        /// <summary>
        /// 把规则按同名 GameObject 解析到实例上。调用方提供 Renderer/粒子/拖尾，
        /// 同一 GameObject 可能同时挂多个组件，这里通过引用关系去重。
        /// </summary>
        public static void ResolveTargets(string assetName, Renderer[] renderers,
            ParticleSystem[] particles, TrailRenderer[] trails,
            out GameObject[] targets, out byte[] minLods)
        {
            // Both outs stay null when the asset has no rules or when no collected object matches;
            // callers get null, never an empty array.
            targets = null;
            minLods = null;
            Rule[] rules = GetRules(assetName);
            if (rules == null || rules.Length == 0)
            {
                return;
            }

            // 粒子/拖尾所在的 GameObject 也纳入候选
            var unique = new List<GameObject>(32);
            // Renderers are collected first, then particle systems, then trails; this order
            // decides which same-named objects count as the first ones for KeepFirst.
            AddUniqueFromRenderers(unique, renderers);
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    if (particles[i] != null) AddUniqueGo(unique, particles[i].gameObject);
                }
            }
            if (trails != null)
            {
                for (int i = 0; i < trails.Length; i++)
                {
                    if (trails[i] != null) AddUniqueGo(unique, trails[i].gameObject);
                }
            }

            // Counts are shared by every object in this call, so KeepFirst limits how many objects
            // of a name are spared across the whole instance, whatever their parents.
            var seenCounts = new Dictionary<string, int>(16);
            var resultTargets = new List<GameObject>(16);
            var resultMinLods = new List<byte>(16);

            for (int i = 0; i < unique.Count; i++)
            {
                GameObject go = unique[i];
                if (go == null) continue;
                string goName = go.name;
                // byte.MaxValue means no rule has hit this object yet; any real level is lower, so
                // the first hit always replaces it.
                byte minLod = byte.MaxValue;

                for (int r = 0; r < rules.Length; r++)
                {
                    Rule rule = rules[r];
                    // Names that match no rule fall through with minLod still at byte.MaxValue and
                    // are left out of the result.
                    if (goName != rule.Name) continue;

                    if (rule.Kind == RuleKind.DisableAll)
                    {
                        // A DisableAll rule hits every object of its name, so it only lowers the
                        // level when its start level is lower than the one found so far.
                        if ((byte)rule.MinLod < minLod) minLod = (byte)rule.MinLod;
                    }
                    else
                    {
                        // Seen counts are kept per name plus start level. The '\0' separator
                        // keeps the name and the level digits from running together.
                        string key = goName + '\0' + ((byte)rule.MinLod);
                        int count;
                        // count is how many earlier matches this name and level already had, not
                        // counting the current object.
                        if (!seenCounts.TryGetValue(key, out count)) count = 0;
                        // The count goes up even when this object ends up spared, which is what
                        // lets the next object of that name reach KeepCount.
                        seenCounts[key] = count + 1;
                        if (count >= rule.KeepCount && (byte)rule.MinLod < minLod) // count 为 0-based：超过 KeepCount 的同名对象才禁用
                        {
                            minLod = (byte)rule.MinLod;
                        }
                    }
                }

                // Every rule whose name matches applies; an object that several rules target is
                // listed once, with the lowest start level among them.
                if (minLod != byte.MaxValue)
                {
                    resultTargets.Add(go);
                    resultMinLods.Add(minLod);
                }
            }

            // If nothing matched, both outs stay null instead of becoming empty arrays.
            if (resultTargets.Count == 0) return;
            // The two arrays are index-aligned: minLods[i] is the start level for targets[i].
            targets = resultTargets.ToArray();
            minLods = resultMinLods.ToArray();
        }

        // O(n^2) 去重
        static void AddUniqueFromRenderers(List<GameObject> unique, Renderer[] renderers)
        {
            if (renderers == null) return;
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null) continue;
                AddUniqueGo(unique, renderers[i].gameObject);
            }
        }

        /// <summary>
        /// Each insert scans the whole list, so collecting n objects costs about n squared
        /// comparisons; duplicates from several components on one object collapse to a single
        /// entry.
        /// </summary>
        static void AddUniqueGo(List<GameObject> unique, GameObject go)
        {
            // Unity's overloaded == also treats a destroyed GameObject as null, so destroyed
            // objects are dropped here.
            if (go == null) return;
            for (int i = 0; i < unique.Count; i++)
            {
                if (unique[i] == go) return;
            }
            unique.Add(go);
        }
    }
}
