// Stand-in for Unity's UnityEngine.Ray: origin and normalized direction.

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        /// <summary>
        /// These are read-only here, while Unity's Ray also lets origin and direction be set.
        /// </summary>
        public Vector3 origin => m_Origin;
        public Vector3 direction => m_Direction;
        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
        public override string ToString() => "Origin: " + m_Origin + ", Dir: " + m_Direction;
    }
}
