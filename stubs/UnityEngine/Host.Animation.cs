// Stand-in host calls for the animation part: give an Animator its clips.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Adds a clip: its length, the state played at its end (it loops when null or itself) and its
        /// animation events, each a time and a method sent to the animator's object. The first clip is
        /// the default state.
        /// </summary>
        public static void AddClip(Animator animator, string name, float length, string next = null, params (float time, string method)[] events)
        {
            animator.AddClip(new Animator.Clip
            {
                name = name,
                length = length,
                next = next,
                eventTimes = System.Array.ConvertAll(events, e => e.time),
                eventMethods = System.Array.ConvertAll(events, e => e.method),
            });
        }
    }
}
