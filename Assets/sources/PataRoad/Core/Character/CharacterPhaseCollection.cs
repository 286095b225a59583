/*
 * Stores a serialized sprite list and an optional health color gradient, and returns a sprite by
 * index, clamping out-of-range indexes to the first or last sprite.
 */
using UnityEngine;

namespace PataRoad.Core.Character
{
    [System.Serializable]
    public class CharacterPhaseCollection
    {
        [SerializeField]
        Sprite[] _images;

        [SerializeField]
        [Tooltip("this overwrites default color over health")]
        private Gradient _colorOverHealth;

        public int Length => _images.Length;
        public Gradient ColorOverHealth => _colorOverHealth;

        /// <summary>
        /// Clamps instead of throwing. With three images, Resolve(-2) returns element 0 and
        /// Resolve(5) returns element 2. The array needs at least one image.
        /// </summary>
        public Sprite Resolve(int index)
        {
            if (index < 0)
            {
                return _images[0];
            }

            if (index >= Length)
            {
                return _images[Length - 1];
            }

            return _images[index];

        }
    }
}
