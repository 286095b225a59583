/*
 * Tests of map components: save points, combo tilemaps that follow the beat, weak and timed tiles
 * that break step by step with pooled dust, and debug line drawing. Tiles and tilemaps are built
 * in code, and tiles get names so each test can record a cell's state as a readable string.
 * Rhythm-driven tests wrap their setup in StartRhythm so the map objects exist in the loaded scene
 * before the timer starts.
 */
using System;
using System.Linq;
using Assets.sources.map.debug;
using Assets.sources.map.missionpoint;
using Assets.sources.map.tiles;
using PataRoad.Core.Rhythm.Command;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using static Tests.RhythmTests;
using static UnityEngine.Host;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MapTests : EngineTest
    {
        private static T Asset<T>(string name) where T : ScriptableObject
        {
            // The name is what the tests print, as in GetTile(...).name.
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        // A combo tilemap with tiles at (x, 0) and the given tile loader.
        private static Tilemap Map(Type loader, string field, object value, TileBase tile, params int[] xs)
        {
            // The tilemap object is named after its loader type; the combo animator's empty, start
            // and end tiles are named Empty, In and Out, and these names show up in the recorded
            // states.
            var map = new GameObject(loader.Name, typeof(TilemapCollider2D)).AddComponent<Tilemap>();
            SetField(map.gameObject.AddComponent(loader), field, value);
            var animator = map.gameObject.AddComponent<ComboTileAnimator>();
            SetField(animator, "_emptyTile", Asset<Tile>("Empty"));
            SetField(animator, "_startAnimation", Asset<AnimatedTile>("In"));
            SetField(animator, "_endAnimation", Asset<AnimatedTile>("Out"));
            foreach (var x in xs)
                map.SetTile(new Vector3Int(x, 0, 0), tile);
            return map;
        }

        [Fact]
        public void SavePointsSaveAndResurrect()
        {
            var saves = new GameObject("Saves").AddComponent<SavePointCollection>();
            var effects = new ParticleSystem[2];
            for (int i = 0; i < 2; i++)
            {
                effects[i] = new GameObject("Save" + i, typeof(BoxCollider2D), typeof(Animator)).AddComponent<ParticleSystem>();
                effects[i].transform.position = new Vector3(10 * i, 0);
                effects[i].GetComponent<BoxCollider2D>().isTrigger = true;
                SetField(effects[i].gameObject.AddComponent<SavePointTrigger>(), "_resurrectEffect", effects[i]);
            }
            var log = Capture();
            var player = Player(30, 0);
            saves.Init();
            player.position = new Vector3(10, 0);
            Step(0.01f);
            player.position = new Vector3(30, 0);
            saves.Resurrect();
            // Logging is turned off before asserting, so later output stays out of the captured
            // text.
            LogEnabled = false;
            Assert.True(player.position == effects[1].transform.position && effects[1].isPlaying);
            Assert.Contains("Save1 animation: Saved", log.ToString());
        }

        [Fact]
        public void ComboTilesFadeOnNextBeat()
        {
            Tilemap map = null;
            // The cell starts with the Empty tile while the loader is given Solid as its tile.
            StartRhythm(() => map = Map(typeof(DefaultTileLoader), "_tile", Asset<Tile>("Solid"), Asset<Tile>("Empty"), 0));
            var combo = new GameObject("Combo").AddComponent<ComboTilemapInstructor>();
            var states = "";
            void State() => states += map.GetTile(default).name + (map.GetComponent<TilemapCollider2D>().enabled ? "+ " : "- ");
            // Trace of the expected states: In+ at start; Solid+ after a beat; Hide before a Show
            // is ignored, Solid+; Show gives In+; a beat gives Solid+; Hide while frozen does
            // nothing, Solid+; after Thaw, Hide gives Out- with the collider off; the next beat
            // ends at Empty-.
            State();
            combo.Init();
            // Beat, an ignored Hide, Show, beat, a Hide while frozen, thaw and Hide, beat.
            foreach (Action act in new Action[] { () => Run(0.5f), combo.Hide, combo.Show, () => Run(0.5f),
                () => { combo.SetFrozenStatus(true); combo.Hide(); }, () => { combo.Thaw(); combo.Hide(); }, () => Run(0.5f) })
            {
                act();
                State();
            }
            Assert.Equal("In+ Solid+ Solid+ In+ Solid+ Solid+ Out- Empty- ", states);
        }

        [Fact]
        public void WeakTilesBreakWithPooledDust()
        {
            var rule = Asset<InteractingRuleTile>("Rule");
            var joined = new Sprite();
            // The one tiling rule gives the joined sprite when the neighbour in slot 4 of the list
            // is a tile.
            rule.m_TilingRules.Add(new RuleTile.TilingRule { m_Sprites = new[] { joined }, m_Neighbors = { 0, 0, 0, 0, RuleTile.TilingRule.Neighbor.This } });
            // Phases advance in this order: the rule tile, Cracked, Broken, then the cell is
            // emptied.
            var phases = new TileBase[] { rule, Asset<Tile>("Cracked"), Asset<Tile>("Broken") };
            Tilemap weak = null, timed = null;
            StartRhythm(() =>
            {
                // These two component types are looked up by full name in the loader's assembly
                // and then used only through reflection.
                Type Internal(string name) => typeof(WeakTileLoader).Assembly.GetType("Assets.sources.map.tiles." + name);
                var dust = Prefab("Dust").AddComponent<ParticleSystem>();
                    var callback = dust.gameObject.AddComponent(Internal("TileDestroyEffectCallback"));
                SetField(callback, "_particleSystem", dust);
                var effects = new GameObject("Effects").transform;
                var effect = effects.gameObject.AddComponent(Internal("TileDestroyEffect"));
                SetField(effect, "_effectTemplate", callback);
                SetField(effect, "_parent", effects);
                weak = Map(typeof(WeakTileLoader), "_phases", phases, rule, 0, 1);
                timed = Map(typeof(TimerTileLoader), "_phases", phases, rule, 10);
                weak.transform.SetParent(effects);
                timed.transform.SetParent(effects);
            });
            // The player starts away from all tiles, and half a second lets the loaders set up
            // before any step.
            var player = Player(5, 5);
            Run(0.5f);
            var states = "";
            void State(Tilemap map, int x) => states += (map.GetTile(new Vector3Int(x, 0, 0))?.name ?? "-") + " ";
            // Each call lands the player just above the cell and then lifts them off, so it counts
            // as one step on and off.
            void StepOn(Tilemap map, int x)
            {
                player.position = new Vector3(x + 0.5f, 1.5f);
                Step(0.01f);
                player.position = new Vector3(x + 0.5f, 5);
                Step(0.01f);
                State(map, x);
            }
            State(weak, 1);
            for (int i = 0; i < 3; i++)
            {
                StepOn(weak, 1);
                // Any tile on the right joins the cell, not only the same tile; a broken one doesn't.
                Assert.Same(i < 2 ? joined : null, weak.GetSprite(default));
            }
            // The broken tile left exactly one dust system from the pool, playing at the cell
            // centre (1.5, 0.5), and it is inactive again after 5 s.
            var dust = Object.FindObjectsOfType<ParticleSystem>(true).Single();
            Assert.True(dust.isPlaying && dust.transform.position == new Vector3(1.5f, 0.5f));
            Run(5f);
            Assert.False(dust.gameObject.activeSelf);
            // An enemy that leaves while the player stays on a tile is no new step for the player.
            var enemy = new GameObject("Enemy", typeof(Rigidbody2D), typeof(BoxCollider2D)).transform;
            // The player stands on cell 0 while the enemy overlaps and then leaves, and only then
            // does the player leave, so cell 0 counts one step and reads Cracked.
            foreach (var (p, e) in new[] { (1.5f, -0.5f), (1.5f, -5f), (1.5f, -5f), (5f, -5f) })
            {
                (player.position, enemy.position) = (new Vector3(0.5f, p), new Vector3(0.5f, e));
                Step(0.01f);
            }
            State(weak, 0);
            for (int i = 0; i < 2; i++)
                StepOn(weak, 0);
            // Breaking cell 0 reuses the same pooled dust object rather than making a new one.
            Assert.Same(dust, Object.FindObjectsOfType<ParticleSystem>(true).Single());
            Assert.True(dust.gameObject.activeSelf);
            // One step on the timed tile leaves it as Rule; each turn after that advances one
            // phase, and once empty the cell stays empty.
            StepOn(timed, 10);
            for (int i = 0; i < 4; i++)
            {
                TurnCounter.OnTurn.Invoke();
                State(timed, 10);
            }
            Assert.Equal("Rule Cracked Broken - Cracked Broken - Rule Cracked Broken - - ", states);
        }

        [Fact]
        public void DebugBoxAndTileValidatorDrawLines()
        {
            var good = Asset<Tile>("Good");
            var map = new GameObject("Map").AddComponent<Tilemap>();
            map.SetTile(default, good);
            map.SetTile(new Vector3Int(2, 1, 0), Asset<Tile>("Bad"));
            SetField(map.gameObject.AddComponent<TileValidator>(), "_tileToValidate", good);
            var log = Capture();
            DebugDrawExtension.DrawBoxByDiagonal(new Vector2(2, 1), new Vector2(0, 0), default, 1);
            map.gameObject.SendMessage("OnDrawGizmosSelected");
            LogEnabled = false;
            // Each log line is cut to the text two characters after its first ']'; the Replace
            // calls then drop ".00" decimals and a trailing zero component.
            var lines = log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l[(l.IndexOf(']') + 2)..]);
            Assert.Equal("debug line (0, 1) to (2, 1)|debug line (2, 1) to (2, 0)|debug line (2, 0) to (0, 0)|debug line (0, 0) to (0, 1)"
                + "|gizmo line (2, 1) to (3, 2, 1)|gizmo line (3, 1) to (2, 2)",
                string.Join("|", lines).Replace(".00", "").Replace(", 0)", ")"));
        }
    }
}
