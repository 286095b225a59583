/*
 * Builds a sample level in code: a theme of four silent clips, a LevelModel that names it, and a
 * map prefab. The map holds the player, a bird and a cannon enemy, a stone, a ground row,
 * breakable weak tiles, a goal, two save points and a tutorial trigger. Private fields are passed
 * to Host.SetField by name. Child, Enemy, Trigger and Particles place child objects, and
 * MakeTilemap fills one row of tiles.
 */
using System;
using Assets.sources.character.common;
using Assets.sources.character.enemies;
using Assets.sources.character.enemies.bird;
using Assets.sources.character.enemies.cannon;
using Assets.sources.levels.mission;
using Assets.sources.levels.music;
using Assets.sources.levels.ui;
using Assets.sources.map.missionpoint;
using Assets.sources.map.tiles;
using Assets.sources.obstacles;
using Assets.sources.player;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// The default theme: four clips of silence.
        /// </summary>
        private static DefaultMusicScript MakeTheme()
        {
            // 32000 samples at 8000 Hz in one channel make four seconds, which is eight beats at
            // RhythmTimer's default 0.5 s beat; false makes a non-streamed clip.
            static AudioClip Silence(string name) => AudioClip.Create(name, 4 * 8000, 1, 8000, false);

            var theme = ScriptableObject.CreateInstance<DefaultMusicScript>();
            // One clip per MusicType value, each named after it.
            Host.SetField(theme, "_name", "Meadow march");
            Host.SetField(theme, "_noCombo", Silence("NoCombo"));
            Host.SetField(theme, "_combo", Silence("Combo"));
            Host.SetField(theme, "_miracleChance", Silence("MiracleChance"));
            Host.SetField(theme, "_miracle", Silence("Miracle"));
            return theme;
        }

        private static LevelModel MakeLevel(DefaultMusicScript theme)
        {
            var level = ScriptableObject.CreateInstance<LevelModel>();
            Host.SetField(level, "_id", 0);
            Host.SetField(level, "_name", "Meadow");
            Host.SetField(level, "_defaultMusic", theme);
            // The three-argument Color leaves alpha at 1.
            Host.SetField(level, "_bgColor", new Color(0.5f, 0.8f, 1));
            Host.SetField(level, "_mapObject", MakeMap());
            return level;
        }

        /// <summary>
        /// The map prefab. The player stands at x 0 on the ground (row y -1), inside the tutorial
        /// trigger; the bird flies above it, the cannon shoots towards it from x 12.
        /// </summary>
        private static GameObject MakeMap()
        {
            var map = Host.Prefab("Meadow");

            var player = Child(map, "Player", 0, 0.5f, typeof(Player), typeof(Rigidbody2D), typeof(BoxCollider2D));
            // Tagged Player, the tag the Player component expects on its object.
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");

            // Enemy adds the Animator, AutoAttack and ParticleSystem that the lines below fetch
            // with GetComponent.
            var bird = Enemy(map, "Bird", 6, 4, typeof(Bird), typeof(Rigidbody2D), typeof(BoxCollider2D));
            var birdScript = bird.GetComponent<Bird>();
            var birdAnimator = bird.GetComponent<Animator>();
            Host.SetField(birdScript, "_animator", birdAnimator);
            Host.SetField(birdScript, "_throwing", bird.GetComponent<ParticleSystem>());
            Host.SetField(birdScript, "_hitPoint", 10);
            Host.SetField(birdScript, "_movementSpeed", 1f);
            Host.SetField(birdScript, "_attackDistance", 3f);
            // GetMask gives an int; the cast passes it as a LayerMask covering Ground and
            // Obstacle, so the stone's layer is included.
            Host.SetField(birdScript, "_layerMask", (LayerMask)LayerMask.GetMask("Ground", "Obstacle"));
            Host.SetField(bird.GetComponent<AutoAttack>(), "_delayTurn", 1);
            // FreezeAll keeps gravity and collisions from moving or turning the bird's body.
            bird.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            // The clips chain by name: throw-before leads to throw, and throw leads back to fly.
            // The cannon repeats the pattern with attack-before, attack and idle, using the same
            // 4.5 and 0.5.
            Host.AddClip(birdAnimator, "fly", 2, null, (0f, "TowardsPlayer"), (1f, "ChangeDirection"));
            Host.AddClip(birdAnimator, "throw-before", 4.5f, "throw");
            Host.AddClip(birdAnimator, "throw", 0.5f, "fly", (0f, "PlayThrowing"));
            Host.AddClip(birdAnimator, "die", 1, null, (1f, "DestroyThis"));

            // Only Cannon plus Enemy's components; unlike the bird, no Rigidbody2D or collider is
            // added here.
            var cannon = Enemy(map, "Cannon", 12, 0.5f, typeof(Cannon));
            var bullet = Child(cannon, "CannonBullet", 0, 0, typeof(CannonBullet));
            // While inactive, the bullet stays hidden and its scripts do not update until it is
            // activated.
            bullet.SetActive(false);
            Host.SetField(bullet.GetComponent<CannonBullet>(), "_distance", 6f);
            Host.SetField(bullet.GetComponent<CannonBullet>(), "_time", 1f);
            var cannonScript = cannon.GetComponent<Cannon>();
            var cannonAnimator = cannon.GetComponent<Animator>();
            Host.SetField(cannonScript, "_animator", cannonAnimator);
            // Both particle fields share the one ParticleSystem that Enemy added.
            Host.SetField(cannonScript, "_beforeAttkParticles", cannon.GetComponent<ParticleSystem>());
            Host.SetField(cannonScript, "_explodingParticles", cannon.GetComponent<ParticleSystem>());
            Host.SetField(cannonScript, "_bullet", bullet.GetComponent<CannonBullet>());
            Host.SetField(cannonScript, "_hitPoint", 20);
            Host.AddClip(cannonAnimator, "idle", 1);
            Host.AddClip(cannonAnimator, "attack-before", 4.5f, "attack", (0f, "AnimateEnergy"));
            Host.AddClip(cannonAnimator, "attack", 0.5f, "idle", (0f, "Attack"));
            Host.AddClip(cannonAnimator, "die", 1, null, (1f, "DestroyThis"));

            // At x 9 the stone lies between the player at 0 and the cannon at 12, on the Obstacle
            // layer.
            var stone = Child(map, "Stone", 9, 0.5f, typeof(Stone), typeof(BoxCollider2D));
            stone.layer = LayerMask.NameToLayer("Obstacle");
            // DestroyEffect is a plain object made with new; its particles sit in a StoneDust
            // child of the stone.
            var stoneEffect = new DestroyEffect();
            Host.SetField(stoneEffect, "_particleEffect", Particles(stone, "StoneDust"));
            Host.SetField(stone.GetComponent<Stone>(), "_effect", stoneEffect);

            // Cells x -5 to 22 inclusive on row -1 give 28 ground tiles.
            MakeTilemap(map, "Ground", Named(ScriptableObject.CreateInstance<Tile>(), "ground"), -5, 22, -1);

            // Weak tiles: combo tiles that break under the player's steps, with the pooled break effect above them.
            var dust = Host.Prefab("TileDust");
            // Assembly.GetType returns null for an unknown name, so these strings must match the
            // internal class names exactly.
            var callback = dust.AddComponent(Internal("TileDestroyEffectCallback"));
            Host.SetField(callback, "_particleSystem", Particles(dust, "TileDustParticles"));
            var weakRoot = Child(map, "WeakTiles", 0, 0);
            // The effect component lives on the WeakTiles root and gets the dust callback as its
            // template and that root as its parent.
            var destroyEffect = weakRoot.AddComponent(Internal("TileDestroyEffect"));
            Host.SetField(destroyEffect, "_effectTemplate", callback);
            Host.SetField(destroyEffect, "_parent", weakRoot.transform);
            // Three phases, weak-0 to weak-2; the tilemap is painted with the first, and the
            // loader holds all three.
            var phases = new TileBase[3];
            for (int i = 0; i < phases.Length; i++)
            {
                phases[i] = Named(ScriptableObject.CreateInstance<InteractingRuleTile>(), "weak-" + i);
            }
            // Row y 2 from x 15 to 17 gives three weak cells, three rows above the ground;
            // MakeTilemap adds the loader and animator and puts the object on the Ground layer.
            var weak = MakeTilemap(weakRoot, "WeakTilemap", phases[0], 15, 17, 2, typeof(WeakTileLoader), typeof(ComboTileAnimator));
            Host.SetField(weak.GetComponent<WeakTileLoader>(), "_phases", phases);
            var animator = weak.GetComponent<ComboTileAnimator>();
            Host.SetField(animator, "_emptyTile", Named(ScriptableObject.CreateInstance<Tile>(), "empty"));
            Host.SetField(animator, "_startAnimation", Named(ScriptableObject.CreateInstance<AnimatedTile>(), "fade-in"));
            Host.SetField(animator, "_endAnimation", Named(ScriptableObject.CreateInstance<AnimatedTile>(), "fade-out"));

            // The goal at x 21 stands one cell before the ground's last cell at 22.
            var goal = Trigger(map, "MissionPoint", 21, typeof(MissionPointTrigger), typeof(ParticleSystem), typeof(LevelIndexer));
            Host.SetField(goal.GetComponent<ParticleSystem>(), "_duration", 1f);

            // Names take the number as is: x -3 gives SavePoint-3, and x 18 gives SavePoint18.
            foreach (var x in new[] { -3, 18 })
            {
                var save = Trigger(map, "SavePoint" + x, x, typeof(SavePointTrigger), typeof(Animator), typeof(ParticleSystem));
                // The resurrect effect is the save point's own ParticleSystem, added through
                // Trigger's component list.
                Host.SetField(save.GetComponent<SavePointTrigger>(), "_resurrectEffect", save.GetComponent<ParticleSystem>());
                Host.AddClip(save.GetComponent<Animator>(), "Idle", 1);
                Host.AddClip(save.GetComponent<Animator>(), "Saved", 1);
            }

            // The trigger shares the player's x 0.
            var tutorial = Trigger(map, "TutorialTrigger", 0, typeof(TutorialUpdateTrigger)).GetComponent<TutorialUpdateTrigger>();
            Host.SetField(tutorial, "_title", "March on");
            // Action paths in the form TryGetActionBindingName takes; there are four entries, as
            // many as the hits of one command.
            Host.SetField(tutorial, "_actions", new[] { "Drum/Pata", "Drum/Pata", "Drum/Pata", "Drum/Pon" });
            return map;
        }

        /// <summary>
        /// An enemy on the Enemy layer, attacking on the beat through its animator and particles.
        /// </summary>
        private static GameObject Enemy(GameObject map, string name, float x, float y, params Type[] components)
        {
            var go = Child(map, name, x, y, components);
            go.AddComponent<Animator>();
            go.AddComponent<AutoAttack>();
            go.AddComponent<ParticleSystem>();
            go.layer = LayerMask.NameToLayer("Enemy");
            return go;
        }

        private static GameObject Trigger(GameObject map, string name, float x, params Type[] components)
        {
            var go = Child(map, name, x, 0.5f, components);
            // Every trigger gets a BoxCollider2D set as a trigger, at y 0.5 like the player.
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            return go;
        }

        private static ParticleSystem Particles(GameObject parent, string name)
        {
            var particles = Child(parent, name, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // Every effect made here gets a duration of 1.
            Host.SetField(particles, "_duration", 1f);
            return particles;
        }

        /// <summary>
        /// A tilemap on the Ground layer with one row of cells from x to x2.
        /// </summary>
        private static Tilemap MakeTilemap(GameObject parent, string name, TileBase tile, int x, int x2, int y, params Type[] components)
        {
            var go = Child(parent, name, 0, 0, typeof(Tilemap), typeof(TilemapCollider2D));
            // Every tilemap here, the weak one included, goes on the Ground layer, which the
            // bird's _layerMask also holds.
            go.layer = LayerMask.NameToLayer("Ground");
            foreach (var type in components)
            {
                go.AddComponent(type);
            }
            var tilemap = go.GetComponent<Tilemap>();
            // The range includes x2. The parameter x is advanced in place, and an x greater than
            // x2 leaves the tilemap empty.
            for (; x <= x2; x++)
            {
                tilemap.SetTile(new Vector3Int(x, y), tile);
            }
            return tilemap;
        }

        /// <summary>
        /// Returns the same asset, so the renaming fits inline in an argument.
        /// </summary>
        private static T Named<T>(T asset, string name) where T : UnityEngine.Object
        {
            asset.name = name;
            return asset;
        }

        // The tile break effect's classes are internal to the game's assembly.
        private static Type Internal(string name) => typeof(WeakTileLoader).Assembly.GetType("Assets.sources.map.tiles." + name);
    }
}
