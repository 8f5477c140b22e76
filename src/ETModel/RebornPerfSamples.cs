/*
 * Profiler helpers that fall back to "REBORN.Unnamed" when given an empty name. BeginLocal creates
 * one CustomSampler per name, caches it and pushes it onto a fixed stack. EndLocal pops the stack
 * and never takes the depth below zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

namespace ETModel
{
    public static class RebornPerfSamples
    {
        static readonly Dictionary<string, CustomSampler> samplers = new Dictionary<string, CustomSampler>(32);

        const int MaxDepth = 128;
        static readonly CustomSampler[] stack = new CustomSampler[MaxDepth];
        static int depth;

        public static void Begin(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "REBORN.Unnamed";
            }
        }

        public static void End()
        {
        }

        public static void BeginLocal(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = "REBORN.Unnamed";
            }

            CustomSampler sampler;
            if (!samplers.TryGetValue(name, out sampler))
            {
                sampler = CustomSampler.Create(name, false);
                samplers.Add(name, sampler);
            }

            // Past 128 levels of nesting the depth is still counted but the sampler is not stored,
            // so the matching EndLocal calls keep the count balanced.
            if (depth < MaxDepth)
            {
                stack[depth] = sampler;
            }

            ++depth;
        }

        public static void EndLocal()
        {
            if (depth <= 0)
            {
                return;
            }

            --depth;
        }
    }
}
