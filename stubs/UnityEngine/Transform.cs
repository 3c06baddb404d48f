// Stand-in for the Unity engine (Transform, RectTransform): headless, only the members the project calls.
// World position is the parent's position plus the local position; rotation is kept as Euler angles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos, localEuler, scale = Vector3.one;

        internal Transform() { }

        internal virtual void CopyFrom(Transform s)
        {
            localPos = s.localPos;
            localEuler = s.localEuler;
            scale = s.scale;
        }

        static Vector3 Norm(Vector3 e)
        {
            return new Vector3(((e.x % 360f) + 360f) % 360f, ((e.y % 360f) + 360f) % 360f, ((e.z % 360f) + 360f) % 360f);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 position
        {
            // World position here is only the parent's world position plus the local position, so
            // parent rotation and scale are ignored, whereas Unity applies both.
            get { return parentT == null ? localPos : parentT.position + localPos; }
            set { localPos = parentT == null ? value : value - parentT.position; }
        }
        public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = Norm(value); } }
        internal Vector3 eulerAngles
        {
            get { return parentT == null ? localEuler : Norm(parentT.eulerAngles + localEuler); }
            set { localEuler = Norm(parentT == null ? value : value - parentT.eulerAngles); }
        }
        public Vector3 localScale { get { return scale; } set { scale = value; } }

        public Transform parent { get { return parentT; } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) { EngineHost.Reparent(this, p, worldPositionStays); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        void MoveSibling(bool first)
        {
            List<Transform> s = parentT != null ? parentT.children : EngineHost.RootList(go);
            s.Remove(this);
            s.Insert(first ? 0 : s.Count, this);
        }
        public void SetAsFirstSibling() { MoveSibling(true); }
        public void SetAsLastSibling() { MoveSibling(false); }

        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
        /// <summary>
        /// Angles are added straight onto the local Euler angles, whereas Unity composes the
        /// rotation as a quaternion.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { localEulerAngles = localEuler + new Vector3(xAngle, yAngle, zAngle); }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 size;

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            if (s is RectTransform r) size = r.size;
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
    }
}
