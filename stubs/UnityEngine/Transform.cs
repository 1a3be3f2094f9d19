// Stand-in for UnityEngine.Transform and RectTransform: a 2D hierarchy of position, rotation about
// the z axis and scale. The UI's layout is the renderer's work, so a RectTransform's rect is its size.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        float localAngle;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform GetChild(int index) => children[index];

        float WorldAngle => localAngle + (parentTransform is null ? 0 : parentTransform.WorldAngle);

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, WorldAngle);
            // Only the z angle is kept, here as in localRotation and Rotate; Unity's transform
            // also turns about x and y.
            set => localAngle = value.eulerAngles.z - (parentTransform is null ? 0 : parentTransform.WorldAngle);
        }

        public Quaternion localRotation { get => Quaternion.Euler(0, 0, localAngle); set => localAngle = value.eulerAngles.z; }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 up => Turn(new Vector3(0, 1, 0), WorldAngle);

        public void Rotate(Vector3 eulers) => localAngle += eulers.z;

        public Vector3 TransformPoint(Vector3 point) => position + Turn(Vector3.Scale(lossyScale, point), WorldAngle);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Turn(point - position, -WorldAngle);
            var s = lossyScale;
            return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            float worldAngle = WorldAngle;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                localAngle = worldAngle - (p is null ? 0 : p.WorldAngle);
                var s = p is null ? new Vector3(1, 1, 1) : p.lossyScale;
                localScale = new Vector3(worldScale.x / s.x, worldScale.y / s.y, worldScale.z / s.z);
            }
            Host.ActiveChanged(gameObject, was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }
}
