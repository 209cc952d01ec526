// Stand-in for UnityEngine's Transform and RectTransform: not the engine. Positions are world
// positions; moving a transform moves its children with it. Rotation and scale are kept but do not
// reach the children.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _position;

        public Transform parent { get; private set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return _position; }
            set
            {
                Vector3 delta = value - _position;
                foreach (var t in Walk())
                {
                    t._position += delta;
                }
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = new Quaternion { eulerAngles = value }; }
        }

        public Vector3 forward
        {
            get
            {
                Vector3 e = eulerAngles * (Mathf.PI / 180f);
                return new Vector3(Mathf.Sin(e.y) * Mathf.Cos(e.x), -Mathf.Sin(e.x), Mathf.Cos(e.y) * Mathf.Cos(e.x));
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        internal List<Transform> Siblings
        {
            get { return parent != null ? parent.children : Engine.roots; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Keeps the world position; an object that comes into an active hierarchy awakes.</summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            Siblings.Remove(this);
            parent = newParent;
            Siblings.Add(this);
            if (!was && gameObject.activeInHierarchy)
            {
                Engine.Awaken(gameObject);
            }
        }

        public int GetSiblingIndex()
        {
            return Siblings.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>This transform and its descendants, in drawing order.</summary>
        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (var child in children.ToList())
            {
                foreach (var t in child.Walk())
                {
                    yield return t;
                }
            }
        }
    }

    /// <summary>A transform with a size, centred on its position; the UI raycast tests it.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        internal bool Holds(Vector2 point)
        {
            return Mathf.Abs(point.x - position.x) <= sizeDelta.x / 2 && Mathf.Abs(point.y - position.y) <= sizeDelta.y / 2;
        }
    }
}
