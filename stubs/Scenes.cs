// Stand-in for the game's Unity scene files: each scene's objects built in code, with plain Inspector
// values, placeholder sounds (a name and a length) and the blank placeholder sprites in src/Resources.
using UnityEngine.UI;

namespace UnityEngine
{
    static class Scenes
    {
        internal static void Build(string scene)
        {
            switch (scene)
            {
                case "Main Menu":
                    MainMenu();
                    break;
                case "Shape Differentiator":
                    Game();
                    break;
                case "High Score":
                    HighScore();
                    break;
                case "Credits":
                    MainCamera().AddComponent<CreditsCtrl>();
                    break;
                default:
                    // An unknown name throws here, after the old scene's objects are already
                    // removed. Unity's SceneManager.LoadScene instead logs an error and loads
                    // nothing.
                    throw new System.ArgumentException("There is no scene named " + scene);
            }
        }

        static GameObject Make(string name, GameObject parent = null, bool inScene = true, Transform transform = null)
        {
            GameObject made = new GameObject(name, inScene && (parent == null || parent.inScene), transform ?? new Transform());
            made.transform.SetParent(parent?.transform);
            return made;
        }

        static GameObject UI(string name, GameObject parent = null, float width = 160, float height = 40, bool inScene = true)
        {
            return Make(name, parent, inScene, new RectTransform { rect = new Rect { width = width, height = height } });
        }

        static GameObject Label(string name, GameObject parent = null)
        {
            GameObject label = UI(name, parent);
            label.AddComponent<Text>();
            return label;
        }

        static GameObject Button(string name, GameObject parent = null)
        {
            GameObject button = UI(name, parent);
            button.AddComponent<SpriteRenderer>();
            return button;
        }

        static GameObject MainCamera()
        {
            GameObject camera = Make("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            return camera;
        }

        static void MainMenu()
        {
            MainCamera().AddComponent<AdsCtrl>();
            GameObject movingBackground = UI("Moving Background", null, 10, 10, false);
            movingBackground.AddComponent<BackgroundMove>();
            BackgroundCtrl background = Make("Background").AddComponent<BackgroundCtrl>();
            background.movingBackground = movingBackground;
            background.row = 3;
            background.col = 3;
        }

        static void Game()
        {
            // Created first, so its Start runs before ShapeDiffCtrl's.
            SoundCtrl sound = Make("Sound Maker").AddComponent<SoundCtrl>();
            sound.timeOut = new AudioClip("Time Out", 1.5f);
            sound.timeOutMusic = new AudioClip("Time Out Music", 30f);
            sound.openingMusic = new AudioClip("Opening Music", 30f);
            sound.timeTick = new AudioClip("Time Tick", 0.5f);
            sound.entrance = new AudioClip("Entrance", 1f);
            sound.tapRight = new AudioClip("Tap Right", 0.3f);
            sound.tapWrong = new AudioClip("Tap Wrong", 0.3f);
            sound.firstCountdown = new AudioClip("First Countdown", 3.5f);
            sound.gameMusic = new AudioClip("Game Music", 60f);

            GameObject camera = MainCamera();
            camera.AddComponent<AdsCtrl>();
            AnimationCtrl animation = camera.AddComponent<AnimationCtrl>();
            camera.AddComponent<HighScoreCtrl>();
            ShapeDiffCtrl game = camera.AddComponent<ShapeDiffCtrl>();

            Make("Background").AddComponent<SpriteRenderer>();
            Label("Score Text");
            Label("Level Text");
            GameObject timer = Button("Timer");
            timer.transform.position = new Vector3(0, 4.5f, 0);
            Button("Mute Button");
            Button("Unmute Button");
            Label("Countdown Number", UI("Panel Start Countdown", null, 720, 1280));
            GameObject timeUp = UI("Panel Time Up", null, 720, 1280);
            GameObject[] timeUpButtons = { Button("Restart Button", timeUp), Button("Continue Button", timeUp), Button("Score Button", timeUp), Button("Menu Button", timeUp) };
            UI("Pause Menu", null, 720, 1280);
            GameObject score = UI("Panel Score", null, 720, 1280);
            Label("End Screen Score Text", score);
            Label("Best Score Text", score);
            Button("Glow", score);
            GameObject newHighscore = UI("Panel New Highscore", null, 720, 1280);
            Label("New Highscore Text", newHighscore);
            Label("Input Name Text", newHighscore);

            GameObject tile = Make("Tile", null, false);
            tile.tag = "Tiles";
            tile.AddComponent<SpriteRenderer>();
            GameObject wrongSelect = Make("Wrong Select", null, false);
            wrongSelect.tag = "Effects";
            wrongSelect.transform.localScale = new Vector3(0.25f, 0.25f, 1);
            wrongSelect.AddComponent<SpriteRenderer>();
            wrongSelect.AddComponent<wrongEffectCtrl>();

            game.spriteTexture = new Texture2D { name = "Shapes" };
            game.tileObject = tile;
            game.wrongSelectionSprite = new Sprite { name = "Wrong Mark" };
            game.wrongSelectObject = wrongSelect;
            game.targetTimer = 5;
            game.targetRegenTimer = 3;
            animation.timerObject = timer;
            animation.timeUpPanel = timeUp;
            animation.tryAgainObjects = timeUpButtons;
        }

        static void HighScore()
        {
            HighScoreCtrl table = MainCamera().AddComponent<HighScoreCtrl>();
            table.isHighscorePage = true;
            UI("Panel", null, 720, 1280);
            GameObject row = UI("High Score Row", null, 600, 80, false);
            row.tag = "High Score Row";
            Label("Score", row);
            Button("Glow", row);
            Label("Name", row);
            table.rowPrefab = row;
        }
    }
}
