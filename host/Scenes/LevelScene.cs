// The host's builder of the 'Arctic' scene: the run's managers, the rider, the camera, the HUD parts the rider calls
// and the course spawner; and the prefab table's course sections (blank placeholders on flat ground).
using System;
using System.Collections.Generic;
using MiveVex;
using MiveVex.Pool;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    /// <summary>
    /// Builds the level from plain GameObjects and sets each script's fields by hand. BuildLevel
    /// and BuildSpawner take a position and return what they made, so a caller can wire it further;
    /// Prefab answers the prefab table for "Sections/" paths.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>
        /// Ground length along z of each ordinary section. The coin map and fly fever sections
        /// place a coin every 4 below it: z 4, 8 … 36, nine coins.
        /// </summary>
        public const float SectionLength = 40f;

        /// <summary>The level's main objects, for the scenes built on it.</summary>
        public class Parts
        {
            public LevelManager LevelManager;
            public SnowBoardPlayer Rider;
            public Transform Hud;
        }

        /// <summary>
        /// Persistent.Ensure comes first, so a GameDataManager exists before the rider is made.
        /// LevelScreens.Build comes last because it looks up the GUIManager and CameraBehavior that
        /// BuildLevel creates.
        /// </summary>
        public static void Build()
        {
            Persistent.Ensure();
            // The rider starts at (0, 0.5, 2): half a unit above the ground's top at y 0 and 2
            // along the first section. The spawner starts at the origin.
            BuildLevel(new Vector3(0f, 0.5f, 2f));
            BuildSpawner(Vector3.zero);
            LevelScreens.Build();
        }

        /// <summary>Managers, rider, camera and HUD; the rider starts at start.</summary>
        public static Parts BuildLevel(Vector3 start)
        {
            Parts parts = new Parts();
            parts.LevelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
            new GameObject("GameManager", typeof(GameManager));
            new GameObject("InputManager", typeof(InputManager));
            new GameObject("ThemeManager", typeof(ThemeManager));
            parts.Rider = Rider(start);
            // Tagged MainCamera so Camera.main finds it. It sits 4 up and 7 behind the start,
            // which is (0, 4.5, -5) for Build's start, and CameraBehavior is given the rider as
            // its target.
            GameObject cam = new GameObject("Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = start + new Vector3(0f, 4f, -7f);
            cam.AddComponent<CameraBehavior>().target = parts.Rider.transform;
            parts.Hud = Hud();
            return parts;
        }

        static SnowBoardPlayer Rider(Vector3 start)
        {
            // The rider goes on the "player" layer. Its art is bare named children, with
            // components added only where a script's field points at them.
            GameObject go = new GameObject("Rider", typeof(SphereCollider), typeof(Rigidbody), typeof(RigidbodyInterface), typeof(RiderData));
            go.layer = LayerMask.NameToLayer("player");
            go.transform.position = start;
            // Body sits under Model Parent, and Effect is Body's sibling (body.parent is Model
            // Parent); Effect holds the trails and particles.
            Transform body = Child("Body", Child("Model Parent", go.transform));
            Transform effect = Child("Effect", body.parent);
            Child("Jump trail", effect);
            Child("Drift_Particle", Child("Drift_left", effect), typeof(ParticleSystem));
            Child("Drift_Particle", Child("Drift_right", effect), typeof(ParticleSystem));
            Child("Velocity Text", go.transform, typeof(TextMeshPro));
            go.AddComponent<FeverComponent>();
            go.AddComponent<ColorPlayerComp>();
            // The health bar is set to drain by itself, with a sprite and an "HP" sprite child
            // under it.
            HealthBarComponent health = go.AddComponent<HealthBarComponent>();
            health.isAutoDecrease = true;
            health.HPComp = Child("HP Comp", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            Child("HP", health.HPComp.transform, typeof(SpriteRenderer));
            PlayerEffectComp effects = go.AddComponent<PlayerEffectComp>();
            effects.LineRunParticle = Child("Line Run Particle", effect, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            effects.BoardDustParticle = Child("Board Dust", effect, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            go.AddComponent<CollectorComponent>();
            SnowBoardPlayer rider = go.AddComponent<SnowBoardPlayer>();
            rider.CharacterBody = Child("Character", body, typeof(Animator)).gameObject;
            rider.AlbatrossBody = Child("Albatross", body).gameObject;
            rider.RocketBody = Child("Rocket", body).gameObject;
            // Only the character body starts visible; the albatross and rocket bodies are switched
            // off.
            rider.AlbatrossBody.SetActive(false);
            rider.RocketBody.SetActive(false);
            rider.raycastStart = Child("Raycast Start", go.transform);
            return rider;
        }

        static Transform Hud()
        {
            // The HUD root becomes the GUIManager's in-game screen; every HUD part below is its
            // child or a child of one of its panels.
            Transform hud = new GameObject("In Game UI").transform;
            GUIManager gui = new GameObject("GUIManager").AddComponent<GUIManager>();
            gui.InGameUIScreen = hud.gameObject;
            InGameUICanvasComp ui = hud.gameObject.AddComponent<InGameUICanvasComp>();
            ui.score = Text("Score", hud);
            ui.DistanceSlider = Child("Distance Slider", hud, typeof(Slider)).GetComponent<Slider>();
            ui.coin = Text("Coin", hud);
            ui.ComboPanel = Child("Combo Panel", hud, typeof(Animator), typeof(CanvasGroup)).gameObject;
            ui.ComboCanvasGroup = ui.ComboPanel.GetComponent<CanvasGroup>();
            ui.comboText = Text("Combo Text", ui.ComboPanel.transform);
            ui.comboCountText = Text("Combo Count", ui.ComboPanel.transform);
            ui.comboMultiplierText = Text("Combo Multiplier", ui.ComboPanel.transform);
            // Each popup is one child holding a CanvasGroup and an Animator. Popup returns the
            // group and hands back the animator through the out field.
            ui.ArtifactCanvasGroup = Popup("Artifact Popup", hud, out ui.ArtifactAnimator);
            ui.AdBoxCanvasGroup = Popup("Ad Box Popup", hud, out ui.AdBoxAnimator);
            ui.AdBoxText = Text("Ad Box Text", ui.AdBoxCanvasGroup.transform);
            ui.MissionCompleteCanvasGroup = Popup("Mission Popup", hud, out ui.MissionAnimator);
            ui.MissionLevelText = Text("Mission Level", ui.MissionCompleteCanvasGroup.transform);
            ui.SkillInfoCanvasGroup = Popup("Skill Info", hud, out ui.SkillInfoAnimator);
            Transform skill = ui.SkillInfoCanvasGroup.transform;
            ui.ColorText = Text("Color Text", skill);
            ui.OppsText = Text("Opps Text", skill, "OPPS");
            ui.GoodText = Text("Good Text", skill, "GOOD");
            ui.GreatText = Text("Great Text", skill, "GREAT");
            ui.PerfectText = Text("Perfect Text", skill, "PERFECT");
            // Iterating a Transform gives its direct children, so all five skill texts made just
            // above (color and the four grades) start hidden.
            foreach (Transform grade in skill)
            {
                grade.gameObject.SetActive(false);
            }

            HealthBarUI health = Child("Health Bar", hud, typeof(Slider)).gameObject.AddComponent<HealthBarUI>();
            health.healthSlider = health.GetComponent<Slider>();
            health.healthText = Text("Health Text", health.transform);
            health.effectAnimator = Child("Health Effect", health.transform, typeof(Animator)).GetComponent<Animator>();
            Child("Coin Collect Effect", hud).gameObject.AddComponent<CoinCollectEffect>().trickText = Text("Trick Text", hud);

            // The pad's four direction hints start hidden. SwipeImage names them from the
            // direction: "Left" gives a "Left Swipe" image captioned "SWIPE LEFT".
            SwipePadHandler pad = Child("Swipe Pad", hud, typeof(Image)).gameObject.AddComponent<SwipePadHandler>();
            pad.LeftSwipeImage = SwipeImage("Left", pad.transform);
            pad.RightSwipeImage = SwipeImage("Right", pad.transform);
            pad.UpSwipeImage = SwipeImage("Up", pad.transform);
            pad.DownSwipeImage = SwipeImage("Down", pad.transform);

            // GameManager.Instance and InputManager.Instance are looked up at click time, not when
            // the button is built.
            Child("Pause Button", hud, typeof(Button)).GetComponent<Button>().onClick.AddListener(() => GameManager.Instance.Pause());
            Child("Fever Button", hud, typeof(Button)).GetComponent<Button>().onClick.AddListener(() => InputManager.Instance.FeverButtonDown());
            return hud;
        }

        static GameObject SwipeImage(string direction, Transform pad)
        {
            Transform image = Child(direction + " Swipe", pad, typeof(Image));
            Text(direction + " Swipe Text", image, "SWIPE " + direction.ToUpperInvariant());
            image.gameObject.SetActive(false);
            return image.gameObject;
        }

        static CanvasGroup Popup(string name, Transform parent, out Animator animator)
        {
            Transform popup = Child(name, parent, typeof(CanvasGroup), typeof(Animator));
            animator = popup.GetComponent<Animator>();
            return popup.GetComponent<CanvasGroup>();
        }

        /// <summary>The course: sections by difficulty met in order, a coin section for each change, the finish.</summary>
        public static SRunnerSpawner BuildSpawner(Vector3 position)
        {
            GameObject go = new GameObject("Spawner");
            go.transform.position = position;
            MultipleObjectPooler pooler = go.AddComponent<MultipleObjectPooler>();
            // Entries are added tier by tier, in the order listed below.
            pooler.PoolingMethod = PoolingMethods.OriginalOrderSequential;
            // A row's index becomes its difficulty by cast, so row 0 is difficulty 0. That gives
            // 14 entries (5, 5 and 4). "Obstacle" and "Rocket" appear in two rows; Prefabs.Get
            // caches by path, so both entries hold the same prefab object.
            string[][] byDifficulty =
            {
                new[] { "Coins", "Jump", "Obstacle", "Rail", "Speed" },
                new[] { "Ramp", "Fly", "Obstacle", "Rocket", "Acrobatic" },
                new[] { "Center Fly", "Dead Obstacle", "Rocket", "Obstacle" },
            };
            for (int level = 0; level < byDifficulty.Length; level++)
            {
                foreach (string name in byDifficulty[level])
                {
                    pooler.Pool.Add(new MultipleObjectPoolerObject { GameObjectToPool = Prefabs.Get("Sections/" + name), Difficulty = (SRunMapDifficulty)level });
                }
            }
            // One coin map entry per difficulty, from 0 up to HARD, all the same "Sections/Coin
            // Map" prefab.
            for (int level = 0; level <= (int)SRunMapDifficulty.HARD; level++)
            {
                pooler.CoinMaps.Add(new MultipleObjectPoolerObject { GameObjectToPool = Prefabs.Get("Sections/Coin Map"), Difficulty = (SRunMapDifficulty)level });
            }
            pooler.FinishhMap = Prefabs.Get("Sections/Finish");
            pooler.FlyFeverMap = Prefabs.Get("Sections/Fly Fever");
            SRunnerSpawner spawner = go.AddComponent<SRunnerSpawner>();
            spawner.MaximumZGap = 0f;
            return spawner;
        }

        /// <summary>
        /// Returns null for a path outside "Sections/" or with no entry in sections, leaving it to
        /// the table's other providers. Substring(9) strips the nine characters of "Sections/", so
        /// "Sections/Jump" looks up "Jump".
        /// </summary>
        public static GameObject Prefab(string path)
        {
            Action<Transform> fill;
            if (!path.StartsWith("Sections/") || !sections.TryGetValue(path.Substring(9), out fill))
            {
                return null;
            }
            GameObject section = null;
            Engine.Build(() =>
            {
                section = Engine.NewPrefab(path.Substring(9));
                // Fly Fever gets no ground, collider or bounds; its coins float at y 2.5.
                if (path != "Sections/Fly Fever")
                {
                    // the finish section runs past the goal, which the spawner places it 100 before
                    float length = path == "Sections/Finish" ? 110f : SectionLength;
                    section.layer = LayerMask.NameToLayer("Ground");
                    BoxCollider ground = section.AddComponent<BoxCollider>();
                    // The ground box is 8 wide and 1 tall, with its centre at y -0.5 so its top is
                    // y 0, and it spans z 0 to length. For 40 the centre is at z 20.
                    ground.center = new Vector3(0f, -0.5f, length / 2f);
                    ground.size = new Vector3(8f, 1f, length);
                    section.AddComponent<ObjectBounds>();
                }
                // Every section, Fly Fever included, is made poolable; fill adds its contents
                // last.
                section.AddComponent<PoolableObject>();
                fill(section.transform);
            });
            return section;
        }

        // What each section holds, at x across the slope and z along the section; the ground's top is at y 0.
        static readonly Dictionary<string, Action<Transform>> sections = new Dictionary<string, Action<Transform>>
        {
            { "Coins", s => { Item(s, ItemType.BronzeCoin, 0f, 10f); Item(s, ItemType.SilverCoin, 0f, 16f); Item(s, ItemType.GoldCoin, 0f, 22f); Item(s, ItemType.Artifact, 0f, 26f); Item(s, ItemType.AdBox, 0f, 30f); Item(s, ItemType.Heart, 0f, 34f); } },
            { "Jump", s => Pad(s, AreaEffector.AreaType.JUMP, 10f, new Vector3(0f, 1f, 1f), 12f) },
            { "Obstacle", s => { Block(s, "NeonObstacles", -1.6f, 15f); Item(s, ItemType.Heart, 0f, 32f); } },
            { "Dead Obstacle", s => { Block(s, "DeadObstacle", 1.6f, 20f); Item(s, ItemType.Heart, 0f, 32f); } },
            { "Rail", s => Piece(s, "Rail", new Vector3(0f, 1f, 20f), new Vector3(0.4f, 0.2f, 20f), "Line Run", typeof(LineRunObject)) },
            { "Speed", s => Pad(s, AreaEffector.AreaType.ACCEL, 10f, Vector3.forward, 16f) },
            { "Ramp", s => { Pad(s, AreaEffector.AreaType.CONTINUE_JUMP_SLOPE_PER_FRAME, 10f, new Vector3(0f, 1f, 2f), 12f); Item(s, ItemType.Heart, 0f, 34f); } },
            { "Acrobatic", s => Pad(s, AreaEffector.AreaType.JUMP, 10f, new Vector3(0f, 1f, 1f), 10f).isAcrobatic = true },
            { "Fly", s => Item(s, ItemType.Fly, 0f, 10f) },
            { "Center Fly", s => Item(s, ItemType.CenterFly, 0f, 10f) },
            { "Rocket", s => Item(s, ItemType.Rocket, 0f, 10f) },
            { "Coin Map", s => { for (float z = 4f; z < SectionLength; z += 4f) Item(s, ItemType.BronzeCoin, 0f, z); } },
            { "Fly Fever", s => { for (float z = 4f; z < SectionLength; z += 4f) Item(s, ItemType.SilverCoin, 0f, z, 2.5f); } },
            { "Finish", s =>
                {
                    // A strip as wide as the 8-wide ground at z 5, tagged "Game Finish".
                    Piece(s, "Finish Line", new Vector3(0f, 1f, 5f), new Vector3(8f, 2f, 1f), null).tag = "Game Finish";
                    Transform path = Child("Finish Path", s);
                    // Four nodes are added in order under "Finish Path": up to 6 by z 55, level to
                    // z 80, then down to 0.5 at z 105, inside the 110 of ground.
                    foreach (Vector3 node in new[] { new Vector3(0f, 4f, 30f), new Vector3(0f, 6f, 55f), new Vector3(0f, 6f, 80f), new Vector3(0f, 0.5f, 105f) })
                    {
                        Child("Node", path).localPosition = node;
                    }
                }
            },
        };

        static void Block(Transform section, string tag, float x, float z)
        {
            // The block is 1.5 high and placed at y 0.75, half its height. Its tag is the name
            // passed in, "NeonObstacles" or "DeadObstacle".
            Piece(section, tag, new Vector3(x, 0.75f, z), new Vector3(1.5f, 1.5f, 0.5f), null).tag = tag;
        }

        static AreaEffector Pad(Transform section, AreaEffector.AreaType type, float z, Vector3 direction, float length)
        {
            // The pad spans the full 8 width and 4 along z at y 0.25, and is named after its type,
            // such as "JUMP Pad". It carries an AreaDetector and an AreaEffector and is returned
            // so "Acrobatic" can set isAcrobatic.
            AreaEffector pad = Piece(section, type + " Pad", new Vector3(0f, 0.25f, z), new Vector3(8f, 0.5f, 4f), null, typeof(AreaDetector)).AddComponent<AreaEffector>();
            pad.areaType = type;
            pad.velocityDirection = direction;
            pad.velocityLength = length;
            return pad;
        }

        static void Item(Transform section, ItemType type, float x, float z, float y = 0.5f)
        {
            // The item is named after its type, such as "BronzeCoin", and sits at y 0.5 unless
            // another height is given.
            GameObject item = Piece(section, type.ToString(), new Vector3(x, y, z), Vector3.one, null);
            item.AddComponent<ItemComponent>().Type = type;
        }
    }

    /// <summary>Gives the rider the equipped character and board before the rider wakes, as the level's loader does.</summary>
    public class RiderData : MonoBehaviour
    {
        /// <summary>
        /// Reads the equipped character and board from GameDataManager.Instance; Build's
        /// Persistent.Ensure makes a GameDataManager, if none exists, before the rider is built.
        /// </summary>
        void Awake()
        {
            SnowBoardPlayer rider = GetComponent<SnowBoardPlayer>();
            rider.characterData = GameDataManager.Instance.GetEquipedCharacter();
            rider.boardData = GameDataManager.Instance.GetEquipedBoard();
        }
    }
}
