/*
 * Gets and sets renderScale on the active render pipeline asset by reflection, so no specific
 * pipeline type is referenced at compile time. GetPipeline prefers the quality level's pipeline
 * and falls back to the graphics-settings default. The PropertyInfo is looked up once and cached
 * in static fields. Both accessors degrade quietly, giving 1 or false, when there is no pipeline,
 * no such property, or reflection throws.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;

namespace ETModel
{
    /// <summary>
    /// Reads and writes URP renderScale through reflection.
    /// </summary>
    public static class UrpRenderScaleHelper
    {
        /// <summary>
        /// Set after the first lookup that has a non-null pipeline, even when the property was not
        /// found, so a failed lookup is never retried; a null pipeline leaves it unset.
        /// </summary>
        private static bool propertyResolved;
        private static PropertyInfo renderScaleProperty;

        public static float GetRenderScale()
        {
            RenderPipelineAsset pipeline = GetPipeline();
            PropertyInfo prop = ResolveRenderScaleProperty(pipeline);
            if (pipeline == null || prop == null)
            {
                return 1f;
            }
            try
            {
                object value = prop.GetValue(pipeline, null);
                // A property value of any other type falls through to the default of 1.
                if (value is float)
                {
                    return (float)value;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[UrpRenderScaleHelper] get failed: " + e.Message);
            }
            return 1f;
        }

        public static bool SetRenderScale(float scale)
        {
            RenderPipelineAsset pipeline = GetPipeline();
            PropertyInfo prop = ResolveRenderScaleProperty(pipeline);
            if (pipeline == null || prop == null)
            {
                return false;
            }
            try
            {
                // Example: 3 is written as 2 and 0.05 as 0.1; true means only that the setter did
                // not throw.
                prop.SetValue(pipeline, Mathf.Clamp(scale, 0.1f, 2f), null);
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[UrpRenderScaleHelper] set failed: " + e.Message);
                return false;
            }
        }

        private static RenderPipelineAsset GetPipeline()
        {
            RenderPipelineAsset pipeline = QualitySettings.renderPipeline;
            if (pipeline == null)
            {
                pipeline = GraphicsSettings.currentRenderPipeline;
            }
            return pipeline;
        }

        private static PropertyInfo ResolveRenderScaleProperty(RenderPipelineAsset pipeline)
        {
            if (propertyResolved)
            {
                return renderScaleProperty;
            }
            if (pipeline == null)
            {
                return null;
            }
            try
            {
                renderScaleProperty = pipeline.GetType().GetProperty("renderScale", BindingFlags.Public | BindingFlags.Instance);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("[UrpRenderScaleHelper] resolve failed: " + e.Message);
                renderScaleProperty = null;
            }
            propertyResolved = true;
            return renderScaleProperty;
        }
    }
}
