// Stand-in for Unity's engine (no drawing): UnityEngine.Camera — orthographic and perspective projection over
// the Screen size (screen pixels from the bottom left), for ScreenPointToRay, ScreenToWorldPoint and
// WorldToScreenPoint; Camera.main is the first enabled camera tagged "MainCamera" on an active object.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_NearClipPlane = 0.3f;

        public static Camera main =>
            EngineLoop.Objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy)
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }   // half the view height
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }                  // vertical, degrees
        public float aspect => (float)Screen.width / Screen.height;

        // Camera space: x right, y up, z forward (distance from the camera).
        Vector3 ScreenToCamera(Vector3 p)
        {
            float nx = 2f * p.x / Screen.width - 1f, ny = 2f * p.y / Screen.height - 1f;
            float halfH = m_Orthographic ? m_OrthographicSize : p.z * (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            return new Vector3(nx * halfH * aspect, ny * halfH, p.z);
        }
        Vector3 CameraToWorld(Vector3 c) => transform.position + transform.rotation * c;

        public Vector3 ScreenToWorldPoint(Vector3 position) => CameraToWorld(ScreenToCamera(position));

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var near = CameraToWorld(ScreenToCamera(new Vector3(pos.x, pos.y, m_NearClipPlane)));
            var dir = m_Orthographic ? transform.forward : (near - transform.position).normalized;
            return new Ray(near, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = m_Orthographic ? m_OrthographicSize : c.z * (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            if (halfH == 0f) halfH = 1e-6f;
            return new Vector3((c.x / (halfH * aspect) + 1f) * 0.5f * Screen.width, (c.y / halfH + 1f) * 0.5f * Screen.height, c.z);
        }
    }
}
