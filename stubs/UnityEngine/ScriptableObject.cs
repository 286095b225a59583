// Stand-in for Unity's ScriptableObject (UnityEngine): just what the game's scripts call.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.Fill(instance, 0);
            Host.Call(instance, "Awake");
            Host.Call(instance, "OnEnable");
            return instance;
        }
    }
}
