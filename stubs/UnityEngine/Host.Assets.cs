// Stand-in host calls for Addressables: the assets the editor would have under each label.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        private static Dictionary<string, List<Object>> _assets;

        public static void RegisterAsset(string label, Object asset)
        {
            if (_assets == null)
            {
                _assets = new Dictionary<string, List<Object>>();
                Action clear = null;
                clear = () =>
                {
                    _assets = null;
                    Resetting -= clear;
                };
                Resetting += clear;
            }
            if (!_assets.TryGetValue(label, out var list))
                _assets[label] = list = new List<Object>();
            list.Add(asset);
        }

        internal static IEnumerable<Object> Assets(string label)
        {
            return _assets != null && _assets.TryGetValue(label, out var list) ? list.ToList() : Enumerable.Empty<Object>();
        }
    }
}
