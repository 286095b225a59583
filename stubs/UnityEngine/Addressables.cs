// Stand-in for Unity's Addressables (package Addressables): just what the game's scripts call.
// Loads complete at once with the assets the host registered under the keys (labels).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public enum MergeMode
        {
            None = 0,
            UseFirst = 0,
            Union = 1,
            Intersection = 2
        }

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(object key, Action<T> callback = null)
        {
            return LoadAssetsAsync(key as IEnumerable<string> ?? new[] { (string)key }, callback, MergeMode.Union);
        }

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(IEnumerable keys, Action<T> callback, MergeMode mode)
        {
            IEnumerable<T> result = null;
            foreach (string key in keys)
            {
                var assets = Host.Assets(key).OfType<T>();
                result = result == null ? assets
                    : mode == MergeMode.Union ? result.Union(assets)
                    : mode == MergeMode.Intersection ? result.Intersect(assets)
                    : result;
            }
            var list = (result ?? Enumerable.Empty<T>()).ToList();
            foreach (var asset in list)
                callback?.Invoke(asset);
            return new AsyncOperationHandle<IList<T>>(list);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<T>
    {
        internal AsyncOperationHandle(T result)
        {
            Result = result;
        }

        public T Result { get; }

        // Always complete, so a handler runs as soon as it is added.
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add { value(this); }
            remove { }
        }
    }
}
