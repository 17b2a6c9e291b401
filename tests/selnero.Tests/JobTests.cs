/*
 * Drives the game end to end through the shared fixture F, pressing keys and pad buttons and
 * stepping frames until the screen stack or the manager's mode reaches the state each job should
 * produce. F owns the running game, its ScreenManager and the save file, and is shared by every
 * class in the "Game" collection. Tests therefore read and change the same Mgr and gData state,
 * and they restore trial mode and remove event handlers in finally blocks. EndGrade jumps straight
 * to the end of a grade with a chosen star count. SavedData reads back what the game wrote to
 * disk, so a test can check both the in-memory result and the persisted one.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using selnero;
using Xunit;

namespace selnero.Tests
{
    /// <summary>The player's jobs, driven through the screens' HandleInput as a player would.</summary>
    [Collection("Game")]
    public class JobTests
    {
        readonly GameFixture F;

        public JobTests(GameFixture fixture)
        {
            F = fixture;
        }

        /// <summary>
        /// Shorthand for the fixture's manager; every test reaches game state through it.
        /// </summary>
        ScreenManager Mgr
        {
            get { return F.Mgr; }
        }

        /// <summary>The last map of the grade ends with the given number of stars.</summary>
        void EndGrade(int stars)
        {
            // Moves to map 10 of the current difficulty and grade, which is the last map because
            // iSetMap never goes above 10, and points iCurLevel at that level so the grade-end
            // logic sees the final map.
            Mgr.gData.iSetMap(Mgr.gData.LL00, Mgr.gData.LG01, 10);
            Mgr.iCurLevel = Mgr.lstLevel[Mgr.gData.LL00][Mgr.gData.LG01][10];
            // The star count is the number of entries in iMedalCount, so EndGrade(14) leaves
            // fourteen zero entries.
            Mgr.iData.iMedalCount.Clear();
            for (int i = 0; i < stars; i++)
            {
                Mgr.iData.iMedalCount.Add(0);
            }
            // Forcing the final bonus-wait mode makes the manager end the grade on its next
            // updates; the helper waits for ScrGradeClear, then steps three more frames before the
            // caller inspects it.
            Mgr.iNowMode = iMode.iStageClearBonusWait_End;
            F.StepUntil(() => F.Top is ScrGradeClear);
            F.Step(3);
        }

        GameSaveData SavedData()
        {
            // Deserializes a fresh GameSaveData from the file, independent of Mgr.gData, so
            // assertions see only what was actually written.
            using (Stream stream = File.OpenRead(F.SaveFile))
            {
                return (GameSaveData)new XmlSerializer(typeof(GameSaveData)).Deserialize(stream);
            }
        }

        [Fact]
        public void StartShowsTheLogoThenTheTitle()
        {
            // After one frame the logo is on top; within 200 frames it must be gone, leaving the
            // opening screen over a background and the manager in title mode.
            Mgr.AddScreen(new ScrLogo(1f, 0.2f, 0.2f, ScreenManager.ScreenMode.open), null);
            F.Step(1);
            Assert.IsType<ScrLogo>(F.Top);

            F.StepUntil(() => F.Find<ScrLogo>() == null, 200);
            Assert.IsType<OpeningScreen>(F.Top);
            Assert.NotNull(F.Find<BackgroundScreen>());
            Assert.Equal(ScreenManager.ScreenMode.title, Mgr.iScreenMode);
        }

        [Fact]
        public void LoadCreatesTheSaveDataAndOpensTheMenuOverTheScoreBoard()
        {
            // With the save file deleted, Enter on the title has to create it. The test waits for
            // both the menu and iRequest back at iNone, because the file is checked only once the
            // request has finished.
            F.DeleteSaveFile();
            F.ToTitle();

            F.Press(Keys.Enter);
            F.StepUntil(() => F.Top is MainMenuScreen && Mgr.iRequest == ScreenManager.eRequest.iNone);

            Assert.True(File.Exists(F.SaveFile));
            // A fresh save's first stage record is grade "C", stage "C-1".
            GameSaveData.ClearStageInfoS stage = SavedData().StData[0][1][0];
            Assert.Equal(new[] { "C", "C-1" }, new[] { stage.Grade, stage.StageName });
            Assert.True(Mgr.iSaveUse);
            Assert.NotNull(F.Find<ScoreScreen>());
            Assert.Equal(ScreenManager.ScreenMode.main, Mgr.iScreenMode);
        }

        [Fact]
        public void BuyWithNobodySignedInAsksToConfirmTheAccount()
        {
            F.ToTitle();
            // Console output is captured while X is pressed on the pad; with nobody signed in, the
            // expected message depends on CsLanguage.iLanguage, and the title stays on top.
            string output = F.ConsoleOutput(() => F.Press(Buttons.X));

            Assert.Contains(CsLanguage.iLanguage == 0 ? "アカウントを確認してください。" : "Please confirm it.", output);
            Assert.IsType<OpeningScreen>(F.Top);
        }

        [Fact]
        public void QuitAsksFirstThenFadesOutAndExits()
        {
            F.ToTitle();
            F.Press(Keys.Escape);
            // The first Escape opens the quit question; Down then Enter picks the other answer and
            // returns to the title.
            Assert.Equal("ゲームをやめますか?", Assert.IsType<ExitMenuScreen>(F.Top).menuTitle);
            F.Press(Keys.Down);
            F.Press(Keys.Enter);
            Assert.IsType<OpeningScreen>(F.Top);

            bool exited = false;
            // The handler records the exit and cancels it so the test process survives; it is
            // removed in finally because the game is shared with later tests.
            EventHandler<ExitingEventArgs> onExiting = (sender, e) => { exited = true; e.Cancel = true; };
            F.Game.Exiting += onExiting;
            try
            {
                // Confirming the quit shows the logo while the game fades, and Exiting must fire
                // within 400 frames.
                F.Press(Keys.Escape);
                F.Press(Keys.Enter);
                Assert.IsType<ScrLogo>(F.Top);
                F.StepUntil(() => exited, 400);
            }
            finally
            {
                F.Game.Exiting -= onExiting;
            }

            // 終了 is the menu's last entry, as ゲームをやめる is the game-over menu's.
            F.ToMenu();
            // Up from the first entry lands on the last one, so Enter opens the exit question.
            F.Press(Keys.Up);
            F.Press(Keys.Enter);
            Assert.IsType<ExitMenuScreen>(F.Top);
            // The game-init menu is pushed directly, with an empty title, to check its last entry
            // the same way.
            Mgr.AddScreen(new MenuGameInit(""), null);
            F.Press(Keys.Up);
            F.Press(Keys.Enter);
            Assert.IsType<ExitMenuScreen>(F.Top);
        }

        [Fact]
        public void MenuPicksAClearedGradeAndStartsIt()
        {
            F.ToMenu();
            // Setting ClearedGrade[0] to 2 unlocks grades up to index 2 on difficulty 0;
            // iResetMenu rebuilds the menu so the change is offered.
            Mgr.gData.ClearedGrade[0] = 2;
            Mgr.iResetMenu("メニュー");
            F.StepUntil(() => F.Top is MainMenuScreen);

            // Three presses of Right stop at 2, so the grade choice cannot pass the cleared grade.
            F.Press(Keys.Right);
            F.Press(Keys.Right);
            F.Press(Keys.Right);
            Assert.Equal(2, Mgr.gData.LG01);

            // Enter starts play at difficulty 0, grade 2, map 1, since map 0 is never picked.
            F.Press(Keys.Enter);
            Assert.NotNull(F.Find<GameplayScreen>());
            Assert.Equal(new[] { 0, 2, 1 }, new[] { Mgr.gData.LL00, Mgr.gData.LG01, Mgr.gData.LM02 });

            // 難易度 is offered once a difficulty is cleared.
            Mgr.gData.ClearedLevel = 1;
            Mgr.iResetMenu("メニュー");
            F.StepUntil(() => F.Top is MainMenuScreen);
            // Down moves to the difficulty row, and Right raises LL00 to 1 now that ClearedLevel
            // allows it.
            F.Press(Keys.Down);
            F.Press(Keys.Right);
            Assert.Equal(1, Mgr.gData.LL00);
        }

        [Fact]
        public void PlayFliesTheBirdAndDropsABlockOntoTheIsland()
        {
            F.StartPlay();
            // The level's first medal band must start at 0 drops.
            Assert.Equal(0, Mgr.iCurLevel.iMedal[0].MIN);

            // Enter starts the throw; the bird's X must change within three frames of the move
            // mode.
            F.Press(Keys.Enter);
            F.StepUntil(() => Mgr.iNowMode == iMode.iMove);
            float x = Mgr.iData.iCrowPos.X;
            F.Step(3);
            Assert.NotEqual(x, Mgr.iData.iCrowPos.X);

            // Waits until |iCrowPos.X + 20 - 640| < 30, meaning X is between 590 and 650, then
            // drops; iDropCount reaching 2 shows the drop was counted.
            F.StepUntil(() => Math.Abs(Mgr.iData.iCrowPos.X + 20 - 640) < 30);
            F.Press(Keys.Enter);
            F.StepUntil(() => Mgr.iData.iDropCount == 2);

            // It rests on the island, above the sea and below the line.
            Assert.InRange(Mgr.iData.iBlockMinY, Mgr.iCurLevel.iBorderLine, Mgr.iAreaGame.Bottom - 32);
        }

        [Fact]
        public void GradeEndShowsItsScreenKeepsTheScoreAndBReturnsToTheMenu()
        {
            F.StartPlay();
            // Ending with 14 stars sets the [0][0] high score to 14 in memory at once, and on disk
            // once the save request returns to iNone; Escape then goes back to the menu.
            EndGrade(14);

            Assert.Equal(14, Mgr.gData.HighScores[0][0].Score);
            F.StepUntil(() => Mgr.iRequest == ScreenManager.eRequest.iNone);
            Assert.Equal(14, SavedData().HighScores[0][0].Score);

            F.Press(Keys.Escape);
            F.StepUntil(() => F.Top is MainMenuScreen);
        }

        [Fact]
        public void GradeEndUnlocksTheNextGradeOnlyWhenClearedAndTheLastDifficultyPlaysTheEnding()
        {
            // Trial mode is switched off so grades can unlock, and it is restored in finally
            // because TrialModeOffersOnlyGradeDAndUnlocksNothing expects it on.
            Guide.IsTrialMode = false;
            try
            {
                F.StartPlay();
                // ClearedGrade[0] is reset before each run. 11 stars shows "Game is over!" and
                // unlocks nothing, while 12 stars clears grade D and sets ClearedGrade[0] to 1.
                Mgr.gData.ClearedGrade[0] = 0;
                EndGrade(11);
                Assert.Contains("Game is over!", F.Find<ScrGradeClear>().rolls);
                Assert.Equal(0, Mgr.gData.ClearedGrade[0]);

                F.StartPlay();
                Mgr.gData.ClearedGrade[0] = 0;
                EndGrade(12);
                Assert.Contains("You cleared GRADE D!", F.Find<ScrGradeClear>().rolls);
                Assert.Equal(1, Mgr.gData.ClearedGrade[0]);

                F.StartPlay();
                // On difficulty 2, grade 4 with ClearedLevel 1, 30 stars raises ClearedLevel to 2,
                // and the rolls include a "!STAFF" entry.
                Mgr.gData.iSetMap(2, 4, 1);
                Mgr.gData.ClearedGrade[2] = 4;
                Mgr.gData.ClearedLevel = 1;
                EndGrade(30);
                Assert.Equal(2, Mgr.gData.ClearedLevel);
                Assert.Contains("!STAFF", F.Find<ScrGradeClear>().rolls);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void PauseResumesGivesUpTheStageOrGoesBackToTheMenu()
        {
            // While paused, the bird's X must not move over five frames.
            F.Fly();

            F.Press(Keys.Escape);
            Assert.IsType<PauseMenuScreen>(F.Top);
            float x = Mgr.iData.iCrowPos.X;
            F.Step(5);
            Assert.Equal(x, Mgr.iData.iCrowPos.X);

            // Up then Enter resumes, and the bird moves again within three frames.
            F.Press(Keys.Up);
            F.Press(Keys.Enter);
            F.Step(3);
            Assert.NotEqual(x, Mgr.iData.iCrowPos.X);

            // Escape then Enter gives up the stage. It passes through the bonus key wait, and
            // after Enter the next throw begins on map 2.
            F.Press(Keys.Escape);
            F.Press(Keys.Enter);
            F.StepUntil(() => Mgr.iNowMode == iMode.iStageClearBonusWait_KeyWait);
            F.Press(Keys.Enter);
            F.StepUntil(() => Mgr.iNowMode == iMode.iThrowInit);
            Assert.Equal(2, Mgr.gData.LM02);

            // Two Downs and Enter open the exit question; Escape from it returns to the pause menu
            // rather than the game.
            F.Press(Keys.Escape);
            F.Press(Keys.Down);
            F.Press(Keys.Down);
            F.Press(Keys.Enter);
            Assert.IsType<ExitMenuScreen>(F.Top);
            F.Press(Keys.Escape);

            Assert.IsType<PauseMenuScreen>(F.Top);
            // Up then Enter leaves to the main menu; the test waits for iRequest to clear as well.
            F.Press(Keys.Up);
            F.Press(Keys.Enter);
            F.StepUntil(() => F.Top is MainMenuScreen && Mgr.iRequest == ScreenManager.eRequest.iNone);
        }

        [Fact]
        public void OptionsChangeEverySettingAndLeavingSavesThem()
        {
            F.ToMenu();
            F.Press(Keys.Down);
            F.Press(Keys.Enter);
            Assert.IsType<OptionsMenuScreen>(F.Top);

            // Left on the language row keeps Japanese text. Right sets iLanguage to 1 and switches
            // the lookup of "オプション" to "Option".
            F.Press(Keys.Left);
            Assert.Equal("オプション", CsLanguage.getLanguage("オプション"));
            F.Press(Keys.Right);
            Assert.Equal(1, Mgr.gData.iLanguage);
            Assert.Equal("Option", CsLanguage.getLanguage("オプション"));

            // Starting from 0.5, Right on music gives 0.9, and Left on sound effects and on
            // vibration gives 0.35 each.
            F.Press(Keys.Down);
            F.Press(Keys.Right);
            F.Press(Keys.Down);
            F.Press(Keys.Left);
            F.Press(Keys.Down);
            F.Press(Keys.Left);
            Assert.Equal(new[] { 0.9f, 0.35f, 0.35f }, new[] { Mgr.gData.VolumeMusic, Mgr.gData.VolumeSE, Mgr.gData.Vibration });

            // The Shift+L+S chord unlocks every difficulty and grade and starts the fireball
            // particles.
            F.Press(Keys.LeftShift, Keys.L, Keys.S);
            Assert.Equal(2, Mgr.gData.ClearedLevel);
            Assert.Equal(new[] { 4, 4, 4 }, Mgr.gData.ClearedGrade);
            Assert.True(Mgr.PSFireBall.LiveCount > 0);

            // Escape leaves the options, which saves them; the file must then hold the new volumes
            // and language.
            F.Press(Keys.Escape);
            F.StepUntil(() => F.Top is MainMenuScreen && Mgr.iRequest == ScreenManager.eRequest.iNone);
            GameSaveData saved = SavedData();
            Assert.Equal(new[] { 0.9f, 0.35f, 0.35f }, new[] { saved.VolumeMusic, saved.VolumeSE, saved.Vibration });
            Assert.Equal(1, saved.iLanguage);
        }

        [Fact]
        public void HowToPlayOpensTheHelpAndAClosesIt()
        {
            F.ToMenu();
            // The third menu entry opens the help screen; after two frames Enter closes it back to
            // the menu.
            F.Press(Keys.Down);
            F.Press(Keys.Down);
            F.Press(Keys.Enter);
            Assert.IsType<MenuScreenPlayHelp>(F.Top);
            F.Step(2);

            F.Press(Keys.Enter);
            Assert.IsType<MainMenuScreen>(F.Top);
        }

        [Fact]
        public void SavedProgressScoresAndSettingsAreReadOnTheNextStart()
        {
            F.ToMenu();
            Mgr.gData.VolumeMusic = 0.9f;
            Mgr.gData.iSetHighScore(1, 3, 25);
            Mgr.gData.ClearedGrade[1] = 3;
            // iBeginShowselector("保存") writes the changed music volume, high score and grade.
            // Replacing gData with a blank object then forces the next load from the title to
            // restore them from the file.
            Mgr.iBeginShowselector("保存");
            F.StepUntil(() => Mgr.iRequest == ScreenManager.eRequest.iNone);

            Mgr.gData = new GameSaveData();
            F.ToTitle();
            F.Press(Keys.Enter);
            F.StepUntil(() => F.Top is MainMenuScreen && Mgr.iRequest == ScreenManager.eRequest.iNone);

            Assert.Equal(0.9f, Mgr.gData.VolumeMusic);
            Assert.Equal(25, Mgr.gData.HighScores[1][3].Score);
            Assert.Equal(3, Mgr.gData.ClearedGrade[1]);
        }

        [Fact]
        public void TrialModeOffersOnlyGradeDAndUnlocksNothing()
        {
            // Trial mode is on by default. Right cannot move past grade 0, and even 20 stars
            // leaves ClearedGrade[0] and ClearedLevel at 0.
            Assert.True(Guide.IsTrialMode);
            F.ToMenu();
            F.Press(Keys.Right);
            Assert.Equal(0, Mgr.gData.LG01);

            F.Press(Keys.Enter);
            F.StepUntil(() => Mgr.iNowMode == iMode.iThrowInit);
            EndGrade(20);
            Assert.Equal(0, Mgr.gData.ClearedGrade[0]);
            Assert.Equal(0, Mgr.gData.ClearedLevel);
        }
    }
}
