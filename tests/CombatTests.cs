/*
 * Each fact builds a small scene inside LoadScene from the static helpers, which place objects by
 * world position and write private serialized fields by name through Host.SetField. Time is then
 * driven only by Host.Run and Host.Step, usually after RhythmTimer.Current.StartTimer. The asserts
 * read the results as positions, hit points, particle playback, destruction and the damage texts
 * that DamageDisplay leaves in the scene. Rhythm must be in the scene for the facts that start the
 * timer, and Display for those that count shown texts.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.sources.character;
using Assets.sources.character.attacks;
using Assets.sources.character.attacks.Damages;
using Assets.sources.character.common;
using Assets.sources.character.enemies;
using Assets.sources.character.enemies.bird;
using Assets.sources.character.enemies.cannon;
using Assets.sources.obstacles;
using Assets.sources.player;
using Assets.sources.player.equipment;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CombatTests : EngineTest
    {
        /// <summary>
        /// T is added after the listed types, so the components passed in types already exist when
        /// T is added.
        /// </summary>
        static T Add<T>(string name, float x, float y, params System.Type[] types) where T : Component
        {
            var go = new GameObject(name, types);
            go.transform.position = new Vector3(x, y);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Field names are the game classes' private serialized fields given as strings, so the
        /// compiler does not check them and a rename in the game shows up only when the fact runs.
        /// </summary>
        static void Set(object target, string field, object value) => Host.SetField(target, field, value);

        /// <summary>
        /// The effect is made a child of owner so that owner's GetComponentInChildren and
        /// GetComponentsInChildren find it; the order of these calls decides the index a fact reads
        /// back.
        /// </summary>
        static ParticleSystem Particles(Component owner, float duration)
        {
            var p = Add<ParticleSystem>("Fx", 0, 0);
            p.transform.SetParent(owner.transform);
            Set(p, "_duration", duration);
            return p;
        }

        /// <summary>
        /// One object carries RhythmTimer, RhythmInputCollection and RhythmCommand, and an event
        /// system is made first.
        /// </summary>
        static void Rhythm()
        {
            MakeEventSystem();
            new GameObject("Rhythm", typeof(RhythmTimer), typeof(RhythmInputCollection), typeof(RhythmCommand));
        }

        /// <summary>
        /// The template text is inactive, and FindObjectsOfType skips inactive objects, so Shown
        /// counts only the texts the display adds; a 60 s lifetime keeps them alive through every
        /// fact.
        /// </summary>
        static void Display()
        {
            var d = Add<DamageDisplay>("Damage", 0, 0);
            var t = Add<TextMeshProUGUI>("Number", 0, 0);
            t.transform.SetParent(d.transform);
            t.gameObject.SetActive(false);
            Set(d, "_template", t);
            Set(d, "_lifetime", 60f);
        }

        static string[] Shown() => Object.FindObjectsOfType<TextMeshProUGUI>().Select(t => t.text).ToArray();

        static Bird Holder(float x, float y) => Add<Bird>("Bird", x, y, typeof(Rigidbody2D), typeof(BoxCollider2D));

        /// <summary>
        /// The clips give attack-before 0.2 s with AnimateEnergy at 0 and Attack at 0.1 s before
        /// returning to idle, and die 0.5 s with DestroyThis at its end. The 0.4 s effect is made
        /// first and the 1 s one second, so fx[0] is the one before the attack and fx[1] the
        /// explosion.
        /// </summary>
        static Cannon MakeCannon(float x, int hp)
        {
            var c = Add<Cannon>("Cannon", x, 0, typeof(BoxCollider2D), typeof(Animator));
            var anim = c.GetComponent<Animator>();
            Host.AddClip(anim, "idle", 1);
            Host.AddClip(anim, "attack-before", 0.2f, "idle", (0f, "AnimateEnergy"), (0.1f, "Attack"));
            Host.AddClip(anim, "die", 0.5f, null, (0.5f, "DestroyThis"));
            var bullet = Add<CannonBullet>("Bullet", x, 1);
            Set(bullet, "_distance", 2f);
            Set(bullet, "_time", 1f);
            Set(c, "_bullet", bullet);
            Set(c, "_animator", anim);
            Set(c, "_beforeAttkParticles", Particles(c, 0.4f));
            Set(c, "_explodingParticles", Particles(c, 1));
            Set(c, "_hitPoint", hp);
            return c;
        }

        [Fact]
        public void AutoAttackPlaysBeforeMoveNineBeatsBeforeCycleEndAndRestarts()
        {
            Cannon cannon = null;
            LoadScene(() =>
            {
                Rhythm();
                cannon = MakeCannon(5, 10);
                cannon.gameObject.AddComponent<AutoAttack>();
            });
            // This finds the first child effect, the 0.4 s one that plays before the attack.
            var energy = cannon.GetComponentInChildren<ParticleSystem>();
            RhythmTimer.Current.StartTimer();
            // The extra 0.1 s keeps every sample 0.1 s off the half-second marks.
            Host.Run(0.1f);
            var played = new List<int>();
            for (int beat = 0; beat < 28; beat++)
            {
                Host.Run(0.5f);
                // A command on beats 15-18 (first turn), then none: cancelled on beat 24.
                if (beat >= 15 && beat <= 18)
                    Host.PressKey("<Keyboard>/a");
                // The effect lasts 0.4 s and each step is 0.5 s, so one play cannot show in two
                // samples; each entry in played is a separate start.
                if (energy.isPlaying)
                    played.Add(beat);
            }
            Assert.Equal(new[] { 2, 14, 21, 26 }, played);
        }

        [Fact]
        public void BirdTargetsThrowsTurnsStopsShortAndDies()
        {
            Bird bird = null;
            ParticleSystem throwing = null;
            LoadScene(() =>
            {
                Rhythm();
                // The rock sits on layer 9, the only layer in the bird's mask; the frozen body
                // keeps physics from moving the bird, so only its own movement changes its
                // position.
                Add<Player>("Player", 0, 0).tag = "Player";
                Add<BoxCollider2D>("Rock", -8, 5).gameObject.layer = 9;
                bird = Holder(-4, 5);
                bird.gameObject.AddComponent<AutoAttack>();
                bird.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
                var anim = bird.gameObject.AddComponent<Animator>();
                Host.AddClip(anim, "idle", 1);
                Host.AddClip(anim, "toward", 0.1f, "idle", (0f, "TowardsPlayer"));
                Host.AddClip(anim, "turn", 0.1f, "idle", (0f, "ChangeDirection"));
                Host.AddClip(anim, "throw-before", 0.1f, "idle", (0f, "PlayThrowing"));
                Host.AddClip(anim, "die", 0.5f, null, (0.5f, "DestroyThis"));
                Set(bird, "_animator", anim);
                Set(bird, "_throwing", throwing = Particles(bird, 5));
                Set(bird, "_movementSpeed", 4f);
                Set(bird, "_attackDistance", 3f);
                Set(bird, "_layerMask", (LayerMask)(1 << 9));
            });
            RhythmTimer.Current.StartTimer();
            bird.Animator.Play("toward");
            Host.Run(2.5f);
            // After 2.5 s of toward at speed 4 the bird has stopped at x = 3 and is throwing.
            Assert.Equal(3f, bird.transform.position.x);
            Assert.True(throwing.isPlaying);

            bird.Animator.Play("turn");
            Host.Run(3f);
            // After turning, 3 s later the bird waits at x = -6, short of the rock at x = -8.
            Assert.Equal(-6f, bird.transform.position.x);

            PlayerInfo.PlayerTransform.position = new Vector3(0, 9);
            // With the player moved up to (0, 9), no attack move is chosen.
            Assert.Null(bird.GetAttackMove());

            // 0.2 s after Die the throwing has stopped and only x stays frozen; 0.5 s more covers
            // the end of the 0.5 s die clip and its DestroyThis.
            bird.Die();
            Host.Run(0.2f);
            Assert.False(throwing.isPlaying);
            Assert.Equal(RigidbodyConstraints2D.FreezePositionX, bird.GetComponent<Rigidbody2D>().constraints);
            Host.Run(0.5f);
            // The == null form is used because a destroyed Unity object is not a null reference,
            // which Assert.Null would check.
            Assert.True(bird == null);
        }

        [Fact]
        public void CannonBulletFliesItsDistanceResetsAndOutlivesCannon()
        {
            Cannon cannon = null;
            LoadScene(() => cannon = MakeCannon(5, 10));
            var bullet = Object.FindObjectOfType<CannonBullet>();
            var fx = cannon.GetComponentsInChildren<ParticleSystem>();
            cannon.Animator.Play("attack-before");
            Host.Run(0.3f);
            // AnimateEnergy fires at 0 s, so the 0.4 s effect is still playing at 0.3 s.
            Assert.True(fx[0].isPlaying);
            Host.Run(0.7f);
            // The bullet starts at (5, 1) with _distance 2 and _time 1, so by now it is about 2
            // units left of its start.
            Assert.InRange(bullet.transform.position.x, 3f, 3.3f);
            Host.Run(0.3f);
            // 0.3 s later it is back at its start and inactive, ready for the next shot.
            Assert.Equal(new Vector3(5, 1), bullet.transform.position);
            Assert.False(bullet.gameObject.activeSelf);

            cannon.Animator.Play("attack-before");
            Host.Run(0.3f);
            // The cannon dies while the second bullet is out; the explosion plays, the bullet
            // stays active and the cannon is gone after a further second.
            cannon.Die();
            Host.Run(0.2f);
            Assert.True(fx[1].isPlaying);
            Assert.True(bullet.gameObject.activeSelf);
            Host.Run(1);
            Assert.True(cannon == null);
        }

        /// <summary>
        /// The trigger is a child of holder, placed at x on the ground line, with a fixed attack
        /// type and damage range.
        /// </summary>
        static void Trigger<T>(Bird holder, float x, AttackType type, float min, float max) where T : AttackTrigger
        {
            var t = Add<T>("Trigger", x, 0, typeof(BoxCollider2D));
            t.GetComponent<BoxCollider2D>().isTrigger = true;
            t.transform.SetParent(holder.transform);
            Set(t, "_attackType", type);
            Set(t, "_minDamage", min);
            Set(t, "_maxDamage", max);
        }

        [Fact]
        public void AttackTriggerHitsOnContactStayTriggerEveryBeat()
        {
            Cannon once = null, stay = null;
            LoadScene(() =>
            {
                Rhythm();
                Display();
                var bird = Holder(0, 0);
                Trigger<AttackTrigger>(bird, 3, AttackType.Crush, 5, 7);
                Trigger<StayTrigger>(bird, -3, AttackType.Slash, 4, 4);
                // The crush trigger at x = 3 overlaps this 20 hit point cannon, which takes 1.5
                // times crush damage; the slash trigger at x = -3 overlaps the 10 hit point one.
                once = MakeCannon(3, 20);
                Set(once.Resistances, "_crush", 1.5f);
                stay = MakeCannon(-3, 10);
            });
            // Already 10 down right after loading, and still 10 later, so the plain trigger hits
            // only on first contact.
            Assert.Equal(10, once.CurrentHitPoint);
            RhythmTimer.Current.StartTimer();
            Host.Run(1.1f);
            // Two stay hits of 4 by 1.1 s: 10 - 4 - 4 = 2; the third by 2.6 s kills it.
            Assert.Equal(2, stay.CurrentHitPoint);
            Host.Run(1.5f);
            Assert.True(stay == null);
            Assert.Equal(10, once.CurrentHitPoint);
            // One crush text plus three slash texts makes four.
            Assert.Equal(4, Shown().Length);
            Assert.Equal("<color=red>10!</color>", Shown()[0]);
        }

        /// <summary>
        /// Each hit lowers CurrentHitPoint by exactly the damage passed in, so the facts can read
        /// the dealt damage from the difference; Damaged is what TakeDamage reports back.
        /// </summary>
        class Target : IAttackable
        {
            public int CurrentHitPoint { get; set; } = 100;
            public bool IsDead { get; set; }
            public AttackResistances Resistances { get; } = new();
            public bool Damaged = true;

            public void Die() => IsDead = true;

            public bool TakeDamage(int damage)
            {
                CurrentHitPoint -= damage;
                return Damaged;
            }
        }

        [Fact]
        public void DamageRoundsAfterResistanceKillsAtZeroShowsIfDamaged()
        {
            LoadScene(Display);
            var t = new Target();
            Set(t.Resistances, "_crush", 1.5f);
            int Hit(float damage, AttackType type = AttackType.Crush)
            {
                int before = t.CurrentHitPoint;
                DamageCalculator.DealDamage(new AttackModel(null, type, damage, false), new AttackDisplayModel(Vector3.zero, true, false), t);
                return before - t.CurrentHitPoint;
            }
            // The expected values fit 1.5 × damage rounded half to even: 3.4 gives 5.1 → 5, 7
            // gives 10.5 → 10, 5 gives 7.5 → 8; the slash of 2.5 is left at 2.5 and gives 2.
            Assert.Equal(new[] { 5, 10, 8, 2 }, new[] { Hit(3.4f), Hit(7), Hit(5), Hit(2.5f, AttackType.Slash) });
            Assert.Equal("<color=yellow>5</color>", Shown()[0]);

            t.CurrentHitPoint = 6;
            // 4 × 1.5 = 6 takes the 6 hit points to 0 and kills the target; a further hit on the
            // dead target deals nothing.
            Hit(4);
            Assert.True(t.IsDead);
            Assert.Equal(0, Hit(4));

            t = new Target { CurrentHitPoint = 3, Damaged = false };
            Hit(3, AttackType.Magic);
            Assert.True(t.IsDead);
            // The count of five fits the four first hits plus the killing one, with no text for
            // the hit on the dead target or for the one the target reports as not damaged.
            Assert.Equal(5, Shown().Length);
        }

        [Fact]
        public void StoneBreaksOnRushUnbreakableDoesNot()
        {
            Stone stone = null;
            Unbreakable wall = null;
            GameObject rush = null;
            LoadScene(() =>
            {
                stone = Add<Stone>("Stone", 0, 0, typeof(Rigidbody2D), typeof(BoxCollider2D));
                stone.Body.constraints = RigidbodyConstraints2D.FreezePosition;
                stone.GetComponent<BoxCollider2D>().isTrigger = true;
                // A plain collider without the Rush tag, above the stone.
                Add<BoxCollider2D>("Walker", 0, 1);
                rush = Add<BoxCollider2D>("Rush", 5, 0).gameObject;
                rush.tag = "Rush";
                wall = Add<Unbreakable>("Wall", 9, 0);
                foreach (var o in new MonoBehaviour[] { stone, wall })
                {
                    var effect = new DestroyEffect();
                    Set(effect, "_particleEffect", Particles(o, 1));
                    Set(o, "_effect", effect);
                }
            });
            var dust = stone.GetComponentInChildren<ParticleSystem>();
            // Thawing frees the stone to move up and down but keeps x frozen.
            stone.ThawBody();
            Assert.Equal(RigidbodyConstraints2D.FreezePositionX, stone.Body.constraints);
            Assert.False(stone.IsDead);

            rush.transform.position = new Vector3(1, 0);
            // Moving the Rush object onto the stone is enough for one short step to destroy it.
            Host.Step(0.01f);
            Assert.True(stone == null);
            Assert.True(dust.isPlaying);
            // The dust is unparented so it outlives the stone, and its own 1 s duration ends it
            // within the next 1.1 s.
            Assert.Null(dust.transform.parent);
            Host.Run(1.1f);
            Assert.True(dust == null);

            // Even 99 crush damage is refused by the wall and does not kill it; only an explicit
            // Die removes it.
            Assert.False(DamageCalculator.DealDamage(new AttackModel(null, AttackType.Crush, 99, true), null, wall));
            Assert.False(wall.IsDead);
            wall.Die();
            Host.Step(0.01f);
            Assert.True(wall == null);
        }

        [Fact]
        public void PoolThrowsBulletThatHitsAndComesBack()
        {
            WeaponThrowerPool pool = null;
            Cannon target = null;
            LoadScene(() =>
            {
                Display();
                // The spear prefab is the pool's template; its trigger deals at most 3 damage and
                // its thrower flies at most 8 units.
                var spear = Host.Prefab("Spear", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AttackTrigger), typeof(WeaponBulletThrower));
                Set(spear.GetComponent<AttackTrigger>(), "_manualHolderInit", true);
                Set(spear.GetComponent<AttackTrigger>(), "_maxDamage", 3f);
                Set(spear.GetComponent<WeaponBulletThrower>(), "_maxDistance", 8f);
                pool = Add<WeaponThrowerPool>("Pool", 0, -5);
                pool.transform.SetParent(Holder(0, -5).transform);
                Set(pool, "_template", spear.GetComponent<WeaponBulletThrower>());
                target = MakeCannon(4, 10);
            });
            var thrown = pool.GetComponentInChildren<WeaponBulletThrower>(true);
            pool.Throw(Vector3.zero, Vector2.right * 20);
            Host.Run(0.5f);
            pool.Throw(new Vector3(0, 3), Vector2.left);
            // Asserted right after the second Throw: the spear is still at x = 3, so that throw
            // did not restart it from (0, 3).
            Assert.Equal(3, thrown.transform.position.x, 3);
            Host.Run(1);
            Assert.False(thrown.gameObject.activeSelf);
            // One spear hit took the cannon from 10 to 7, the trigger's maximum of 3, and the
            // spear has since been put away.
            Assert.Equal(7, target.CurrentHitPoint);

            pool.Throw(new Vector3(10, 0), Vector2.left);
            Host.Run(0.5f);
            Assert.Equal(7, thrown.transform.position.x, 3);
            // Thrown left from x = 10, the spear is at x = 7 after 0.5 s and flipped to face left.
            Assert.Equal(-1, thrown.transform.localScale.x);
        }
    }
}
