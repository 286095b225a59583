/*
 * Brings together the shared combat and movement helpers. AttackTrigger damages an attackable once
 * when it enters the trigger, while StayTrigger tracks attackables inside the trigger and hits
 * them on each rhythm tick. Both route hits through DamageCalculator, which applies resistances,
 * kills and damage display. DistanceCalculator builds on GroundingCalculator, adding box casts
 * that keep movers from passing into obstacles. PlayerInfo holds static player state that persists
 * until Clear, and RotationLimiter clamps z rotation every frame.
 */
using Assets.sources.character;
using Assets.sources.character.attacks;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.sources.player.equipment
{
    public class AttackTrigger : MonoBehaviour
    {

        /// <summary>
        /// When set, Start leaves the holder empty. SetHolder must then be called, or every
        /// collision is ignored.
        /// </summary>
        [SerializeField]
        private bool _manualHolderInit;
        private IAttacker _holder;
        [SerializeField]
        private AttackType _attackType;
        [SerializeField]
        private bool _melee;
        [SerializeField]
        private float _minDamage;
        [SerializeField]
        private float _maxDamage;
        private bool _isPlayer;

        protected virtual void Start()
        {

            if (!_manualHolderInit)
                SetHolder(GetComponentInParent<IAttacker>());
        }
        /// <summary>
        /// The holder must be a MonoBehaviour, because the cast result is dereferenced to read the
        /// Player tag.
        /// </summary>
        public void SetHolder(IAttacker holder)
        {
            _holder = holder;
            _isPlayer = (_holder as MonoBehaviour).gameObject.CompareTag("Player");
        }

        protected virtual void OnTriggerEnter2D(Collider2D collision)
        {
            // Colliders tagged "Attack" are skipped so weapons don't hit each other.
            // GetComponentInParent lets a child collider stand for its owner.
            if (_holder == null || collision.CompareTag("Attack"))
                return;

            IAttackable target = collision.GetComponentInParent<IAttackable>();
            if (target != null)
            {
                DealDamage(target, collision.ClosestPoint(transform.position));
            }
        }

        protected void DealDamage(IAttackable attackTarget, Vector3 point)
        {
            if (_holder == null)
                return;
            // The offset interpolates damage: min 10, max 20 and offset 0.5 give 15. An offset of
            // 1 or more also sets the display flag.
            float attackOffset = _holder.GetAttackOffset();


            DamageCalculator.DealDamage(
                new AttackModel(_holder, _attackType, Mathf.Lerp(_minDamage, _maxDamage, attackOffset), _melee),
                new AttackDisplayModel(point, _isPlayer, attackOffset >= 1),
                attackTarget);
        }
    }

    /// <summary>
    /// Collects the attackables inside the trigger and damages each one on every RhythmTimer tick,
    /// instead of once on entry.
    /// </summary>
    public class StayTrigger : AttackTrigger
    {
        private readonly List<IAttackable> _attackTargets = new();
        private readonly List<IAttackable> _removalTargets = new();
        protected override void Start()
        {
            base.Start();
            // RhythmTimer.Current must exist by the time Start runs.
            RhythmTimer.Current.OnTime.AddListener(Attack);
        }

        protected override void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Attack"))
                return;

            IAttackable target = collision.GetComponentInParent<IAttackable>();
            // The Contains check keeps each target listed only once, even when it has several
            // colliders.
            if (target != null && !_attackTargets.Contains(target))
            {
                _attackTargets.Add(target);
            }
        }

        private void Attack()
        {
            // Removals go into a second list because changing _attackTargets inside its own
            // foreach would throw.
            _removalTargets.Clear();
            foreach (IAttackable target in _attackTargets)
            {
                // Live targets are hit at their transform position; dead or null ones are dropped
                // from the list.
                if (target != null && !target.IsDead)
                    DealDamage(target, (target as MonoBehaviour).transform.position);
                else
                {
                    _removalTargets.Add(target);
                }
            }

            foreach (IAttackable removal in _removalTargets)
            {
                _attackTargets.Remove(removal);
            }
        }
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.CompareTag("Attack"))
                return;


            IAttackable target = collision.GetComponentInParent<IAttackable>();

            if (target != null && _attackTargets.Contains(target))
            {
                _attackTargets.Remove(target);
            }

        }
        /// <summary>
        /// Unsubscribing stops the timer from calling into a destroyed trigger; this is skipped
        /// when the timer is already gone.
        /// </summary>
        private void OnDestroy()
        {
            if (RhythmTimer.Current != null)
                RhythmTimer.Current.OnTime.RemoveListener(Attack);
        }
    }
}

