using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using selnero;
using Xunit;

namespace selnero.Tests
{
    /// <summary>
    /// The one game every test shares: CsLanguage.SetDictionary may run once per process. The
    /// storage stand-in's folder points at a temporary folder.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly string SaveRoot;
        public readonly GameStateManagementGame Game;
        public readonly ScreenManager Mgr;

        public GameFixture()
        {
            SaveRoot = Path.Combine(Path.GetTempPath(), "selnero-tests-" + Guid.NewGuid().ToString("N"));
            StorageDevice.RootFolder = SaveRoot;
            Game = new GameStateManagementGame();
            Mgr = Game.Components.OfType<ScreenManager>().First();
            // The logo leaves to the title; its leaving resets the screens, so it must be gone.
            StepUntil(() => Find<ScrLogo>() == null && Mgr.GetScreens().Length > 0);
        }

        public string SaveFile
        {
            get { return Path.Combine(SaveRoot, Mgr.iSaveFilePath, Mgr.iSaveFileName); }
        }

        public void DeleteSaveFile()
        {
            if (File.Exists(SaveFile))
            {
                File.Delete(SaveFile);
            }
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>Steps frames until the condition holds; fails after max frames.</summary>
        public void StepUntil(Func<bool> condition, int max = 600)
        {
            for (int i = 0; !condition(); i++)
            {
                if (i == max)
                {
                    Assert.Fail("condition not reached in " + max + " frames: " + Mgr.iNowMode + ", " + Mgr.iRequest);
                }
                Game.RunOneFrame();
            }
        }

        /// <summary>What the action writes to the console, such as the stand-in's message boxes.</summary>
        public string ConsoleOutput(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public T Find<T>() where T : GameScreen
        {
            return Mgr.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>The screen the manager gives input to: the topmost one coming on or active.</summary>
        public GameScreen Top
        {
            get
            {
                return Mgr.GetScreens().Last(s => s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active);
            }
        }

        /// <summary>A fresh key press (down now, up the frame before) handled by the top screen.</summary>
        public void Press(params Keys[] keys)
        {
            SetInput(new KeyboardState(keys), new GamePadState());
        }

        public void Press(Buttons button)
        {
            SetInput(new KeyboardState(), new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button));
        }

        void SetInput(KeyboardState keyboard, GamePadState pad)
        {
            InputState input = Mgr.input;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.LastKeyboardStates[i] = new KeyboardState();
                input.LastGamePadStates[i] = new GamePadState();
                input.CurrentKeyboardStates[i] = i == 0 ? keyboard : new KeyboardState();
                input.CurrentGamePadStates[i] = i == 0 ? pad : new GamePadState();
            }
            Top.HandleInput(input);
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.CurrentKeyboardStates[i] = new KeyboardState();
                input.CurrentGamePadStates[i] = new GamePadState();
            }
            Step(1);
        }

        /// <summary>The title screen, as the logo leaves it.</summary>
        public void ToTitle()
        {
            Mgr.iResetMenu("オープニング");
            StepUntil(() => Top is OpeningScreen && Mgr.iRequest == ScreenManager.eRequest.iNone);
        }

        /// <summary>A on the title with no save data: fresh data is created and the main menu opens.</summary>
        public void ToMenu()
        {
            DeleteSaveFile();
            ToTitle();
            Press(Keys.Enter);
            StepUntil(() => Top is MainMenuScreen && Mgr.iRequest == ScreenManager.eRequest.iNone);
        }

        /// <summary>はじめから on the menu: grade D map 1 opens on its intro.</summary>
        public void StartPlay()
        {
            ToMenu();
            Press(Keys.Enter);
            StepUntil(() => Mgr.iNowMode == iMode.iThrowInit);
        }

        /// <summary>Past the intro: the bird flies with a block, the stage fully shown.</summary>
        internal GameplayScreen Fly()
        {
            StartPlay();
            Press(Keys.Enter);
            GameplayScreen play = Find<GameplayScreen>();
            StepUntil(() => Mgr.iNowMode == iMode.iMove && play.TransitionPosition == 0);
            return play;
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(SaveRoot))
            {
                Directory.Delete(SaveRoot, true);
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
