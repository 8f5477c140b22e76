// Stand-in for Unity's Camera and GeometryUtility.CalculateFrustumPlanes: a camera's projection settings,
// screen-to-world mapping and frustum planes; nothing is rendered.
namespace UnityEngine
{
    /// <summary>A camera: where it looks from and how it projects.</summary>
    public partial class Camera : Behaviour
    {
        public bool allowHDR { get; set; } = true;

        /// <summary>True for a flat projection (a host sets it up with the scene, as for a UI camera).</summary>
        public bool orthographic { get; set; }

        internal float fieldOfView { get; } = 60f;

        internal float nearClipPlane { get; } = 0.3f;

        internal float farClipPlane { get; } = 1000f;

        internal float orthographicSize { get; } = 5f;

        internal float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        /// <summary>The shader set by <see cref="SetReplacementShader"/> (null when none).</summary>
        public Shader replacementShader { get; private set; }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        /// <summary>
        /// The world point at screen pixel (x, y) and <c>z</c> world units in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            Vector3 local = new Vector3(nx * halfH * aspect, ny * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public void SetReplacementShader(Shader shader, string replacementTag) => replacementShader = shader;

        public void ResetReplacementShader() => replacementShader = null;
    }

    /// <summary>Geometry helpers for cameras.</summary>
    public static class GeometryUtility
    {
        /// <summary>
        /// Fills <paramref name="planes"/> with the camera's six frustum planes (left, right, bottom, top, near,
        /// far), normals pointing inward.
        /// </summary>
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position;
            Vector3 fwd = t.rotation * Vector3.forward;
            Vector3 right = t.rotation * Vector3.right;
            Vector3 up = t.rotation * Vector3.up;
            float halfV = camera.orthographic ? camera.orthographicSize : Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfH = halfV * camera.aspect;
            if (camera.orthographic)
            {
                planes[0] = new Plane(right, pos - right * halfH);
                planes[1] = new Plane(-right, pos + right * halfH);
                planes[2] = new Plane(up, pos - up * halfV);
                planes[3] = new Plane(-up, pos + up * halfV);
            }
            else
            {
                planes[0] = new Plane(Vector3.Cross(up, fwd - right * halfH).normalized, pos);
                planes[1] = new Plane(Vector3.Cross(fwd + right * halfH, up).normalized, pos);
                planes[2] = new Plane(Vector3.Cross(fwd - up * halfV, right).normalized, pos);
                planes[3] = new Plane(Vector3.Cross(right, fwd + up * halfV).normalized, pos);
            }
            planes[4] = new Plane(fwd, pos + fwd * camera.nearClipPlane);
            planes[5] = new Plane(-fwd, pos + fwd * camera.farClipPlane);
        }
    }
}
