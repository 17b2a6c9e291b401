/*
 * Checks game rules that need the running game fixture: loaded asset counts, language lookup, menu
 * input, screen transitions, block collision against the ground mask, item effects, drawn colours,
 * retrying a save, and audio volumes. The tests read and change the shared ScreenManager directly
 * and restore what they change, such as the language, a texture or the input states, so later
 * tests start from the same state.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using selnero;
using Xunit;

namespace selnero.Tests
{
    /// <summary>The rules under the jobs that need the running game.</summary>
    [Collection("Game")]
    public class GameRuleTests
    {
        readonly GameFixture F;

        public GameRuleTests(GameFixture fixture)
        {
            F = fixture;
        }

        ScreenManager Mgr
        {
            get { return F.Mgr; }
        }

        [Fact]
        public void StartLoadsEveryAssetThroughTheScreenManager()
        {
            // Counts for every asset dictionary the screen manager fills at start; adding or
            // removing content changes these numbers.
            Assert.Equal(41, Mgr.iTex.Count);
            Assert.Equal(new[] { "MSG", "ARIAL" }, Mgr.iFont.Keys);
            Assert.Equal(47, Mgr.iSound.Count);
            Assert.Equal(6, Mgr.iSong.Count);
            Assert.NotNull(Mgr.iEffect["refraction"].Parameters["DisplacementScroll"]);
            Assert.Equal(32, Mgr.iTex["block01"].Width);

            // MessageTable lists what the text font must hold.
            foreach (char c in string.Concat(SimpleMessage.MessageTable.Messages).Replace("\r\n", ""))
            {
                Assert.Contains(c, Mgr.iFont["MSG"].Characters);
            }
        }

        [Fact]
        public void LanguageLookupFallsBackToTheJapaneseKey()
        {
            // The language is static and shared, so it is saved here and restored in finally.
            int language = CsLanguage.iLanguage;
            try
            {
                CsLanguage.iLanguage = (int)GlobalsGame.EnumLanguage.日本語;
                Assert.Equal("終了", CsLanguage.getLanguage("終了"));
                CsLanguage.iLanguage = (int)GlobalsGame.EnumLanguage.English;
                Assert.Equal("Quit", CsLanguage.getLanguage("終了"));
                // A key with no translation comes back unchanged.
                Assert.Equal("未訳", CsLanguage.getLanguage("未訳"));
            }
            finally
            {
                CsLanguage.iLanguage = language;
            }
        }

        [Fact]
        public void InputCountsOnlyFreshPressesAndNamesThePlayer()
        {
            InputState input = Mgr.input;
            PlayerIndex player;

            // In keyboard slot 0, Space up in the last state and down now is a fresh press,
            // credited to PlayerIndex.One.
            input.LastKeyboardStates[0] = new KeyboardState();
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Space);
            Assert.True(input.IsMenuSelect(null, out player));
            Assert.Equal(PlayerIndex.One, player);

            // Once it was already held in the last state, the same Space no longer counts.
            input.LastKeyboardStates[0] = new KeyboardState(Keys.Space);
            Assert.False(input.IsMenuSelect(null, out player));

            input.CurrentKeyboardStates[0] = new KeyboardState();
            input.LastGamePadStates[1] = new GamePadState();
            // Pad slot 1 pressing B counts as a cancel for PlayerIndex.Two when any player is
            // allowed, but not when only One is asked for.
            input.CurrentGamePadStates[1] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.B);
            Assert.True(input.IsMenuCancel(null, out player));
            Assert.Equal(PlayerIndex.Two, player);
            Assert.False(input.IsMenuCancel(PlayerIndex.One, out player));

            // A stick direction counts only past a deflection of 0.1.
            input.CurrentGamePadStates[1] = new GamePadState(new Vector2(-0.05f, 0), Vector2.Zero, 0, 0, Buttons.LeftThumbstickLeft);
            Assert.False(input.IsLeft(null));
            input.CurrentGamePadStates[1] = new GamePadState(new Vector2(-0.8f, 0), Vector2.Zero, 0, 0, Buttons.LeftThumbstickLeft);
            Assert.True(input.IsLeft(null));

            // Clears pad 1 so the stick press does not carry into later tests.
            input.CurrentGamePadStates[1] = new GamePadState();
        }

        [Fact]
        public void ScreensTransitionOnAndOffAndExitRemovesThem()
        {
            F.ToMenu();
            // The title takes 0.5 s each way: 0.15 s moves it by 0.3.
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.15));
            OpeningScreen screen = new OpeningScreen();
            Mgr.AddScreen(screen, null);

            // First update: 1 − 0.3 = 0.7, still TransitionOn.
            screen.Update(frame, false, false);
            Assert.Equal(ScreenState.TransitionOn, screen.ScreenState);
            Assert.Equal(0.7f, screen.TransitionPosition, 3);
            // Three more frames take the position to 0.4, then 0.1, then clamp it to 0, so the
            // screen is Active at full alpha.
            for (int i = 0; i < 3; i++)
            {
                screen.Update(frame, false, false);
            }
            Assert.Equal(ScreenState.Active, screen.ScreenState);
            Assert.Equal(1f, screen.TransitionAlpha);
            Assert.True(screen.IsActive);

            // When another screen holds focus, this screen is no longer active, even though its
            // state stays Active.
            screen.Update(frame, true, false);
            Assert.False(screen.IsActive);

            screen.ExitScreen();
            Assert.True(screen.IsExiting);
            // Exiting moves the position to 0.3, 0.6 and 0.9, so the screen is still fading out
            // and still listed. The fourth update reaches 1 and removes it.
            for (int i = 0; i < 3; i++)
            {
                screen.Update(frame, false, false);
            }
            Assert.Equal(ScreenState.TransitionOff, screen.ScreenState);
            Assert.Contains(screen, Mgr.GetScreens());
            screen.Update(frame, false, false);
            Assert.DoesNotContain(screen, Mgr.GetScreens());

            // With no off-time a screen leaves at once and unloads: the options save on unload.
            OptionsMenuScreen options = new OptionsMenuScreen();
            Mgr.AddScreen(options, null);
            options.ExitScreen();
            Assert.DoesNotContain(options, Mgr.GetScreens());
            Assert.Equal(ScreenManager.eRequest.iSave, Mgr.iRequest);
            // Lets the pending save finish so the next test starts with no request.
            F.StepUntil(() => Mgr.iRequest == ScreenManager.eRequest.iNone);
        }

        [Fact]
        public void ABlockPushedSidewaysStopsAtTheStackBesideIt()
        {
            GameplayScreen play = F.Fly();
            // Copies block01's pixels into Mgr.NowBlockColor before the collision checks.
            Mgr.iTex["block01"].GetData(Mgr.NowBlockColor);
            // The block spans x 600 to 630, and the ground painted next starts at x 631, right
            // beside it.
            Rectangle block = new Rectangle(600, 300, 31, 31);
            Mgr.iSetTextureColor(new Rectangle(631, 300, 20, 32), Color.White);
            Mgr.iMaskRefresh();

            Vector2 move = new Vector2(2, 0);
            // A move to the right into the ground is cut to 0, and no hit is reported.
            Assert.False(play.iGetHitLR(block, ref move));
            Assert.Equal(0, move.X);

            // A move to the left into open space keeps the full −2.
            move = new Vector2(-2, 0);
            Assert.False(play.iGetHitLR(block, ref move));
            Assert.Equal(-2, move.X);

            // Ground from x 580 to 600 overlaps the block's left column, so even a zero move
            // reports a hit.
            Mgr.iSetTextureColor(new Rectangle(580, 300, 21, 32), Color.White);
            Mgr.iMaskRefresh();
            move = Vector2.Zero;
            Assert.True(play.iGetHitLR(block, ref move));
        }

        /// <summary>The block has landed on an item: its event runs to the end.</summary>
        void Land(string item, Rectangle place, int plusMax)
        {
            Mgr.iActiveAction = new CSParts(item, place, plusMax, 30);
            Mgr.iNowMode = iMode.iDropAction;
            F.StepUntil(() => Mgr.iActiveAction == null);
        }

        bool Solid(int x, int y)
        {
            // The collision data is stored row by row with texMask.Width pixels per row; any
            // nonzero alpha marks ground.
            return Mgr.iColHit[x + y * Mgr.texMask.Width].A > 0;
        }

        [Fact]
        public void ItemsActWhenABlockLandsOnThem()
        {
            F.Fly();
            // Cleared so the medal totals below come only from these two landings.
            Mgr.iData.iMedalCount.Clear();
            Land("金", new Rectangle(640, 500, 32, 32), 5);
            Land("銅", new Rectangle(640, 500, 32, 32), 5);
            Assert.Equal(new[] { 0, 0, 0, 2 }, Mgr.iData.iMedalCount);

            int calm = Mgr.iNxtWindZero;
            Land("霊", new Rectangle(640, 500, 32, 32), 5);
            // Landing 霊 pushes iNxtWindZero 3 further.
            Assert.Equal(calm + 3, Mgr.iNxtWindZero);

            // A tree grows by its height and joins the ground.
            Assert.False(Solid(650, 200));
            Land("木", new Rectangle(640, 250, 32, 32), 60);
            Assert.True(Solid(650, 200));

            // A box explodes and clears the ground above and below it.
            Land("箱", new Rectangle(640, 250, 32, 32), 5);
            Assert.False(Solid(650, 200));
            Assert.False(Solid(650, 260));
        }

        [Fact]
        public void TheLineTurnsRedWhenABlockIsNearIt()
        {
            GameplayScreen play = F.Fly();
            int line = Mgr.iCurLevel.iBorderLine;

            // A minimum block Y far below the line counts as no block being near it.
            Mgr.iData.iBlockMinY = 9999;
            // Reads x 500 on the row just above the border line.
            Color far = DrawnRow(play, line - 1)[500];
            // A block 20 pixels below the line counts as near.
            Mgr.iData.iBlockMinY = line + 20;
            Color near = DrawnRow(play, line - 1)[500];

            // The line is pale (high red and green) when no block is near and red (high red, low
            // green) when one is.
            Assert.True(far.R > 150 && far.G > 150, far.ToString());
            Assert.True(near.R > 150 && near.G < 50, near.ToString());
        }

        /// <summary>Row y of the screen drawn over black.</summary>
        Color[] DrawnRow(GameScreen screen, int y)
        {
            GraphicsDevice device = Mgr.GraphicsDevice;
            // Draws into an off-screen 1280×720 target cleared to black, so only what the screen
            // draws appears in the row.
            using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                screen.Draw(new GameTime());
                // The target is unbound before GetData reads back from it.
                device.SetRenderTarget(null);
                Color[] row = new Color[1280];
                // Reads just the 1280 pixels of row y.
                target.GetData(0, new Rectangle(0, y, 1280, 1), row, 0, 1280);
                return row;
            }
        }

        [Fact]
        public void TheScoreBoardMarksTheCurrentLevelsCup()
        {
            F.ToMenu();
            Mgr.gData.LL00 = 1;
            Texture2D cup = Mgr.iTex["cup"];
            // Only the mark's cell (0, 384, 96, 118) of this sheet is drawn in red.
            Color[] cells = new Color[480 * 512];
            // Rows 384 to 501 hold the mark cell, and within them columns 0 to 95 are red. Index i
            // is pixel (i % 480, i / 480).
            for (int i = 384 * 480; i < 502 * 480; i++)
            {
                cells[i] = i % 480 < 96 ? Color.Red : Color.Transparent;
            }
            Color[] row;
            using (Texture2D sheet = new Texture2D(Mgr.GraphicsDevice, 480, 512))
            {
                sheet.SetData(cells);
                // The real cup sheet is swapped out here and put back in finally, even if drawing
                // throws.
                Mgr.iTex["cup"] = sheet;
                try
                {
                    // Row 540 of the drawn score screen crosses the mark.
                    row = DrawnRow(F.Find<ScoreScreen>(), 540);
                }
                finally
                {
                    Mgr.iTex["cup"] = cup;
                }
            }

            // The level 1 cup is 96 wide from 35 + centre - 224 + 176.
            int left = 35 + Mgr.iAreaFull.Center.X - 224 + 176;
            int[] red = Enumerable.Range(0, 1280).Where(x => row[x].R > 150).ToArray();
            // The red run spans exactly 96 pixels, from left to left + 95.
            Assert.Equal(new[] { left, left + 95 }, new[] { red.First(), red.Last() });
        }

        [Fact]
        public void ASaveThatCannotBeWrittenAsksForTheDeviceUntilItIsWritten()
        {
            F.ToMenu();
            // A directory with the save file's name makes writing the save fail.
            File.Delete(F.SaveFile);
            Directory.CreateDirectory(F.SaveFile);
            string output;
            try
            {
                output = F.ConsoleOutput(() =>
                {
                    Mgr.iBeginShowselector("保存");
                    // Six steps give the failed save time to report through console output.
                    F.Step(6);
                });
            }
            finally
            {
                Directory.Delete(F.SaveFile);
            }
            // The request stays pending after the failure.
            Assert.NotEqual(ScreenManager.eRequest.iNone, Mgr.iRequest);
            // The expected message depends on the current language, where 0 is the Japanese value.
            Assert.Contains(CsLanguage.iLanguage == 0 ? "保存機器が選ばれませんでした。" : "The device was not selected", output);

            // With the directory gone, the pending request is retried and the file gets written.
            F.StepUntil(() => Mgr.iRequest == ScreenManager.eRequest.iNone);
            Assert.True(File.Exists(F.SaveFile));
        }

        [Fact]
        public void SongsAndSoundsPlayAtTheChosenVolumes()
        {
            F.ToMenu();
            Mgr.gData.VolumeMusic = 0.35f;
            Mgr.gData.VolumeSE = 0.9f;

            // Starting a song and a sound applies the volumes set just before.
            Mgr.iMusic("stage");
            Mgr.iPlay("pi");

            Assert.Equal(0.35f, MediaPlayer.Volume);
            Assert.Equal(0.9f, Mgr.iSound["pi"].seIns.Volume);
            // Switches the music to the 無音 entry after the checks.
            Mgr.iMusic(ScreenManager.iMusicName.無音.ToString());
        }
    }
}
