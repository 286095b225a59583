/*
 * Scroll list entry holding one music set, where a null set, such as the leading default entry, is
 * named Default.
 */
using Assets.sources.ui.scroll;
using PataRoad.Core.Rhythm;
using UnityEngine;

namespace Assets.sources.levels.music
{
    public class MusicScrollElementData : MonoBehaviour, IInputScrollElementData<MusicSetModel>
    {
        public MusicSetModel Data { get; set; }

        public string Name => Data?.Name ?? "Default";
    }
}
