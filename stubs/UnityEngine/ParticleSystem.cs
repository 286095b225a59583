// Stand-in for Unity's ParticleSystem (UnityEngine): plays for its duration, then sends OnParticleSystemStopped.
namespace UnityEngine
{
    /// <summary>
    /// Unity's ParticleSystem derives from Component, not from Behaviour.
    /// </summary>
    public class ParticleSystem : Behaviour
    {
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration
            {
                get => _system._duration;
                set => _system._duration = value;
            }
        }

        [SerializeField] private float _duration = 5f;
        private float _elapsed;

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
            _elapsed = 0;
            Host.Log($"particles {name} played");
        }

        public void Stop()
        {
            if (!isPlaying)
            {
                return;
            }
            isPlaying = false;
            Host.Log($"particles {name} stopped");
            // Unity sends this only when stopAction is Callback, and here every stop sends it.
            gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
        }

        private void Update()
        {
            if (isPlaying)
            {
                _elapsed += Time.deltaTime;
                if (_elapsed >= _duration)
                {
                    Stop();
                }
            }
        }
    }
}
