// Stand-in for Unity's Transform and RectTransform (UnityEngine): just what the game's scripts call.
// A child keeps its local position; parent scale and rotation are not applied to children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> _children = new();
        private Transform _parent;
        private Vector3 _eulerAngles;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Vector3 eulerAngles
        {
            get => _eulerAngles;
            set => _eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent is null ? this : _parent.root;

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
                position = world;
            if (p is not null)
                gameObject.SetScene(p.gameObject._scene);
            gameObject.Sync();
        }

        private static float Wrap(float angle) => (angle % 360 + 360) % 360;

        /// <summary>
        /// Hands place, hierarchy and state to the transform that replaces this one (a RectTransform).
        /// </summary>
        internal void MoveTo(Transform t)
        {
            t.localPosition = localPosition;
            t.localScale = localScale;
            t._eulerAngles = _eulerAngles;
            t._parent = _parent;
            t._children = _children;
            foreach (var child in _children)
                child._parent = t;
            if (_parent is not null)
                _parent._children[_parent._children.IndexOf(this)] = t;
            gameObject._components[0] = t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// Equal to localPosition here; Unity measures it from the anchor reference point instead.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Always centred, as if the pivot were (0.5, 0.5); Unity's rect moves with the pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
