/*
 * Tests of collision-based movement checks, player registration, rotation clamping and phase image
 * lookup. Box places a BoxCollider2D at a point on a chosen layer, 9 by default, and moving or
 * re-layering these boxes between calls changes what the calculators see.
 */
using Assets.sources.character;
using Assets.sources.player;
using PataRoad.Core.Character;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MovementTests : EngineTest
    {
        static BoxCollider2D Box(float x, float y, int layer = 9)
        {
            var go = new GameObject("Box", typeof(BoxCollider2D)) { layer = layer };
            go.transform.position = new Vector3(x, y);
            return go.GetComponent<BoxCollider2D>();
        }

        [Fact]
        public void GroundingCountsSolidLayersButNotItsOwn()
        {
            var body = Box(0, 0.5f, 8);
            var grounding = new GroundingCalculator(body.transform, body);
            var floor = Box(0, -0.5f, 6);
            Assert.True(grounding.IsGrounded());
            Assert.True(grounding.IsGrounded(true));
            floor.gameObject.layer = 7;
            Assert.True(grounding.IsGrounded());
            Assert.False(grounding.IsGrounded(true));
            floor.gameObject.layer = 8;
            Assert.False(grounding.IsGrounded());
            floor.gameObject.layer = 6;
            body.transform.position = new Vector3(0, 2);
            Assert.False(grounding.IsGrounded());
        }

        [Fact]
        public void SafeDistanceSnapsBothWaysBehindOnlyIfBidirectional()
        {
            var body = Box(9, 0, 8);
            var distance = new DistanceCalculator(body.transform, body, body.gameObject.AddComponent<Player>(), LayerMask.GetMask("Enemy", "Obstacle"));
            Assert.True(distance.CanGoForward());

            Box(10.5f, 0);
            Assert.False(distance.CanGoForward());
            Assert.Equal(9, distance.GetSafeDistance(9.8f));

            body.transform.localScale = new Vector3(-1, 1);
            Assert.True(distance.CanGoForward());
            Assert.Equal(9.8f, distance.GetSafeDistance(9.8f));
            Assert.Equal(9, distance.GetSafeDistance(9.8f, true));

            Box(7.5f, 0);
            Assert.Equal(9, distance.GetSafeDistance(8.2f, true));
            Assert.Equal(10, distance.GetSafeDistance(9.3f));
            Assert.Equal(8, body.gameObject.layer);
        }

        [Fact]
        public void PlayerRegistersItselfAndClearsOnDestroy()
        {
            GameObject player = null;
            LoadScene(() =>
            {
                player = new GameObject("Player", typeof(Player)) { tag = "Player" };
                player.transform.localScale = new Vector3(-1, 1);
            });
            Assert.Same(player.transform, PlayerInfo.PlayerTransform);
            Assert.Equal(Vector2.left, PlayerInfo.Direction);
            Object.Destroy(player);
            Host.Step(0.01f);
            Assert.Null(PlayerInfo.PlayerTransform);
        }

        [Fact]
        public void RotationLimiterClampsEveryFrame()
        {
            Transform arm = null;
            LoadScene(() =>
            {
                var limiter = new GameObject("Arm").AddComponent<RotationLimiter>();
                Host.SetField(limiter, "_min", 10f);
                Host.SetField(limiter, "_max", 40f);
                arm = limiter.transform;
                arm.eulerAngles = new Vector3(0, 0, 90);
            });
            Assert.Equal(40, arm.eulerAngles.z);
            arm.eulerAngles = new Vector3(0, 0, 5);
            Host.Step(0.01f);
            Assert.Equal(10, arm.eulerAngles.z);
        }

        [Fact]
        public void PhasesClampOutOfRangeIndicesToTheEnds()
        {
            var images = new[] { new Sprite(), new Sprite(), new Sprite() };
            var phases = new CharacterPhaseCollection();
            Host.SetField(phases, "_images", images);
            Assert.Same(images[0], phases.Resolve(-1));
            Assert.Same(images[1], phases.Resolve(1));
            Assert.Same(images[2], phases.Resolve(3));
        }
    }
}
