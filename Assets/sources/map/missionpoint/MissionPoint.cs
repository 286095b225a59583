/*
 * Tracks whether a mission has finished and whether it succeeded. Init hands this point to every
 * MissionPointTrigger in the scene. A trigger marks the mission done, and later reports success so
 * the success event fires with its transform.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.sources.map.missionpoint
{
    public class MissionPoint : MonoBehaviour
    {
        [SerializeField] private UnityEvent _onMissionDone;
        [SerializeField] private UnityEvent<Transform> _onMissionSuccess;
        
        public bool IsMissionDone { get; private set; }
        public bool IsMissionSuccess { get; private set; }

        public void Init()
        {
            foreach (var trigger in FindObjectsOfType<MissionPointTrigger>())
                trigger.Init(this);
        }
        
        /// <summary>
        /// Only the first call has any effect, so the done event fires once and the first outcome
        /// sticks. Listeners run before the flags are set, so they still see IsMissionDone as
        /// false.
        /// </summary>
        public void MarkAsDone(bool success)
        {
            if (IsMissionDone)
                return;

            _onMissionDone.Invoke();
            IsMissionDone = true;
            IsMissionSuccess = success;
        }

        public void FailMission()
        {
            if (IsMissionDone)
                return;

            MarkAsDone(false);
        }
        
        /// <summary>
        /// The success event fires only if the stored outcome is success, so after a failure this
        /// call does nothing.
        /// </summary>
        public void SuccessMission(MissionPointTrigger sender)
        {
            if (!IsMissionDone)
                MarkAsDone(true);
            
            if(IsMissionSuccess)
                _onMissionSuccess.Invoke(sender.transform);
        }
    }
}
