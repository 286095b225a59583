/*
 * Flying enemy that throws when the player is below it and nearby, and moves horizontally while
 * throwing. GetAttackMove decides whether to throw and starts or stops movement. Update then steps
 * either along MovingDirection or toward a point _attackDistance to the right of the player, and
 * DistanceCalculator keeps it clear of obstacles. Hit points fall only through TakeDamage, and Die
 * releases the vertical freeze so the body can fall.
 */
using Assets.sources.character.attacks;
using PataRoad.Core.Character;
using PataRoad.Core.Rhythm;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.sources.character.enemies.bird
{
    public class Bird : MonoBehaviour, ICharacter, IAttacker, IAttackable, IMover, IAttackRetriever
    {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private int _hitPoint;
        [SerializeField]
        private float _movementSpeed;
        [SerializeField]
        private AttackResistances _attackResistances;
        private bool _wasThrowing;

        [SerializeField]
        private ParticleSystem _throwing;
        [SerializeField]
        private float _attackDistance;

        private DistanceCalculator _distanceCalculator;


        [SerializeField]
        private LayerMask _layerMask;

        //_to be able to move
        private bool _moving;
        private bool _targetingPlayer;
        private const float _sight = 20;// periferic

        public Animator Animator => _animator;
        public int CurrentHitPoint { get; private set; }
        public bool IsDead { get; private set; }

        public AttackResistances Resistances => _attackResistances;

        public Vector2 MovingDirection { get; private set; }

        private void Start()
        {
            // The starting direction comes from the sign of the x scale, so a sprite flipped with
            // a negative scale starts facing left.
            MovingDirection = new Vector2(Mathf.Sign(transform.localScale.x), 0);
            _distanceCalculator = new(transform, GetComponent<Collider2D>(), this, _layerMask);
            CurrentHitPoint = _hitPoint;
        }



        /// <summary>
        /// Stops movement and particles, then clears only the Y freeze on the Rigidbody2D so the
        /// body can drop. Later damage is refused.
        /// </summary>
        public void Die()
        {
            IsDead = true;
            _moving = false;
            _throwing.Stop();
            GetComponent<Rigidbody2D>().constraints &= ~RigidbodyConstraints2D.FreezePositionY;
            _animator.Play("die");

        }

        private void DestroyThis()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Throws only if the player is strictly below and within _sight (20) units on each axis.
        /// For example, a bird at (0,10) and a player at (5,-5) are 15 apart vertically and 5
        /// horizontally, so the bird throws. Otherwise it stops moving and returns null.
        /// </summary>
        public string GetAttackMove()
        {
            //if player is in range
            if (!PlayerInfo.HasPlayer())
                return null;
            var playerPosition = PlayerInfo.PlayerTransform.position;
            if (playerPosition.y >= transform.position.y || playerPosition.y < transform.position.y - _sight || playerPosition.x < transform.position.x - _sight || playerPosition.x > transform.position.x + _sight)
            {
                _moving = false;
                return null;
            }
            _wasThrowing = !_wasThrowing;
            _moving = true;
            return "throw";

        }

        private void PlayThrowing()
        {
            _throwing.Play();
        }
        /// <summary>
        /// Always 1, so AttackTrigger uses its maximum damage and sets the offset &gt;= 1 display
        /// flag.
        /// </summary>
        public float GetAttackOffset()
        {
            return 1;
        }

        /// <summary>
        /// Returns true while alive, even for 0 damage. Hit points floor at 0, and dying is left to
        /// the caller.
        /// </summary>
        public bool TakeDamage(int damage)
        {
            if (!IsDead)
            {
                CurrentHitPoint = Mathf.Max(CurrentHitPoint - damage, 0);
                return true;
            }
            return false;
        }


        private void ChangeDirection()
        {
            _moving = true;
            _targetingPlayer = !_targetingPlayer;
            MovingDirection *= -1;
        }

        private void TowardsPlayer()
        {
            TargetPlayer();
            _moving = true;
        }

        private void TargetPlayer()
        {
            _targetingPlayer = true;
            AdjustDirectionToPlayer();
        }

        /// <summary>
        /// Returns false with no player. The bird goes left only when the player is more than
        /// _attackDistance to its left: with a distance of 3 and the bird at x 10, a player at x 6
        /// sends it left, while one at x 8 sends it right.
        /// </summary>
        private bool AdjustDirectionToPlayer()
        {
            if (!PlayerInfo.HasPlayer()) return false;

            if (PlayerInfo.PlayerTransform.position.x < transform.position.x - _attackDistance)
            {
                MovingDirection = Vector2.left;

            }
            else
            {
                MovingDirection = Vector2.right;
            }
            return true;
        }

        void Update()
        {

            if (_moving)
            {
                Vector2 newPosition;
                if (!_targetingPlayer)
                     newPosition= (Vector2)transform.position + _movementSpeed * Time.deltaTime * _distanceCalculator.MovingDirection;
                else
                {
                    if (!AdjustDirectionToPlayer()) return;
                    var target = transform.position;
                    target.x = PlayerInfo.PlayerTransform.position.x + _attackDistance;
                    newPosition = Vector2.MoveTowards(transform.position, target, _movementSpeed * Time.deltaTime);

                }

                // When blocked, targeting and movement stop, but this frame's step still happens,
                // clamped in both directions.
                if (!_distanceCalculator.CanGoForward())
                {
                    _targetingPlayer = false;
                    _moving = false;
                }

                newPosition.x = _distanceCalculator.GetSafeDistance(newPosition.x, true);

                transform.position = newPosition;
            }
        }

    }

}
