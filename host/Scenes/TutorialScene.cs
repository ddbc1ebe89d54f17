// The host's builder of the 'Tutorial-Arctic' scene: the level's parts on the tutorial's own course (a section a step,
// each opening with a "Tutorial Section" trigger), the TutorialManager with its buttons, and the guide and pause panels
// that the tutorial's animator shows.
using MiveVex;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneParts;

namespace Host
{
    public static class TutorialScene
    {
        public const int Steps = 8, FeverStep = 6;
        const float SectionLength = 30f;
        static readonly GameObject[] sections = new GameObject[Steps];

        public static void Build()
        {
            Persistent.Ensure();
            LevelScene.Parts level = LevelScene.BuildLevel(new Vector3(0f, 0.5f, 2f));
            level.LevelManager.IsTutorial = true;
            GameObject.Find("Main Camera").AddComponent<MobileBlur>().enabled = false;
            level.Hud.Find("Pause Button").gameObject.SetActive(false);

            // The course: the steps' sections in order, no coin sections and no finish.
            SRunnerSpawner spawner = LevelScene.BuildSpawner(Vector3.zero);
            MultipleObjectPooler pooler = spawner.GetComponent<MultipleObjectPooler>();
            pooler.Pool.Clear();
            pooler.CoinMaps.Clear();
            pooler.FinishhMap = null;
            for (int step = 0; step < Steps; step++)
            {
                pooler.Pool.Add(new MultipleObjectPoolerObject { GameObjectToPool = Section(step) });
            }

            TutorialManager tm = new GameObject("TutorialManager").AddComponent<TutorialManager>();
            tm.tutorialLevels = new[] { spawner.gameObject };
            Transform canvas = Child("Tutorial UI", null);
            TutorialGuide guide = canvas.gameObject.AddComponent<TutorialGuide>();
            guide.animator = tm.animator = canvas.gameObject.AddComponent<Animator>();
            tm.PauseButton = Btn("Pause Button", canvas);
            tm.SkipButton = Btn("Skip Button", canvas);
            guide.panel = Child("Guide Panel", canvas).gameObject;
            guide.title = Text("Guide Title", guide.panel.transform);
            guide.text = Text("Guide Text", guide.panel.transform);
            guide.go = tm.TrainingGoButton = Btn("Go Button", guide.panel.transform);
            guide.ok = tm.GuideOKButton = Btn("OK Button", guide.panel.transform);
            guide.finish = tm.TutorialFinishButton = Btn("Finish Button", guide.panel.transform);
            guide.pause = Child("Pause Panel", canvas).gameObject;
            tm.ResumeButton = Btn("Resume Button", guide.pause.transform);
            tm.PauseHomeButton = Btn("Home Button", guide.pause.transform);
            tm.PauseMusicButton = Btn("Music Button", guide.pause.transform);
            tm.PauseSFXButton = Btn("SFX Button", guide.pause.transform);
            foreach (Button sound in new[] { tm.PauseMusicButton, tm.PauseSFXButton })
            {
                Child("Image", sound.transform, typeof(Image));
                Text(sound.gameObject.name.Replace("Button", "Btn Text"), sound.transform);
            }
            guide.panel.SetActive(false);
            guide.pause.SetActive(false);
        }

        // A step's section: flat ground with the step's trigger near its start; step 2 has coins to take on both sides,
        // step 3 a block in the way.
        static GameObject Section(int step)
        {
            if (sections[step] != null)
            {
                return sections[step];
            }
            Engine.Build(() =>
            {
                GameObject section = sections[step] = Engine.NewPrefab("Tutorial " + step);
                section.layer = LayerMask.NameToLayer("Ground");
                BoxCollider ground = section.AddComponent<BoxCollider>();
                ground.center = new Vector3(0f, -0.5f, SectionLength / 2f);
                ground.size = new Vector3(8f, 1f, SectionLength);
                section.AddComponent<ObjectBounds>();
                section.AddComponent<PoolableObject>();
                GameObject trigger = Piece(section.transform, "Tutorial Section", new Vector3(0f, 1f, 5f), new Vector3(8f, 2f, 1f));
                trigger.tag = "Tutorial Section";
                trigger.AddComponent<TutorialLevel>().index = step;
                if (step == 2)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        Piece(section.transform, "Coin", new Vector3(i % 2 == 0 ? -1.6f : 1.6f, 0.5f, 10f + 4f * i), Vector3.one).AddComponent<ItemComponent>().Type = ItemType.BronzeCoin;
                    }
                }
                else if (step == 3)
                {
                    Piece(section.transform, "Block", new Vector3(0f, 0.75f, 15f), new Vector3(1.5f, 1.5f, 0.5f)).tag = "NeonObstacles";
                }
            });
            return sections[step];
        }

        // A button on a plain Transform (SceneParts.Btn makes UI ones, on a RectTransform).
        static Button Btn(string name, Transform parent)
        {
            return Child(name, parent, typeof(Button)).GetComponent<Button>();
        }
    }

    /// <summary>
    /// Plays the tutorial animator's part: a new step ("NextTrigger" with "Tutorial") opens the guide panel with the
    /// step's title, text and button, and its clip's event stops the rider (the fever step fills the gauge instead and
    /// waits for the fever button); "Close" shuts the panel; "IsPause" shows the pause panel.
    /// </summary>
    public class TutorialGuide : MonoBehaviour
    {
        public Animator animator;
        public GameObject panel, pause;
        public TextMeshProUGUI title, text;
        public Button go, ok, finish;

        void LateUpdate()
        {
            if (Consume("Close"))
            {
                panel.SetActive(false);
            }
            if (Consume("NextTrigger"))
            {
                Show(animator.GetInteger("Tutorial"));
            }
            pause.SetActive(animator.GetBool("IsPause"));
        }

        void Show(int step)
        {
            // The built-in tutorial texts: the steps' titles are t001 on, their texts t009 on.
            title.text = LanguageManager.GetCurrentLanguageByCountryCode(string.Format("t{0:000}", step + 1));
            text.text = LanguageManager.GetCurrentLanguageByCountryCode(string.Format("t{0:000}", step + 1 + TutorialScene.Steps));
            go.gameObject.SetActive(step == 0);
            ok.gameObject.SetActive(step > 0 && step < TutorialScene.FeverStep);
            finish.gameObject.SetActive(step == TutorialScene.Steps - 1);
            panel.SetActive(true);
            if (step == TutorialScene.FeverStep)
            {
                TutorialManager.Instance.OnFeverHighlighted();
            }
            else
            {
                TutorialManager.Instance.StopPlayerFromAnim();
            }
        }

        bool Consume(string trigger)
        {
            bool set = animator.GetBool(trigger);
            animator.ResetTrigger(trigger);
            return set;
        }
    }
}
