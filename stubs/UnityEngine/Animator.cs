// Stand-in for Unity's Animator (UnityEngine): plays host-given clips, sends their animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        internal class Clip
        {
            public string name;
            public float length;
            public string next;
            public float[] eventTimes;
            public string[] eventMethods;
        }

        [SerializeField] private List<Clip> _clips = new List<Clip>();
        private Clip _current;
        private float _time;
        private bool _startDefault;

        internal void AddClip(Clip clip) => _clips.Add(clip);

        public void Play(string stateName)
        {
            _startDefault = false;
            Clip clip = _clips.Find(c => c.name == stateName);
            if (clip != null && clip == _current)
            {
                return;
            }
            Host.Log($"{name} animation: {stateName}");
            if (clip != null)
            {
                _current = clip;
                _time = 0;
            }
        }

        /// <summary>
        /// Only logs here; Unity's Animator stores the parameter, which can drive state
        /// transitions.
        /// </summary>
        public void SetInteger(string name, int value) => Host.Log($"{this.name} animation {name} = {value}");

        private void OnEnable()
        {
            _current = null;
            _startDefault = true;
        }

        private void Update()
        {
            if (_startDefault && _clips.Count > 0)
            {
                Play(_clips[0].name);
            }
            Clip clip = _current;
            if (clip == null)
            {
                return;
            }
            float from = _time;
            _time += Time.deltaTime;
            bool ended = _time >= clip.length;
            for (int i = 0; i < clip.eventTimes.Length; i++)
            {
                float t = clip.eventTimes[i];
                if (t >= from && (t < _time || ended && t <= clip.length))
                {
                    // A missing receiver is skipped silently here; Unity logs an error for an
                    // animation event that has no receiver.
                    gameObject.SendMessage(clip.eventMethods[i], null, SendMessageOptions.DontRequireReceiver);
                    if (_current != clip)
                    {
                        return;
                    }
                }
            }
            if (ended)
            {
                _time = 0;
                if (clip.next != null && clip.next != clip.name)
                {
                    _current = null;
                    Play(clip.next);
                }
            }
        }
    }
}
