// Stand-in for Unity's coroutines and yield instructions (UnityEngine): just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        /// <summary>
        /// A handler added after the operation is done runs at once.
        /// </summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value(this);
                else
                    _completed += value;
            }
            remove => _completed -= value;
        }

        protected internal void Complete()
        {
            isDone = true;
            _completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> _running = new();

        private readonly Behaviour _owner;
        private readonly IEnumerator _routine;
        private object _wait;
        private float _until;
        private int _frame;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            _running.Add(this);
            Next();
        }

        /// <summary>
        /// Any other yielded value, null included, resumes on the next frame. This stub has no
        /// other waits, so a yield instruction that Unity times differently, such as one tied to
        /// the end of the frame or to fixed update, also waits just one frame here.
        /// </summary>
        private bool Ready => Time.frameCount > _frame && _wait switch
        {
            Coroutine c => c._done,
            AsyncOperation o => o.isDone,
            WaitForSeconds => Time.time >= _until,
            _ => true
        };

        private void Next()
        {
            if (!_routine.MoveNext())
            {
                _done = true;
                foreach (var waiting in _running.ToArray())
                {
                    if (waiting._wait == this && !waiting._done)
                        waiting.Next();
                }
                return;
            }
            _wait = _routine.Current;
            _frame = Time.frameCount;
            if (_wait is WaitForSeconds w)
                _until = Time.time + w._seconds;
            else if (_wait is IEnumerator nested)
                _wait = ((MonoBehaviour)_owner).StartCoroutine(nested);
        }

        internal static void StepAll()
        {
            foreach (var c in _running.ToArray())
            {
                if (!c._done && c.Ready)
                    c.Next();
            }
            _running.RemoveAll(c => c._done);
        }

        internal static void StopAll(Behaviour owner)
        {
            foreach (var c in _running)
            {
                if (ReferenceEquals(c._owner, owner))
                    c._done = true;
            }
        }

        internal static void Clear() => _running.Clear();
    }
}
