// Stand-in for Unity's LayerMask (UnityEngine): built-in layers plus the game's, read from Layers.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static Dictionary<string, int> _layers;

        [SerializeField] private int _mask;

        public int value { get => _mask; set => _mask = value; }

        public static implicit operator int(LayerMask mask) => mask._mask;

        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };

        public static int NameToLayer(string layerName)
        {
            if (_layers == null)
            {
                // Unity's built-in layers; the project's own ones ship as "number name" lines.
                var layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                // A missing Layers.txt throws on the first lookup; Unity reads no such file.
                foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Layers.txt")))
                {
                    int space = line.IndexOf(' ');
                    if (space > 0)
                        layers[line.Substring(space + 1).Trim()] = int.Parse(line.Substring(0, space));
                }
                _layers = layers;
            }
            return _layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