namespace Assets.sources.character
{
    public static class DamageCalculator
    {
        /// <summary>
        /// Scales damage by the target's resistance multiplier and rounds it: 15 damage at 1.5
        /// gives 22.5, which rounds to even as 22. Die is called whenever hit points end at 0 or
        /// below, even if TakeDamage refused the hit. The number shows only for accepted hits, and
        /// dead targets return false untouched.
        /// </summary>
        public static bool DealDamage(AttackModel attackModel, AttackDisplayModel displayModel, IAttackable target)
        {
            if (!target.IsDead)
            {
                int finalDamage = Mathf.RoundToInt(target.Resistances.GetMultiplier(attackModel.AttackType) * attackModel.Damage);
                bool damaged = target.TakeDamage(finalDamage);


                if (target.CurrentHitPoint <= 0)
                    target.Die();

                if (damaged)
                    DamageDisplay.DisplayDamage(finalDamage, displayModel);

                return damaged;


            }
            return false;
        }
    }
    /// <summary>
    /// Adds a horizontal box cast in the mover's direction, used to find obstacles and to clamp
    /// positions so the collider stops short of them.
    /// </summary>
    public class DistanceCalculator : GroundingCalculator
    {
        private Vector2 _raycastSize;
        private LayerMask _layerMask;
        private readonly bool _mustIgnoreSelf;
        private readonly int _selfLayer;
        private readonly int _noRayCastLayer;
        private readonly IMover _mover;

        public Vector2 MovingDirection => _mover.MovingDirection;

        public DistanceCalculator(Transform self, Collider2D collider, IMover mover, LayerMask layerMask) : base(self, collider)
        {
            _mover = mover;
            _layerMask = layerMask;
            // The cast box is 10% of the collider's width and 80% of its height, a thin slice
            // instead of the whole body.
            _raycastSize = new Vector2(collider.bounds.size.x * 0.1f, collider.bounds.size.y * 0.8f);
            _selfLayer = self.gameObject.layer;
            _noRayCastLayer = LayerMask.NameToLayer("Ignore Raycast");
            // True when the mask includes this object's own layer. The object then switches to
            // Ignore Raycast during casts so it can't hit itself.
            _mustIgnoreSelf = layerMask == (layerMask | (1 << _selfLayer));
        }

        /// <summary>
        /// Pads the collider size by sizeOffset, then rebuilds the cast box, half size and overlap
        /// area, replacing the values set earlier.
        /// </summary>
        public DistanceCalculator(Transform self, Collider2D collider, Vector2 sizeOffset, IMover mover, LayerMask layerMask)
                : this(self, collider, mover, layerMask)
        {
            Vector2 scaledSize = collider.bounds.size + (Vector3)sizeOffset;
            _raycastSize = new Vector2(scaledSize.x * 0.1f, scaledSize.y * 0.8f);
            _halfSize = scaledSize / 2;
            _overlapSize = new Vector2(-scaledSize.x * 0.4f, scaledSize.y * 0.1f);
        }


        public RaycastHit2D GetHitFromForward()
        {
            return GetHit(true);
        }



        /// <summary>
        /// Casts from the leading edge, at the center plus half the width, for half a width ahead
        /// or behind. The layer is restored before returning.
        /// </summary>
        private RaycastHit2D GetHit(bool forward = true)
        {
            SwitchToNoRaycast();
            Vector2 dir = forward ? MovingDirection : -MovingDirection;

            RaycastHit2D hit = Physics2D.BoxCast(
                _center + (_halfSize.x * dir), _raycastSize, 0, dir,
                _halfSize.x, _layerMask);
            EndNoRaycast();
            return hit;
        }
        private void SwitchToNoRaycast()
        {
            if (_mustIgnoreSelf)
                _self.gameObject.layer = _noRayCastLayer;
        }
        private void EndNoRaycast()
        {
            if (_mustIgnoreSelf)
                _self.gameObject.layer = _selfLayer;
        }


        /// <summary>
        /// Returns sample unchanged when nothing is hit. After a hit, it snaps to whole units and
        /// pulls back behind the safe point. For example, moving right toward Ground at x 10 with
        /// half width 0.5 gives safe x 9.4: a sample of 9.7 becomes 9, and 8.3 becomes 8.
        /// </summary>
        public float GetSafeDistance(float sample, bool bidirectional = false)
        {
            float GetSafeDistanceInDirection(RaycastHit2D hit, bool forward)
            {
                Vector2 dir = forward ? MovingDirection : -MovingDirection;
                // Ground keeps an extra 0.1 gap; other colliders get none.
                float tollerance = hit.collider.CompareTag("Ground") ? 0.1f : 0;
                Vector2 safe = hit.point - (_halfSize.x + tollerance) * dir;
                if (sample * dir.x > safe.x * dir.x)
                {
                    return AdjustXToBlockPosition(safe.x, dir.x);
                }
                return AdjustXToBlockPosition(sample, dir.x);
            }
            RaycastHit2D hit = GetHitFromForward();

            if (hit.collider != null)
            {
                return GetSafeDistanceInDirection(hit, true);
            }

            // Behind is checked only when nothing is ahead.
            if (bidirectional)
            {
                RaycastHit2D hitBack = GetHit(false);
                if (hitBack.collider != null)
                {
                    return GetSafeDistanceInDirection(hitBack, false);
                }
            }

            return sample;


        }

