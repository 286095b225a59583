/*
 * Marks its MissionPoint as a success when something enters its 2D trigger, and plays a particle
 * effect. Once that effect stops, it reports success with its own transform. Init must run first,
 * or both callbacks throw on the null references.
 */
using UnityEngine;

namespace Assets.sources.map.missionpoint
{
    public class MissionPointTrigger : MonoBehaviour
    {
        private ParticleSystem _effect;
        private MissionPoint _missionPoint;

        internal void Init(MissionPoint parent)
        {
            _missionPoint = parent;
            _effect = GetComponent<ParticleSystem>();
        }
        
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (_missionPoint.IsMissionDone)
                return;

            _effect.Play();
            _missionPoint.MarkAsDone(true);
        }

        /// <summary>
        /// Unity only sends this if the particle system's stop action is set to Callback.
        /// </summary>
        private void OnParticleSystemStopped()
        {
            if (_missionPoint.IsMissionSuccess)
                _missionPoint.SuccessMission(this);
        }
    }
}
