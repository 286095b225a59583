/*
 * A WeakTileLoader that wears tiles down by turn instead of by step. Stepping on a cell records
 * it, and the first step starts a listener on TurnCounter.OnTurn. From then on, each turn moves
 * every recorded cell one phase on, even after the player has left it. Once every tracked cell is
 * waiting to be deleted, the turn listener is removed.
 */
using System.Collections.Generic;
using PataRoad.Core.Rhythm.Command;
using UnityEngine;

namespace Assets.sources.map.tiles
{
    public class TimerTileLoader : WeakTileLoader
    {
        private bool _turnActive;
        private readonly List<Vector3Int> _stepped = new List<Vector3Int>();

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Unlike the base class, cleanup is not run here; it runs in UpdateAll after each turn's
        /// updates.
        /// </summary>
        protected override void OnCollisionStay2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag("Attack"))
                return;

            CheckCollision();
        }

        private void UpdateAll()
        {
            if (!_turnActive)
                return;

            // DestroyTile only queues positions, so _stepped is not changed during this loop;
            // Cleanup removes them once the loop ends.
            foreach (var position in _stepped)
                UpdateTile(position);

            Cleanup();
        }

        /// <summary>
        /// The phase does not change here, unlike the base class; the first phase change comes on
        /// the next turn.
        /// </summary>
        protected override void OnTileEnter(Vector3Int point)
        {
            _currentStay.Add(point);

            AddToDictionary(point);

            if (!_stepped.Contains(point))
                _stepped.Add(point);

            Activate();
        }

        protected override void DestroyTile(Vector3Int position)
        {
            base.DestroyTile(position);

            // With two stepped cells both destroyed on one turn, _weakTiles has 2 entries and
            // _deletionCandidate has 2, so the listener is removed.
            if (_weakTiles.Count <= _deletionCandidate.Count)
                StopActivation();
        }

        private void Activate()
        {
            if (_turnActive)
                return;

            // The _turnActive flag keeps a second step from adding UpdateAll to OnTurn twice.
            TurnCounter.OnTurn.AddListener(UpdateAll);
            _turnActive = true;
        }

        private void StopActivation()
        {
            if (!_turnActive)
                return;

            TurnCounter.OnTurn.RemoveListener(UpdateAll);
            _turnActive = false;
        }

        /// <summary>
        /// A cleaned-up cell also leaves this class's own lists, so it is never advanced again.
        /// </summary>
        protected override void CleanupEach(Vector3Int position)
        {
            base.CleanupEach(position);
            _stepped.Remove(position);
            _currentStay.Remove(position);
        }
    }
}