        /// <summary>
        /// Clear when the cast hits nothing, or when the hit distance minus half the width exceeds
        /// 0.5.
        /// </summary>
        public bool CanGoForward()
        {
            RaycastHit2D hit = GetHitFromForward();
            return (hit.collider == null || hit.distance - _halfSize.x > 0.5f);
        }


        public Vector2 AdjustXToBlockPosition(Vector2 input, float direction)
        {
            input.x = AdjustXToBlockPosition(input.x, direction);
            return input;
        }
        /// <summary>
        /// Rounds toward the trailing side: moving right floors 3.7 to 3, while moving left (or a
        /// direction of 0) ceils 3.2 to 4.
        /// </summary>
        public float AdjustXToBlockPosition(float x, float direction)
        {
            if (direction > 0)
            {
                return Mathf.Floor(x);
            }
            else
            {
                return Mathf.Ceil(x);
            }
        }

        /// <summary>
        /// Inclusive at both ends: IsInRange(5, 4, 1) is true.
        /// </summary>
        public static bool IsInRange(float x, float target, float offset)
        {
            return x >= target - offset && x <= target + offset;
        }

    }

    /// <summary>
    /// Detects ground with a thin overlap area along the bottom edge of the collider.
    /// </summary>
    public class GroundingCalculator
    {
        protected Transform _self;
        protected Vector2 _colliderOffset;
        protected Vector2 _halfSize;
        protected Vector2 _overlapSize;
        protected LayerMask _groundLayerMask;
        protected LayerMask _realGroundMask;
        protected Vector2 _center => (Vector2)_self.position + _colliderOffset;

        public GroundingCalculator(Transform self, Collider2D collider)
        {
            _self = self;
            _colliderOffset = collider.offset;
            // Ground, Player, Enemy and Obstacle all count as ground, minus this object's own
            // layer so it never detects itself.
            _groundLayerMask = LayerMask.GetMask("Ground", "Player", "Enemy", "Obstacle") & ~(1 << self.gameObject.layer);
            var bounds = collider.bounds.size;
            _halfSize = bounds / 2;
            // The negative x makes the two corners span the full width; the area is 1% of the
            // height above and below the bottom edge.
            _overlapSize = new Vector2(-bounds.x * 0.5f, bounds.y * 0.01f);
            _realGroundMask = LayerMask.GetMask("Ground");
        }
        public bool IsGrounded(bool realGround = false)
        {

            // realGround limits the test to the Ground layer, so standing on characters or
            // obstacles doesn't count.
            var layer = realGround ? _realGroundMask : _groundLayerMask;
            return Physics2D.OverlapArea(_center - _overlapSize + _halfSize.y * Vector2.down, _center + _overlapSize + _halfSize.y * Vector2.down, layer);
        }
    }

    /// <summary>
    /// Static player state shared by every caller: the player, its transform, jump and rush flags,
    /// and the last song. It stays until Clear.
    /// </summary>
    public static class PlayerInfo
    {
        public static CommandSong LastSong { get; private set; }

        public static bool Jumped { get; set; }
        public static bool Rushed { get; set; }

        public static Transform PlayerTransform { get; private set; }


        public static ICharacter Player { get; private set; }

        /// <summary>
        /// Zero when no player is registered.
        /// </summary>
        public static Vector2 Direction => Player != null ? Player.MovingDirection : Vector2.zero;

        public static void InitPlayerTransform(ICharacter player, Transform playerTransform)
        {

            Player = player;
            // Only the first transform is kept; later calls replace Player but leave the transform
            // until Clear.
            if (PlayerTransform == null)
            {
                PlayerTransform = playerTransform;
            }
        }

        public static bool HasPlayer()
        {
            return PlayerTransform != null;
        }

        public static void UpdateLastCommandSong(CommandSong commandSong)
        {
            LastSong = commandSong;
        }

        public static void ResetJumpRushStatus()
        {
            Jumped = false;
            Rushed = false;
        }
        public static void ResetStatus()
        {
            ResetJumpRushStatus();
            LastSong = CommandSong.None;
        }


        public static void Clear()
        {
            ResetStatus();
            PlayerTransform = null;
            Player = null;
        }

        /// <summary>
        /// True when the last song was Jump, JumpHold or Rush.
        /// </summary>
        internal static bool WasLastRushOrJump()
        {
            return LastSong == CommandSong.Jump || LastSong == CommandSong.JumpHold || LastSong == CommandSong.Rush;
        }
    }

    public class RotationLimiter : MonoBehaviour
    {
        [SerializeField]
        private float _min, _max;

        private void Start()
        {

        }

        void Update()
        {
            // Unity reports eulerAngles in 0 to 360, so _min and _max are compared against that
            // range each frame.
            var rot = transform.eulerAngles;
            rot.z = Mathf.Clamp(rot.z, _min, _max);
            transform.eulerAngles = rot;
        }
    }


}
