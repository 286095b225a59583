/*
 * Counts rhythm timer ticks through an enemy's attack cycle and starts the pre-attack animation
 * shortly before each cycle ends. Start reads the sibling IAttackable and IAttackRetriever and
 * subscribes the counter to RhythmTimer ticks. It also restarts the countdown when a combo's first
 * turn begins or a command is canceled. OnDestroy removes all three listeners.
 */
using Assets.sources.character;
using Assets.sources.player.equipment;
using PataRoad.Core.Character;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using UnityEngine;



namespace Assets.sources.character.enemies
{
    public class AutoAttack : MonoBehaviour
    {
        [SerializeField]
        private int _delayTurn;
        [SerializeField]
        private int _startingDelay;
        private int _fullDelayTime;
        private IAttackable _target;

        protected IAttackRetriever _attackRetriever;

        private int _currentDelay;


        private void Start()
        {
            // Delay units are multiplied by four ticks: _delayTurn 2 gives (2+3)*4 = 20 ticks per
            // cycle.
            _fullDelayTime = (_delayTurn + 3) * 4;
            _target = GetComponent<IAttackable>();
            _attackRetriever = GetComponent<IAttackRetriever>();
            TurnCounter.OnFirstTurn.AddListener(ComboResetAttack);
            RhythmCommand.Current.OnCommandCanceled.AddListener(NonComboResetAttack);

            StartAttack();
        }

        private void StartAttack()
        {
            // The first countdown and every reset add the starting delay: _startingDelay 1 on top
            // of 20 gives 24 ticks.
            _currentDelay = _fullDelayTime + _startingDelay * 4;
            RhythmTimer.Current.OnTime.AddListener(CountAttack);
        }
        private void EndAttack()
        {

            if (RhythmTimer.Current != null)
                RhythmTimer.Current.OnTime.RemoveListener(CountAttack);
        }

        /// <summary>
        /// The count freezes while the target is dead. With 9 ticks left the pre-attack animation
        /// plays. At 0 the count restarts at _fullDelayTime, without the starting delay.
        /// </summary>
        private void CountAttack()
        {
            if (_target.IsDead)
                return;
            _currentDelay--;

            if (_currentDelay == 9)
                StartBeforeAttack();

            if (_currentDelay == 0)
            {
                _currentDelay = _fullDelayTime;
            }

        }

        void ComboResetAttack()
        {
            _currentDelay = _fullDelayTime + _startingDelay * 4;

        }

        void NonComboResetAttack()
        {
            _currentDelay = _fullDelayTime + _startingDelay * 4;

        }


        /// <summary>
        /// A null or empty move means no attack this cycle. Otherwise the animator plays the state
        /// named after the move plus "-before", such as "throw-before".
        /// </summary>
        void StartBeforeAttack()
        {
            if (_target.IsDead)
                return;
            var anim = _attackRetriever.GetAttackMove();
            if (!string.IsNullOrEmpty(anim))
                _attackRetriever.Animator.Play($"{anim}-before");


        }


        void End()
        {
            EndAttack();

            if (RhythmCommand.Current != null)
            {
                RhythmCommand.Current.OnCommandCanceled.RemoveListener(NonComboResetAttack);
            }

            if (RhythmTimer.Current != null)
            {
                TurnCounter.OnFirstTurn.RemoveListener(ComboResetAttack);
            }
        }

        void OnDestroy()
        {
            End();

        }

    }


}
