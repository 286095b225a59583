// Stand-in for Unity's Rigidbody2D (UnityEngine): marks a body for contacts; no gravity or dynamics.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyConstraints2D _constraints;

        public RigidbodyConstraints2D constraints { get => _constraints; set => _constraints = value; }
    }
}
