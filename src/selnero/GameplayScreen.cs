/*
 * Runs one gameplay session as a state machine keyed on the shared mode in Mgr.iNowMode. Update
 * hands control to UpDateGame once the screen is active, and each call runs one step: stage setup,
 * the crow's pass, the block's fall and landing, item events under a landed block, medal tallying
 * and the grade result. HandleInput only raises the one-shot blnPush flag, which the next
 * UpDateGame call consumes as a select in whatever mode is current then. Collision compares the
 * current block's pixels in Mgr.NowBlockColor with the map mask pixels in Mgr.iColHit. Draw layers
 * everything in one sprite batch, and some draw helpers also advance state: the blur trail,
 * vehicles, star blinking and the frame tint.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using C = selnero.ScreenManager;
using selnero.GameDebug;
#endregion

namespace selnero
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Pause dimming level from 0 to 1, moved by 1/32 per update while covered or uncovered;
        /// Draw uses half of it when fading to black.
        /// </summary>
        float pauseAlpha;
        /// <summary>
        /// Angle in radians for the intro map scroll in iThrowInit; it rises by 0.01 per update and
        /// is capped at 1.57, so the sine reaches about 1 after 157 updates.
        /// </summary>
        double ar;
        /// <summary>
        /// Total game time in milliseconds after which the next blnTick fires; each tick pushes it
        /// 100 ms ahead, so ticks come at most every 100 ms whatever the frame rate.
        /// </summary>
        double oldTotals;
        bool blnAddBlock;
        /// <summary>
        /// Thirty entries set to -1 at construction and again at each stage init in training mode.
        /// </summary>
        int[] iScoreStar;//star
        /// <summary>
        /// Recent block draw positions for the trail, newest at index 0, at most five kept; cleared
        /// whenever a new block is prepared.
        /// </summary>
        List<iBlurs> iLstBlur = new List<iBlurs>();
        /// <summary>
        /// Set when the give-up step finishes; while true, DrawComment shows the give-up message in
        /// place of the clear result. A confirm press in the key-wait step clears it.
        /// </summary>
        bool blnGiveUp;
        /// <summary>
        /// Red tint strength for the frame, set to 1 when a drop is tried outside the drop area;
        /// DrawFrame lowers it by 0.01 per draw.
        /// </summary>
        public float iFrameRed=0;
        private Vector2 playerPosition = new Vector2(100, 100);
        private Random random = new Random();
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            // Transition on takes 0.2 seconds, and transition off is immediate.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            // Every star slot starts at -1; the stage init step resets it the same way in training
            // mode.
            iScoreStar = new int[30];
            for (int iInti = 0; iInti < 30; iInti++)
            {
                iScoreStar[iInti] = -1;
            }
        }
        /// <summary>
        /// One-shot select flag. HandleInput sets it, and UpDateGame turns it into blnSelect and
        /// clears it at the start of its next call, so a press is handled once and in the mode
        /// current at that moment.
        /// </summary>
        bool blnPush = false;

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // Resets elapsed game time so the time spent loading is not passed to the first update
            // as one long frame.
            Mgr.Game.ResetElapsedTime();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While a debug command is in use the whole update is skipped, including the base
            // update and the pause fade.
            if (Mgr.DebugCmdUse) return;
            // The base update always receives false for coveredByOtherScreen; the real flag is
            // used only for pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // IsActive comes from the base screen; the game step runs only then, so an open pause
            // menu freezes gameplay while the fade still advances.
            if (IsActive)
            {
                UpDateGame(gameTime);

            }
        }

        //時間設定
        private double iOldTime;

        /// <summary>
        /// ゲーム進行。
        /// </summary>
        public void UpDateGame(GameTime gameTime)
        {
            // One game step. Each case of the mode switch does its work and usually sets the next
            // mode, which then runs on the following call. After the switch, every call forces the
            // screen state to Active, moves the crow alpha and updates the wind. blnSelect holds a
            // press taken from blnPush, and blnTick marks calls that fall on the 100 ms tick used
            // to pace event animations.
            bool blnSelect = false;
            bool blnTick = false;
            // Example: at 1000 ms total with oldTotals at 950, a tick fires and oldTotals becomes
            // 1100. Calls at 1016 through 1100 get no tick, and the call at 1116 ticks again.
            if (gameTime.TotalGameTime.TotalMilliseconds > oldTotals)
            {
                oldTotals = gameTime.TotalGameTime.TotalMilliseconds + 100;
                blnTick = true;
            }
            // The press is consumed here, so it affects only this one call even if the current
            // mode ignores it.
            if (blnPush)
            {
                blnSelect = true;
                blnPush = false;
            }

            // Modes with no case here, such as iMenuWait, iNothing and iGradeClearWait, only run
            // the shared work after the switch until something else changes Mgr.iNowMode.
            switch (Mgr.iNowMode)
            {
                // The menu screen is pushed once, then the mode moves to iMenuWait so that later
                // calls do not push it again.
                case iMode.iMenuOpen:
                    Mgr.AddScreen(new MenuGameInit("ゲームオーバー"), null);
                    Mgr.iNowMode = iMode.iMenuWait;
                    break;
                // Full game reset: map placed half a screen down, game data reinitialised, stars
                // cleared, the "ocean" sound stopped and map 1 of the current level and grade
                // chosen; stage init follows on the next call.
                case iMode.iGameInit:
                    Mgr.iData.iCrowFadeOut = true;
                    Mgr.iData.iPosMap = new Vector2(0, Mgr.iAreaFull.Bottom / 2);
                    Mgr.iData.iInit();
                    Mgr.iStar.Clear();
                    Mgr.iStop("ocean");
                    Mgr.iNowMode = iMode.iStageInit;
                    Mgr.gData.iSetMap(Mgr.gData.LL00, Mgr.gData.LG01, 1);
                    break;
                case iMode.iStageInit:
                    // In training mode the star slots are reset to -1 at the start of every stage,
                    // not only at construction.
                    if (Mgr.TraningMode)
                    {
                        for (int iInti = 0; iInti < 30; iInti++)
                        {
                            iScoreStar[iInti] = -1;
                        }
                    }
                    // Drop count restarts at 0; iThrowNext raises it before each block, so the
                    // first block is drop 1.
                    Mgr.iData.iDropCount = 0;
                    Mgr.iData.iCrowFadeOut = true;
                    // The map starts a full screen height down; iThrowInit scrolls it upward from
                    // there.
                    Mgr.iData.iPosMap = new Vector2(0, Mgr.iAreaFull.Bottom);
                    // Restarts the intro scroll angle so iThrowInit begins from the bottom
                    // position.
                    ar = 0;
                    Mgr.iStageCreate();
                    Mgr.iNowMode = iMode.iThrowInit;
                    Mgr.iMusic("stage");
                    Mgr.iData.iPosMapAdd = new Vector2(0, -128);
                    break;
                // Intro: the map rises along a sine curve until the player confirms. The stage
                // description is drawn over it by DrawComment, and the crow and block are hidden.
                case iMode.iThrowInit:
                    Mgr.iData.iCrowFadeOut = true;
                    ar += 0.01;
                    if (ar > 1.57) ar = 1.57;
                    // Y = half height minus sin(ar) times half height. With Bottom at 720: ar 0.01
                    // gives about 356, ar 0.52 gives about 180, and ar 1.57 gives about 0, where
                    // it stays.
                    Mgr.iData.iPosMap = new Vector2(0, Mgr.iAreaFull.Bottom / 2 - (float)Math.Sin(ar) * Mgr.iAreaFull.Bottom / 2f);
                    if (Mgr.iData.iPosMap.Y < 0) Mgr.iData.iPosMap.Y = 0;
                    // A select ends the intro at once, snapping the map to the top and preparing
                    // the first block.
                    if (blnSelect)
                    {
                        Mgr.iData.iPosMap = Vector2.Zero;
                        Mgr.iNowMode = iMode.iThrowNext;
                    }
                    break;
                // Prepares the next block: a new pattern, its pixels, its edge columns, wind, crow
                // speed and start side. Then it switches to iMove.
                case iMode.iThrowNext:
                    iLstBlur.Clear();
                    Mgr.iData.iDropCount++;
                    Mgr.iData.NowBlockPattern = Mgr.iStageBlockChange();
                    // Texture name is "block" plus the pattern number plus one in two digits:
                    // pattern 0 gives "block01", and pattern 11 gives "block12".
                    Mgr.iData.NowBlockName = "block" + (Mgr.iData.NowBlockPattern + 1).ToString("00");
                    // Copies the block texture pixels into Mgr.NowBlockColor; the edge scan below
                    // and iGetHitLR read them as x + y * 32.
                    Mgr.iTex[Mgr.iData.NowBlockName].GetData<Color>(Mgr.NowBlockColor);
                    //ブロックの端
                    int iStride = 32;
                    int iBtmLeft = -1;
                    int iBtmRight = -1;
                    int iTopLeft = -1;
                    int iTopRight = -1;
                    // Scans columns 0 to 14 inward from each side of the bottom row (row 31) and
                    // the top row (row 0) for the first pixel with alpha above 20. A side with no
                    // such pixel in its half stays -1. Example: a bottom row opaque from column 3
                    // to 28 gives iBtmLeft 3 and iBtmRight 28.
                    for (int iX = 0; iX < 15; iX++)
                    {
                        if (iBtmLeft == -1 && Mgr.NowBlockColor[iX + 31 * iStride].A > 20) iBtmLeft = iX;
                        if (iBtmRight == -1 && Mgr.NowBlockColor[31 - iX + 31 * iStride].A > 20) iBtmRight = 31 - iX;
                        if (iTopLeft == -1 && Mgr.NowBlockColor[iX * iStride].A > 20) iTopLeft = iX;
                        if (iTopRight == -1 && Mgr.NowBlockColor[31 - iX].A > 20) iTopRight = 31 - iX;
                    }
                    // Packed as X = bottom-left, Y = top-left, Z = bottom-right, W = top-right;
                    // iGetColHit uses X and Z as the block's footing columns.
                    Mgr.NowBlockSize = new Vector4(iBtmLeft, iTopLeft, iBtmRight, iTopRight);
                    Mgr.iStageWindChange();
                    Mgr.iData.iCrowFadeOut = false;
                    Mgr.iData.iWindAdd = Vector2.Zero;
                    // Crow speed grows with grade and level, using integer division: LG01 3 and
                    // LL00 2 give 4 + 5 / 2 = 6.
                    Mgr.iCurLevel.iCrowAdd = 4 + (Mgr.gData.LG01 + Mgr.gData.LL00) / 2;
                    // Start height is lower on screen for early grades, levels and maps. LG01 1,
                    // LL00 0 and LM02 2 give 270 - 16 - 0 - 16 + 16 = 254.
                    int iStartY = 270 - Mgr.gData.LG01 * 16 - Mgr.gData.LL00 * 8 - Mgr.gData.LM02 * 8 + 16;
                    Mgr.iCurLevel.iCrowStart = new Vector2(0, iStartY);
                    // When Next(3) returns 2, the crow starts at the right edge with its speed
                    // negated, so it flies leftward.
                    if (Mgr.iRnd.Next(3) == 2)
                    {
                        Mgr.iCurLevel.iCrowAdd = -Mgr.iCurLevel.iCrowAdd;
                        Mgr.iCurLevel.iCrowStart = new Vector2(Mgr.iAreaFull.Right, iStartY);
                    }
                    Mgr.iData.iCrowPos = Mgr.iCurLevel.iCrowStart;
                    // Speed is adjusted only after the start side and sign are set; iMove then
                    // moves the crow by Mgr.iData.iAdd, not by iCrowAdd.
                    Mgr.iStageCrowSpeedChange();
                    Mgr.iData.iDown = false;
                    Mgr.iNowMode = iMode.iMove;
                    Mgr.iPlay("spi");
                    // The wind sound plays only when the stage wind magnitude exceeds 1.
                    if (Math.Abs(Mgr.iCurLevel.iWinds) > 1f)
                    {
                        Mgr.iPlay("wind");
                    }
                    break;
                // The crow flies with the block hanging 32 pixels below it. A select inside the
                // drop area releases the block; outside it, the press only flashes the frame red.
                case iMode.iMove:
                    Mgr.iData.iCrowFadeOut = false;
                    Mgr.iData.iCrowPos += Mgr.iData.iAdd;
                    Mgr.iData.iBlockPos = Mgr.iData.iCrowPos + new Vector2(0, 32);
                    Mgr.iData.iCrowPtn++;
                    // Walking frames cycle 0 to 3; frame 4 is set only when the block is released.
                    if (Mgr.iData.iCrowPtn > 3) Mgr.iData.iCrowPtn = 0;
                    // Horizontal wrap: past the right edge the crow reappears at -40, and past -40
                    // it reappears at the right edge.
                    if (Mgr.iData.iCrowPos.X > Mgr.iAreaFull.Right) Mgr.iData.iCrowPos.X = -40;
                    if (Mgr.iData.iCrowPos.X < -40) Mgr.iData.iCrowPos.X = Mgr.iAreaFull.Right;
                    if (blnSelect)
                    {
                        // The drop area is the game area widened by 64 pixels on each side. The
                        // point tested is 20 pixels into the crow from its left, at the crow's own
                        // Y.
                        Rectangle rctDropArea = new Rectangle(Mgr.iAreaGame.Left - 64, Mgr.iAreaGame.Top, Mgr.iAreaGame.Width + 128, Mgr.iAreaGame.Height);
                        if (rctDropArea.Contains((int)Mgr.iData.iCrowPos.X + 20, (int)Mgr.iData.iCrowPos.Y))
                        {
                            Mgr.iData.iWindAdd = Vector2.Zero;
                            // The release call depends on the level: 0, 1 and 2 each have their
                            // own sound.
                            if (Mgr.gData.LL00 == 0) Mgr.iPlay("ka");
                            if (Mgr.gData.LL00 == 1) Mgr.iPlay("kamome");
                            if (Mgr.gData.LL00 == 2) Mgr.iPlay("mejiro");
                            Mgr.iPlay("hyuu");
                            Mgr.iData.iCrowPtn = 4;
                            // Fall speed starts at 4 pixels per update; iDrop lowers it to 1 near
                            // ground.
                            Mgr.iData.iAddDown = new Vector2(0, 4);
                            Mgr.iNowMode = iMode.iDrop;
                        }
                        else
                        {
                            iFrameRed = 1f;
                        }
                    }
                    break;
                // Falling step, in a fixed order. First a probe 3 pixels beyond the next step sets
                // the fall speed. Then the moved block is checked for side contact, then for
                // ground under it, then for reaching the sea. Only when none of these hold does it
                // move by fall and wind.
                case iMode.iDrop:
                    int balance = 0;
                    int hitCount = 0;
                    Mgr.iData.iCrowPos += Mgr.iData.iAdd;
                    // A 31 by 31 box, so Bottom is the block Y plus 31; iGetColHit reads mask rows
                    // Bottom and Bottom - 1 from it.
                    Rectangle rctBlock = new Rectangle((int)Mgr.iData.iBlockPos.X, (int)Mgr.iData.iBlockPos.Y, 31, 31);
                    Rectangle rctNext = rctBlock;
                    // With iAddDown.Y at 4, the probe box sits 7 pixels lower. Ground found there
                    // slows the fall to 1 pixel per update and cancels wind, so the block creeps
                    // onto the surface.
                    rctNext.Offset((int)Mgr.iData.iAddDown.X, (int)Mgr.iData.iAddDown.Y + 3);
                    if (iGetColHit(rctNext, ref balance, ref hitCount))
                    {
                        Mgr.iStop("hyuu");
                        Mgr.iVibration(ScreenManager.iVib.PtnMini);
                        Mgr.iData.iAddDown.Y = 1;
                        Mgr.iData.iWindAdd = new Vector2(0, 0);
                    }
                    else
                    {
                        Mgr.iData.iAddDown.Y = 4;
                    }
                    rctBlock.Offset((int)Mgr.iData.iAddDown.X, (int)Mgr.iData.iAddDown.Y);
                    Vector2 vecLR = Vector2.Zero;
                    // With a zero direction both sides are scanned, and a true result means block
                    // pixels overlap the mask on both sides at once, which counts as landing.
                    if (iGetHitLR(rctBlock, ref vecLR))
                    {
                        Mgr.iNowMode = iMode.iDropCheck;
                        Mgr.iData.iWindAdd = new Vector2(0, 0);
                    }
                    else if (iGetColHit(rctBlock, ref balance, ref hitCount))
                    {
                        Mgr.iVibration(ScreenManager.iVib.PtnMini);
                        // HitCount above 9 means solid support (iGetColHit reports 32) or more
                        // than nine touching pixels on one side, so the block lands.
                        if (hitCount > 9)
                        {
                            Mgr.iNowMode = iMode.iDropCheck;
                            Mgr.iData.iWindAdd = new Vector2(0, 0);
                        }
                        else
                        {
                            //傾いた方へずらす
                            Mgr.iData.iWindAdd = new Vector2(Mgr.iData.iWindAdd.X / 2, 0);
                            Rectangle rctShift = rctBlock;
                            // balance is positive when the left half touches, shifting the block
                            // right, and negative when the right half touches. Example: four
                            // touching pixels on the left give a shift of 4 to the right.
                            rctShift.Offset(balance, 0);
                            int balance2 = 0;
                            if (iGetColHit(rctShift, ref balance2, ref hitCount))
                            {
                                // When the shifted spot tips the opposite way, the block settles
                                // halfway and lands. Example: balance 4 and balance2 -2 move it (4
                                // - 2) / 2 = 1 pixel right and 1 down.
                                if (balance < 0 && balance2 > 0 || balance > 0 && balance2 < 0)
                                {
                                    Mgr.iData.iBlockPos = Mgr.iData.iBlockPos + new Vector2((balance + balance2) / 2, 0);
                                    Mgr.iData.iBlockPos += new Vector2(0, 1);
                                    Mgr.iNowMode = iMode.iDropCheck;
                                }
                            }
                            // Otherwise it takes the full shift and 1 pixel down, and keeps
                            // falling on the next call.
                            if (Mgr.iNowMode != iMode.iDropCheck)
                            {
                                Mgr.iData.iBlockPos = Mgr.iData.iBlockPos + new Vector2(balance, 0);
                                Mgr.iData.iBlockPos += new Vector2(0, 1);
                            }
                        }
                    }
                    else if (Mgr.iData.iBlockPos.Y > Mgr.iAreaGame.Bottom - 16)
                    {
                        //海に落ちた
                        Mgr.iActiveAction = new CSParts("どぼん", new Rectangle((int)Mgr.iData.iBlockPos.X, (int)Mgr.iData.iBlockPos.Y - 32, 32, 32), 5, 0);
                        Mgr.iNowMode = iMode.iDropAction;
                    }
                    else
                    {
                        // Wind builds up 0.01 times the stage wind per update: a stage wind of 2
                        // adds 0.02 each update, reaching 0.6 after 30 updates.
                        Mgr.iData.iWindAdd = Mgr.iData.iWindAdd + new Vector2(Mgr.iCurLevel.iWinds * 0.01f, 0);
                        Vector2 vecMove = Mgr.iData.iWindAdd;
                        // With a nonzero wind only one side is scanned, so this returns true only
                        // when vecMove.X is exactly 0. On a one-sided overlap the call replaces
                        // vecMove.X with -i1 or i2 before it is applied below.
                        if (iGetHitLR(rctBlock, ref vecMove))
                        {
                            Mgr.iNowMode = iMode.iDropCheck;
                        }
                        else
                        {
                            Mgr.iData.iBlockPos += Mgr.iData.iAddDown;
                            Mgr.iData.iBlockPos += vecMove;
                            // Horizontal wrap of the falling block: past the right edge it moves
                            // to 0, and once its right side is left of 0 it moves to the game
                            // width.
                            if (Mgr.iData.iBlockPos.X > Mgr.iAreaGame.Right) Mgr.iData.iBlockPos.X = 0;
                            if (Mgr.iData.iBlockPos.X + Mgr.iData.iSize.X < 0) Mgr.iData.iBlockPos.X = Mgr.iAreaGame.Width;
                            Mgr.iData.iDown = true;
                        }
                    }
                    break;
                // Plays the active event one step per call, chosen by its iType string. Events
                // that finish set the action or its type to null. The default case or the null
                // branch then sends the mode back to iDrop, so the block resumes falling from
                // where it is.
                case iMode.iDropAction:
                    Mgr.iData.iCrowPos += Mgr.iData.iAdd;
                    if (Mgr.iActiveAction != null)
                    {
                        switch (Mgr.iActiveAction.iType)
                        {
                            case "木":
                            case "柱":
                                // "木" and "柱" grow 1 pixel per update up to iPlusMax, and the
                                // block rises 1 pixel with each step so it rides on top of the
                                // growth.
                                if (Mgr.iActiveAction.iPlusNow < Mgr.iActiveAction.iPlusMax)
                                {
                                    if (Mgr.iActiveAction.iPlusNow == 0)
                                    {
                                        Mgr.iPlay("tree");
                                    }
                                    Mgr.iActiveAction.iPlusNow++;
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                    Mgr.iData.iBlockPos += new Vector2(0, -1);
                                    Mgr.iVibration(ScreenManager.iVib.PtnGuri);
                                }
                                else
                                {
                                    Mgr.iStop("tree");
                                    int iGrow = Mgr.iActiveAction.iPlusNow;
                                    // The grown piece is iGrow pixels taller than its 32-pixel
                                    // cell and extends upward from the cell top; it is stamped
                                    // into the mask so later blocks collide with it.
                                    Rectangle rctGrow = new Rectangle(Mgr.iActiveAction.iRct.Left, Mgr.iActiveAction.iRct.Top - iGrow, 32, 32 + iGrow);
                                    string texName = "baobabu";
                                    if (Mgr.iActiveAction.iType == "柱") texName = "column";
                                    Mgr.texMask = Mgr.iSetTexture(Mgr.texMask, rctGrow.Left, rctGrow.Top, Mgr.iTex[texName], new Rectangle(0, 0, 32, 32 + iGrow), true);
                                    Mgr.iMaskRefresh();
                                    // With the action cleared, the next call takes the null branch
                                    // and returns to iDrop.
                                    Mgr.iActiveAction = null;
                                }
                                break;
                            case "亀":
                                // "亀" advances its counter per update, not per tick, and when
                                // finished turns into either "亀戻" or "崩", depending on
                                // Mgr.rndPerBun(8).
                                if (Mgr.iActiveAction.iPlusNow < Mgr.iActiveAction.iPlusMax)
                                {
                                    if (Mgr.iActiveAction.iPlusNow == 0)
                                    {
                                        Mgr.iPlay("tree");
                                        Mgr.iVibration(ScreenManager.iVib.PtnGuri);
                                    }
                                    Mgr.iActiveAction.iPlusNow++;
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                }
                                else
                                {
                                    Mgr.iStop("tree");
                                    if (Mgr.rndPerBun(8))
                                    {
                                        Mgr.iActiveAction.iType = "亀戻";
                                    }
                                    else
                                    {
                                        // The counter restarts at 0 so the "崩" phase counts from
                                        // the beginning.
                                        Mgr.iActiveAction.iPlusNow = 0;
                                        Mgr.iActiveAction.iType = "崩";
                                        Mgr.iVibration(ScreenManager.iVib.PtnGuri);
                                        Mgr.iPlay("bomb");
                                    }
                                }
                                break;
                            case "亀戻":
                                // Counts back down by one per update to 0. At 0 the chip part 150
                                // is stamped back into the mask at the event cell, and the event
                                // ends.
                                if (Mgr.iActiveAction.iPlusNow >= 0)
                                {
                                    Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusNow - 1;
                                    if (Mgr.iActiveAction.iPlusNow < 0) Mgr.iActiveAction.iPlusNow = 0;
                                }
                                if (Mgr.iActiveAction.iPlusNow == 0)
                                {
                                    Mgr.texMask = Mgr.iSetTexTex(Mgr.texMask, Mgr.iActiveAction.iRct.X, Mgr.iActiveAction.iRct.Y, Mgr.iTex["chip"], Mgr.iGetTexParts(150));
                                    Mgr.iMaskRefresh();
                                    Mgr.iActiveAction.iPlusNow = 0;
                                    Mgr.iActiveAction = null;
                                }
                                break;
                            case "金":
                            case "銀":
                            case "銅":
                            case "霊":
                            case "宝":
                                // The five item types advance only on blnTick, so each step takes
                                // at least 100 ms; the "pointup" sound plays on the first step.
                                if (Mgr.iActiveAction.iPlusNow < Mgr.iActiveAction.iPlusMax)
                                {
                                    if (blnTick)
                                    {
                                        if (Mgr.iActiveAction.iPlusNow == 0) Mgr.iPlay("pointup");
                                        Mgr.iActiveAction.iPlusNow += 1;
                                    }
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                }
                                else
                                {
                                    // Rewards: "金" adds three medals of kind 0, "銀" two of kind 1,
                                    // "銅" one of kind 2, and "霊" and "宝" each add 3 to
                                    // Mgr.iNxtWindZero.
                                    if (Mgr.iActiveAction.iType == "金")
                                    {
                                        Mgr.iData.iMedalCount.Add(0);
                                        Mgr.iData.iMedalCount.Add(0);
                                        Mgr.iData.iMedalCount.Add(0);
                                    }
                                    if (Mgr.iActiveAction.iType == "銀")
                                    {
                                        Mgr.iData.iMedalCount.Add(1);
                                        Mgr.iData.iMedalCount.Add(1);
                                    }
                                    if (Mgr.iActiveAction.iType == "銅")
                                    {
                                        Mgr.iData.iMedalCount.Add(2);
                                    }
                                    if (Mgr.iActiveAction.iType == "霊")
                                    {
                                        Mgr.iNxtWindZero = Mgr.iNxtWindZero + 3;
                                    }
                                    if (Mgr.iActiveAction.iType == "宝")
                                    {
                                        Mgr.iNxtWindZero = Mgr.iNxtWindZero + 3;
                                    }
                                    Mgr.iActiveAction.iPlusNow = 0;
                                    // Clearing only the type leaves the action set; the next call
                                    // hits the default case, which clears the action and then
                                    // returns to iDrop.
                                    Mgr.iActiveAction.iType = null;
                                }
                                break;
                            case "箱":
                                // Counts up on ticks with the "broke" sound, then turns into an
                                // "爆発" event with its counter reset and the bomb sound and
                                // vibration.
                                if (Mgr.iActiveAction.iPlusNow < Mgr.iActiveAction.iPlusMax)
                                {
                                    if (blnTick)
                                    {
                                        if (Mgr.iActiveAction.iPlusNow == 0) Mgr.iPlay("broke");
                                        Mgr.iActiveAction.iPlusNow += 1;
                                    }
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                }
                                else
                                {
                                    Mgr.iActiveAction.iPlusNow = 0;
                                    Mgr.iActiveAction.iType = "爆発";
                                    Mgr.iVibration(ScreenManager.iVib.PtnGuri);
                                    Mgr.iPlay("bomb");
                                }
                                break;
                            case "崩":
                                // This phase ends once the counter reaches 5, whatever iPlusMax
                                // is; the clamp below also keeps the counter at or below iPlusMax.
                                if (Mgr.iActiveAction.iPlusNow < 5)
                                {
                                    if (Mgr.iActiveAction.iPlusNow == 0) Mgr.iVibration(ScreenManager.iVib.PtnGuri);
                                    if (blnTick)
                                    {
                                        if (Mgr.iActiveAction.iPlusNow == 0) Mgr.iPlay("broke");
                                        Mgr.iActiveAction.iPlusNow += 1;
                                    }
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                }
                                else
                                {
                                    Rectangle rctBroken = Mgr.iActiveAction.iRct;
                                    // The event cell is erased from the mask, so the ground that
                                    // was there no longer holds blocks.
                                    Mgr.iSetTextureColor(rctBroken, Color.Transparent);
                                    Mgr.iMaskRefresh();
                                    Mgr.iActiveAction.iType = null;
                                }
                                break;
                            case "爆発":
                                // Explosion counts on ticks like the other timed events.
                                if (Mgr.iActiveAction.iPlusNow < Mgr.iActiveAction.iPlusMax)
                                {
                                    if (blnTick)
                                    {
                                        if (Mgr.iActiveAction.iPlusNow == 0) Mgr.iPlay("broke");
                                        Mgr.iActiveAction.iPlusNow += 1;
                                    }
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                }
                                else
                                {
                                    Rectangle rctBlast = Mgr.iActiveAction.iRct;
                                    // Inflate(0, 96) grows the box by 96 pixels above and below: a
                                    // 32-pixel-tall cell becomes 224 pixels tall, starting 96
                                    // pixels higher. All of that is erased from the mask.
                                    rctBlast.Inflate(0, 96);
                                    Mgr.iSetTextureColor(rctBlast, Color.Transparent);
                                    Mgr.iMaskRefresh();
                                    Mgr.iActiveAction.iType = null;
                                }
                                break;
                            case "どぼん":
                                // While the splash plays, the block sinks 1 pixel per update and
                                // the crow fades out.
                                if (Mgr.iActiveAction.iPlusNow < Mgr.iActiveAction.iPlusMax)
                                {
                                    Mgr.iData.iBlockPos += new Vector2(0, 1);
                                    Mgr.iData.iCrowFadeOut = true;
                                    if (blnTick)
                                    {
                                        // The first tick plays the splash sound; when
                                        // Mgr.rndPerBun(2) is true it also plays it again,
                                        // vibrates and adds 1 to Mgr.iNxtWindZero.
                                        if (Mgr.iActiveAction.iPlusNow == 0)
                                        {
                                            Mgr.iPlay("bocha");
                                            if (Mgr.rndPerBun(2))
                                            {
                                                Mgr.iNxtWindZero++;
                                                Mgr.iPlay("bocha");
                                                Mgr.iVibration(ScreenManager.iVib.PtnGuri);
                                            }
                                        }
                                        Mgr.iActiveAction.iPlusNow += 1;
                                    }
                                    if (Mgr.iActiveAction.iPlusNow >= Mgr.iActiveAction.iPlusMax)
                                    {
                                        Mgr.iActiveAction.iPlusNow = Mgr.iActiveAction.iPlusMax;
                                    }
                                }
                                else
                                {
                                    Mgr.iActiveAction = null;
                                    // A block lost to the sea skips the landing step, so it is
                                    // never stamped into the mask; the next block follows.
                                    Mgr.iNowMode = iMode.iDroped;
                                }
                                break;
                            default:
                                // Any other type, including a null type left by a finished event,
                                // clears the action.
                                Mgr.iActiveAction = null;
                                break;
                        }
                    }
                    else
                    {
                        // With no event running, the block goes back to falling.
                        Mgr.iNowMode = iMode.iDrop;
                    }
                    Mgr.iData.iDown = true;
                    break;
                // Landing. Items under the block are checked first. If one is hit, its event runs
                // in iDropAction and the block is not stamped yet; it falls again afterward.
                // Otherwise the block becomes part of the map, and the border line decides between
                // stage clear and the next throw.
                case iMode.iDropCheck:
                    Mgr.iData.iCrowPos += Mgr.iData.iAdd;
                    Mgr.iPlay("dosun");
                    Mgr.iActiveAction = null;
                    if (Mgr.lstMapItem != null)
                    {
                        // The item probe is a 32 by 8 strip just below the block's 32-pixel cell.
                        Rectangle rctFoot = new Rectangle((int)Mgr.iData.iBlockPos.X, (int)Mgr.iData.iBlockPos.Y + 32, 32, 8);
                        bool blnItemHit = false;
                        foreach (CSParts p in Mgr.lstMapItem)
                        {
                            // Only the first enabled item touching the strip is used. It is
                            // disabled so it cannot fire twice, and its cell is erased from the
                            // mask before its event plays.
                            if (p.iRct.Intersects(rctFoot) && p.iEnabled)
                            {
                                blnItemHit = true;
                                p.iEnabled = false;
                                p.iActionLevel = 1;
                                Mgr.iActiveAction = p;
                                Mgr.texMask = Mgr.iSetTextureColor(Mgr.texMask, p.iRct.X, p.iRct.Y, Mgr.texMaskChip, p.iRct, Color.Transparent);
                                Mgr.iMaskRefresh();
                                break;
                            }
                        }
                        if (blnItemHit)
                        {
                            Mgr.iNowMode = iMode.iDropAction;
                            break;
                        }
                    }
                    // The block's 32 by 32 image is copied into the mask at its final position;
                    // the refresh follows each mask change here.
                    Mgr.texMask = Mgr.iSetTexture(Mgr.texMask, (int)Mgr.iData.iBlockPos.X, (int)Mgr.iData.iBlockPos.Y, Mgr.iTex[Mgr.iData.NowBlockName], new Rectangle(0, 0, 32, 32));
                    Mgr.iMaskRefresh();
                    // Tracks the highest point reached by any landed block; smaller Y is higher.
                    // DrawBorderLine colours the line from it.
                    if (Mgr.iData.iBlockPos.Y < Mgr.iData.iBlockMinY)
                    {
                        Mgr.iData.iBlockMinY = Mgr.iData.iBlockPos.Y;
                    }
                    // A block whose top lands above the border line clears the stage. The clear
                    // sound plays and a 1500 ms wait starts for the next step.
                    if (Mgr.iData.iBlockPos.Y < Mgr.iCurLevel.iBorderLine)
                    {
                        // Emptying the block name makes DrawBlock skip the block; from now on the
                        // block is seen only through the map mask.
                        Mgr.iData.NowBlockName = "";
                        Mgr.iPlay("clear");
                        Mgr.iNowMode = iMode.iStageClearBefore01;
                        iOldTime = Environment.TickCount + 1500;
                    }
                    else
                    {
                        Mgr.iData.NowBlockName = "";
                        Mgr.iNowMode = iMode.iDroped;
                    }
                    break;
                // Between blocks: the crow fades out and the next block is prepared on the
                // following call.
                case iMode.iDroped:
                    Mgr.iData.iCrowPos += Mgr.iData.iAdd;
                    Mgr.iData.iCrowFadeOut = true;
                    Mgr.iData.iDown = false;
                    Mgr.iNowMode = iMode.iThrowNext;
                    break;
                case iMode.iGiveUp:
                    // A select moves the deadline into the past so the step below runs at once;
                    // otherwise it waits until iOldTime.
                    if (blnSelect) iOldTime = Environment.TickCount - 1;
                    if (Environment.TickCount > iOldTime)
                    {
                        Mgr.iActiveAction = null;
                        Mgr.iStopAll();
                        // Give-up fixes the drop count at 99 and awards the medals that count
                        // gives. It goes straight to iStageClearPlus1, skipping the 800 ms pause
                        // of iStageClearPlus0.
                        blnGiveUp = true;
                        iOldTime = Environment.TickCount + 1500;
                        Mgr.iData.iCrowFadeOut = true;
                        Mgr.iData.iDropCount = 99;
                        Mgr.iData.iMedalListLast = Mgr.iCurLevel.iGetMedalCount(Mgr.iData.iDropCount);
                        Mgr.iData.iMedalListNow = 0;
                        Mgr.iNowMode = iMode.iStageClearPlus1;
                    }
                    break;
                case iMode.iStageClearBefore01:
                    // After the 1500 ms clear wait, or at once on select, the number of medals to
                    // award is computed from the blocks used.
                    if (blnSelect) iOldTime = Environment.TickCount - 1;
                    if (Environment.TickCount > iOldTime)
                    {
                        iOldTime = Environment.TickCount + 800;
                        Mgr.iData.iCrowFadeOut = true;
                        Mgr.iData.iMedalListLast = Mgr.iCurLevel.iGetMedalCount(Mgr.iData.iDropCount);
                        Mgr.iData.iMedalListNow = 0;
                        Mgr.iNowMode = iMode.iStageClearPlus0;
                    }
                    break;
                case iMode.iStageClearPlus0:
                    // A further 800 ms pause; then medals are awarded one at a time, each 900 ms
                    // apart.
                    if (Environment.TickCount > iOldTime)
                    {
                        iOldTime = Environment.TickCount + 900;
                        Mgr.iNowMode = iMode.iStageClearPlus1;
                    }
                    break;
                case iMode.iStageClearPlus1:
                    // A select here moves the deadline into the past, so repeated presses award
                    // the remaining medals without waiting.
                    if (blnSelect) iOldTime = Environment.TickCount - 1;
                    if (Mgr.iData.iMedalListLast > Mgr.iData.iMedalListNow)
                    {
                        if (Environment.TickCount > iOldTime)
                        {
                            Mgr.iPlay("plus");
                            Mgr.iData.iMedalListNow++;
                            iOldTime = Environment.TickCount + 900;
                            Mgr.iData.iMedalCount.Add(Mgr.iCurLevel.iGetMedal(Mgr.iData.iDropCount));
                            // Each medal also adds 10 times (grade + 1) stars: grade 2 gives 30.
                            Mgr.iStarAdd(10 * (Mgr.gData.LG01 + 1));
                        }
                    }
                    else
                    {
                        Mgr.iNowMode = iMode.iStageClearBonus;
                    }
                    break;
                // Holds the result on screen for 1000 ms before records are updated.
                case iMode.iStageClearBonus:
                    Mgr.iData.iCrowFadeOut = true;
                    iOldTime = Environment.TickCount + 1000;
                    Mgr.iNowMode = iMode.iStageClearBonusWait;
                    break;
                case iMode.iStageClearBonusWait:
                    if (Environment.TickCount > iOldTime)
                    {
                        // Clear count rises by 1 and is capped at 99.
                        int iClearQty = Mgr.gData.CurInfo.ClearQty + 1;
                        if (iClearQty > 99) iClearQty = 99;
                        Mgr.gData.CurInfo.ClearQty = iClearQty;
                        // Keeps the fewest blocks ever used: a stored 12 and a current 9 give 9,
                        // while a stored 7 and a current 9 keep 7.
                        int iUsed = Mgr.gData.CurInfo.UsedBlock;
                        if (Mgr.iData.iDropCount <= iUsed) iUsed = Mgr.iData.iDropCount;
                        Mgr.gData.CurInfo.UsedBlock = iUsed;
                        // Training mode skips the key wait and goes straight to saving and the
                        // menu.
                        if (Mgr.TraningMode)
                        {
                            Mgr.iNowMode = iMode.iSaveAndMenuBack;
                        }
                        else
                        {
                            Mgr.iNowMode = iMode.iStageClearBonusWait_KeyWait;
                        }
                    }
                    break;
                case iMode.iStageClearBonusWait_KeyWait:
                    // Waits for a confirm press; the give-up message is cleared at the same
                    // moment.
                    if (blnSelect)
                    {
                        Mgr.iNowMode = iMode.iStageClearBonusWait_End;
                        blnGiveUp = false;
                    }
                    break;
                case iMode.iStageClearBonusWait_End:
                    bool blnEnding = false;
                    // When the next map number would exceed Max02Map, the grade is over. Otherwise
                    // the high score is saved and the next map starts.
                    if (Mgr.gData.LM02 + 1 > Mgr.gData.Max02Map)
                    {
                        //グレード終了
                        if (Mgr.iData.iMedalCount.Count >= Mgr.iCurLevel.iGradeClearBorder)
                        {
                            // Progress advances only when this grade is exactly the next uncleared
                            // one for this level, and not in trial mode. Replaying an already
                            // cleared grade changes nothing.
                            if (Mgr.gData.ClearedGrade[Mgr.gData.LL00] == Mgr.gData.LG01 && !Guide.IsTrialMode)
                            {
                                Mgr.gData.ClearedGrade[Mgr.gData.LL00]++;
                                // Clearing past the last grade caps the grade at Max01Grade and
                                // raises the cleared level. Reaching Max00Level marks the ending,
                                // which changes the music and message.
                                if (Mgr.gData.ClearedGrade[Mgr.gData.LL00] > Mgr.gData.Max01Grade)
                                {
                                    Mgr.gData.ClearedGrade[Mgr.gData.LL00] = Mgr.gData.Max01Grade;
                                    if (Mgr.gData.ClearedLevel <= Mgr.gData.LL00)
                                    {
                                        Mgr.gData.ClearedLevel += 1;
                                        if (Mgr.gData.ClearedLevel > Mgr.gData.Max00Level)
                                        {
                                            Mgr.gData.ClearedLevel = Mgr.gData.Max00Level;
                                        }
                                        if (Mgr.gData.ClearedLevel == Mgr.gData.Max00Level)
                                        {
                                            blnEnding = true;
                                        }
                                    }
                                }
                            }
                            if (blnEnding)
                            {
                                Mgr.iMusic("ending");
                            }
                            else
                            {
                                // Result music depends on the grade: 4 plays "over", 3 "end03", 2
                                // "end02", and any other grade "end01".
                                switch (Mgr.gData.LG01)
                                {
                                    case 4:
                                        Mgr.iMusic("over");
                                        break;
                                    case 3:
                                        Mgr.iMusic("end03");
                                        break;
                                    case 2:
                                        Mgr.iMusic("end02");
                                        break;
                                    default:
                                        Mgr.iMusic("end01");
                                        break;
                                }
                            }
                            string iClearMsg = blnEnding ? "エンドロール" : "クリア";
                            Mgr.AddScreen(new ScrGradeClear(iClearMsg, Mgr.iData.iMedalCount.Count), null);
                            // Four fireworks at random x across the screen.
                            for (int iI = 0; iI < 4; iI++)
                            {
                                Mgr.SetFireworks(1, Mgr.iRnd.Next(0, 5), Mgr.RandomBetween(0.8f, 1.2f), Mgr.iRnd.Next(0, Mgr.iAreaFull.Width), Mgr.RandomBetween(250f, 260f));
                            }
                        }
                        else
                        {
                            Mgr.iPlay("over");
                            Mgr.AddScreen(new ScrGradeClear("ゲームオーバー", Mgr.iData.iMedalCount.Count), null);
                        }
                        // The high score is recorded whether the grade was passed or failed; then
                        // the save selector is shown and the mode waits in iGradeClearWait.
                        Mgr.gData.iSetHighScore(Mgr.gData.LL00, Mgr.gData.LG01, Mgr.iData.iMedalCount.Count);
                        Mgr.iBeginShowselector("保存");
                        Mgr.iNowMode = iMode.iGradeClearWait;
                    }
                    else
                    {
                        //次のマップ
                        Mgr.gData.iSetHighScore(Mgr.gData.LL00, Mgr.gData.LG01, Mgr.iData.iMedalCount.Count);
                        Mgr.gData.iSetMap(Mgr.gData.LL00, Mgr.gData.LG01, Mgr.gData.LM02 + 1);
                        Mgr.iNowMode = iMode.iStageInit;
                    }
                    break;
                case iMode.iSaveAndMenuBack:
                    // The mode becomes iNothing first so this save and menu reset run only once.
                    Mgr.iNowMode = iMode.iNothing;
                    Mgr.gData.iSetHighScore(Mgr.gData.LL00, Mgr.gData.LG01, Mgr.iData.iMedalCount.Count);
                    Mgr.iBeginShowselector("保存");
                    Mgr.iResetMenu("メニュー");
                    break;
                case iMode.iMenuBack:
                    // Returns to the menu once, leaving the mode at iNothing.
                    Mgr.iNowMode = iMode.iNothing;
                    Mgr.iResetMenu("メニュー");
                    break;
            }

            // The screen state is forced to Active on every step.
            ScreenState = ScreenState.Active;
            // Crow alpha moves 0.1 per update toward fade in or fade out and stays between 0 and
            // 1.57; from 0 it reaches the top after 16 updates.
            if (Mgr.iData.iCrowFadeOut)
            {
                Mgr.iData.iCrowAlpha -= 0.1f;
            }
            else
            {
                Mgr.iData.iCrowAlpha += 0.1f;
            }
            if (Mgr.iData.iCrowAlpha < 0) Mgr.iData.iCrowAlpha = 0;
            if (Mgr.iData.iCrowAlpha > 1.57f) Mgr.iData.iCrowAlpha = 1.57f;
            Mgr.UpdateWind();
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Debug commands block all input handling, as in Update.
            if (Mgr.DebugCmdUse) return;
            if (input == null) throw new ArgumentNullException("input");
            PlayerIndex pi;

            // A select is only recorded here; UpDateGame acts on it in its next call.
            if (input.IsMenuSelect(null,out pi))
            {
                blnPush = true;
             }

            if (input.IsPauseGame(null))
            {
                // Pause is not opened during the final key wait. The return still happens, so the
                // rest of input is skipped for that frame.
                if (Mgr.iNowMode != iMode.iStageClearBonusWait_KeyWait)
                {
                    Mgr.AddScreen(new PauseMenuScreen(), null);
                }
                return;
            }
            float iFadeInSpeed = Mgr.RandomBetween(1f, 2f);
            // Cup grades from the high scores of levels 0, 1 and 2 unlock firework buttons: left
            // shoulder needs all three at 1 or more, right shoulder all at 2 or more, and either
            // trigger all exactly 3.
            int iGraN = Mgr.gData.iGetCupGrade(Mgr.gData.iGetLvHighScore(0));
            int iGraB = Mgr.gData.iGetCupGrade(Mgr.gData.iGetLvHighScore(1));
            int iGraE = Mgr.gData.iGetCupGrade(Mgr.gData.iGetLvHighScore(2));
            if (input.onPress(Buttons.LeftShoulder) && iGraN >= 1 && iGraB >= 1 && iGraE >= 1)
            {
                for (int iI = 0; iI < 4; iI++)
                {
                    Mgr.SetFireworks(1, Mgr.iRnd.Next(0, 2), Mgr.RandomBetween(0.5f, 1.5f), Mgr.iRnd.Next(0, Mgr.iAreaFull.Width), Mgr.RandomBetween(300f, 400f));
                }
            }

            if (input.onPress(Buttons.RightShoulder) && iGraN >= 2 && iGraB >= 2 && iGraE >= 2)
            {
                for (int iI = 0; iI < 5; iI++)
                {
                    Mgr.SetFireworks(1, Mgr.iRnd.Next(0, 4), Mgr.RandomBetween(1f, 2f), Mgr.iRnd.Next(0, Mgr.iAreaFull.Width), Mgr.RandomBetween(200f, 300f));
                }
            }
            if (input.onPress(Buttons.LeftTrigger) && iGraN == 3 && iGraB == 3 && iGraE == 3)
            {
                for (int iI = 0; iI < 3; iI++)
                {
                    // Three fireworks of a different kind (5, 99) at x between 50 and 299.
                    Mgr.SetFireworks(5, 99, Mgr.RandomBetween(1f, 2f), Mgr.iRnd.Next(50,300), Mgr.RandomBetween(350f, 400f));
                }
            }

            if (input.onPress(Buttons.RightTrigger) && iGraN == 3 && iGraB == 3 && iGraE == 3)
            {
                // Ten fireworks in a row from x 0, each 100 to 199 pixels right of the last: for
                // example 0, 150, 310 and so on.
                int iXX = 0;
                for (int iI = 0; iI < 10; iI++)
                {
                    iFadeInSpeed = Mgr.RandomBetween(1f, 2f);
                    Mgr.SetFireworks(1, 99, iFadeInSpeed, iXX, 0f);
                    iXX +=Mgr.iRnd.Next(100,200);
                }
            }

        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn, not even the clear, until a level is loaded.
            if (Mgr.iCurLevel == null) return;
            Mgr.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            SpriteBatch spriteBatch = Mgr.spriteBatch;
            spriteBatch.Begin();
            // Draw order sets the layering: sky and background, border line, crow, falling block,
            // event animation, map mask, frame, score panel, messages, then wind icons, topmost
            // clouds and labels.
            DrawSkySea(gameTime);
            float blkA = 1f;

            DrawBorderLine(gameTime);
            // DrawCrow returns 0 when the crow is hidden, and DrawBlock then hides the block too,
            // except during iDrop.
            blkA = DrawCrow(blkA);
            blkA = DrawBlock(gameTime, blkA);
            DrawEvent();
            DrawMap();
            DrawFrame(gameTime);
            DrawScore(gameTime);
            DrawComment(gameTime);

            Rectangle rct = Mgr.iAreaGame;
            // Wind and crow-speed icons are right-aligned, 20 pixels each. With Right at 1180, two
            // wind icons and one speed icon start at 1180 - 193 - 60 = 927, giving x 927, 947 and
            // 967.
            int x2 = rct.Right - 193 - (Mgr.iNxtWindZero + Mgr.iNxtCrowHighSpeed) * 20;
            int y2 = 100 - 3;
            if (Mgr.iNxtWindZero > 0)
            {
                for (int iW = 0; iW < Mgr.iNxtWindZero; iW++)
                {
                    spriteBatch.Draw(
                        Mgr.iTex["chip"],
                        new Rectangle(x2, y2, 20, 20),
                        Mgr.iGetTexParts(107), Color.White);
                    x2 += 20;
                }
            }

            if (Mgr.iNxtCrowHighSpeed > 0)
            {
                for (int iW = 0; iW < Mgr.iNxtCrowHighSpeed; iW++)
                {
                    spriteBatch.Draw(
                        Mgr.iTex["chip"],
                        new Rectangle(x2, y2, 20, 20),
                        Mgr.iGetTexParts(107), Color.White);
                    x2 += 20;
                }
            }

            foreach (MyCloud c in Mgr.iCloudPos)
            {
                // Topmost clouds draw over the playfield, except during the grade result; from map
                // 9 on they are grey at half alpha.
                if (c.iTopMost && c.iAlpha > 0f && Mgr.iNowMode != iMode.iGradeClearWait)
                {
                    if (Mgr.gData.LM02 >= 9)
                    {
                        Mgr.spriteBatch.Draw(Mgr.iTex["kumo"], c.iPos, c.iSrc, new Color(0.5f, 0.5f, 0.5f) * c.iAlpha * 0.5f);
                    }
                    else
                    {
                        Mgr.spriteBatch.Draw(Mgr.iTex["kumo"], c.iPos, c.iSrc, Color.White * c.iAlpha);
                    }


                }
            }

            if (Guide.IsTrialMode)
            {
                // Trial label at the bottom-left at 30% alpha.
                spriteBatch.DrawString(Mgr.iFont["ARIAL"], "TRIAL MODE",
                                                new Vector2(0, Mgr.iAreaFull.Bottom - 24),
                                                Color.White*0.3f);
            }

            if (!Mgr.iSaveUse)
            {
                // Red label at the top-left when saving is not in use.
                spriteBatch.DrawString(Mgr.iFont["ARIAL"], "DON'T SAVE",
                                                new Vector2(0, 0),
                                                Color.Red * 0.3f);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Fade amount = Lerp(1 - TransitionAlpha, 1, pauseAlpha / 2). Fully transitioned
                // on and fully paused gives Lerp(0, 1, 0.5) = 0.5.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);
                Mgr.FadeBackBufferToBlack(alpha);
            }
        }
        /// <summary>
        /// メッセージ表示。
        /// </summary>
        private void DrawComment(GameTime gameTime)
        {
            // Draws the message overlay for the current mode: the stage introduction during
            // iThrowInit, the medal award animation during iStageClearPlus0 and iStageClearPlus1,
            // and the result message with a next prompt during the bonus steps. Other modes draw
            // nothing.
            float x = (Mgr.iAreaFull.Width / 2f) - 149.5f;
            float y = 200;
            float xadd = 0;
            float yadd = 0;
            switch (Mgr.iNowMode)
            {
                case iMode.iThrowInit:
                    x = Mgr.iCenter;
                    Vector2 vec = new Vector2(0, 0);
                    Vector2 vemizi = new Vector2(x, y + 150);
                    Color iColorBackMs = Color.SaddleBrown;
                    Color iColorMs = Color.White * 0.1f;

                    // Stage label is the grade string, a dash and the map number.
                    Mgr.iDrawFont(new Vector2(x, y-16), Mgr.gData.GradeStr + "-" + Mgr.gData.LM02.ToString());
                    // The 422 by 230 description panel is centred on iCenter, with its top 250
                    // pixels down (vemizi.Y 350 minus 100).
                    Mgr.spriteBatch.Draw(Mgr.iTex["Description"],
                        new Rectangle((int)vemizi.X - 211, (int)vemizi.Y- 100, 422, 230),
                        new Rectangle(0,0,422,230),
                        Color.White);

                    // The starting literals are replaced at once by the level's own medal range
                    // strings.
                    string[] iRet = new string[] { "1～5", "6～8", "9～10" };
                    for (int i = 0; i < iRet.Length; i++)
                    {
                        iRet[i] = Mgr.iCurLevel.iMedal[i].getString();
                    }

                    string ms;
                    for (int i = 0; i < iRet.Length; i++)
                    {
                        // Only the height of the measured text is used, for line spacing: with a
                        // height of 30, lines sit at Y 315, 343 and 371.
                        ms = CsLanguage.getLanguage(iRet[0]);
                        vec = Mgr.iFont["MSG"].MeasureString(ms);

                        vemizi.Y = ((vec.Y - 2) * i) + 315;
                        float fkk = 1.2f;
                        int iTypeAdd = 30;
                        // Six SaddleBrown copies offset by 1.2 pixels make an outline, then the
                        // text is drawn once more at 10% white on top; all copies sit 30 pixels
                        // right of vemizi.
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(-fkk + iTypeAdd, -fkk), iColorBackMs);
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(fkk + iTypeAdd, fkk), iColorBackMs);
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(-fkk + iTypeAdd, 0), iColorBackMs);
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(fkk + iTypeAdd, 0), iColorBackMs);
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(iTypeAdd, -fkk), iColorBackMs);
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(iTypeAdd, fkk), iColorBackMs);
                        Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], iRet[i], vemizi + new Vector2(iTypeAdd, 0), iColorMs);

                    }

                    ms = CsLanguage.getLanguage("スターボーナス");
                    vec = Mgr.iFont["MSG"].MeasureString(ms);

                    // Centres the star bonus title on the last line position, then draws it 100
                    // pixels higher.
                    vemizi = new Vector2((int)vemizi.X - vec.X / 2, (int)vemizi.Y - vec.Y / 2);

                    Mgr.spriteBatch.DrawString(Mgr.iFont["MSG"], ms, vemizi + new Vector2(0, -100), Color.SaddleBrown);

                    Mgr.iDrawButtonNavi(Mgr.spriteBatch, new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom - 40), new string[] { "A_OK" }, new float[] { this.BlinkTimerAlpha });
                    break;
                case iMode.iStageClearPlus0:
                case iMode.iStageClearPlus1:

                    x = Mgr.iCenter;
                    y = Mgr.iMiddle;
                    xadd = 180;
                    yadd = 180;
                    // Source row in the star sheet, chosen by how many medals are awarded: 3 gives
                    // row 1, 2 gives 150, and 1 gives 299.
                    int all_y = 1 + 149 * (3 - Mgr.iData.iMedalListLast);
                    Rectangle[] rctProgs = new Rectangle[Mgr.iData.iMedalListLast];
                    for (int iI = 0; iI < rctProgs.Length; iI++)
                    {
                        // One 180 by 180 slot per medal, centred: with 3 medals and iCenter 640,
                        // slots start at x 370, 550 and 730.
                        x = Mgr.iCenter - (rctProgs.Length * xadd / 2) + iI * xadd;

                        y = Mgr.iMiddle;
                        rctProgs[iI] = new Rectangle((int)x, (int)y, (int)xadd, (int)yadd);
                        // Slots after the current one show a placeholder; in iStageClearPlus0 all
                        // slots do. The current slot is drawn below as the moving medal.
                        if (iI > Mgr.iData.iMedalListNow || Mgr.iNowMode == iMode.iStageClearPlus0)
                        {
                            Mgr.spriteBatch.Draw(Mgr.iTex["star01"], rctProgs[iI], new Rectangle(1 + (149 + 2) * 1, all_y, 149, 149), Color.White);
                        }
                    }
                    // xxx indexes Mgr.iData.iMedalPos, which DrawScore fills for slots 0 to 29, so
                    // it is capped at 30.
                    int xxx = Mgr.iData.iMedalCount.Count;
                    if (xxx > 30) xxx = 30;

                    if (xxx >= 0 && Mgr.iNowMode != iMode.iStageClearPlus0)
                    {
                        const int landing_speed = 900;

                        int i2 = Mgr.iData.iMedalListNow;
                        if (i2 < Mgr.iData.iMedalListLast)
                        {
                            // Index 1 is the target, the score-bar slot for the next earned medal;
                            // index 2 is the big award slot; index 0 receives the blended result.
                            Vector2[] o_vec = {
                                new Vector2(0, 0),
                                new Vector2(Mgr.iData.iMedalPos[xxx].Left, Mgr.iData.iMedalPos[xxx].Top),
                                new Vector2(rctProgs[i2].Left, rctProgs[i2].Top)};
                            Vector2[] o_siz = {
                                new Vector2(0, 0),
                                new Vector2(Mgr.iData.iMedalPos[xxx].Width, Mgr.iData.iMedalPos[xxx].Height),
                                new Vector2(rctProgs[i2].Width, rctProgs[i2].Height)};

                            // With all 30 bar slots taken, the medal instead shrinks to a 1 by 1
                            // point at the top middle of its own award slot.
                            if (xxx == 30)
                            {

                                //最大値
                                o_vec = new Vector2[]{
                                new Vector2(0, 0),
                                new Vector2(rctProgs[i2].Left + rctProgs[i2].Width / 2, rctProgs[i2].Top),
                                new Vector2(rctProgs[i2].Left, rctProgs[i2].Top)};
                                o_siz = new Vector2[]{
                                new Vector2(0, 0),
                                new Vector2(1, 1),
                                new Vector2(rctProgs[i2].Width, rctProgs[i2].Height)};

                            }

                            //イージング
                            double iDouble = (double)(iOldTime - Environment.TickCount) / landing_speed;
                            if (iDouble < 0) iDouble = 0;
                            if (iDouble > 1) iDouble = 1;
                            iDouble = 1 - iDouble;
                            //イージングアウト
                            iDouble = iDouble * 1.57;
                            if (Mgr.iNowMode == iMode.iStageClearPlus0)
                            {
                                iDouble = 0;
                            }
                            float iDd = (float)Math.Sin(iDouble);
                            o_vec[0] = Vector2.Lerp(o_vec[2], o_vec[1], iDd);
                            o_siz[0] = Vector2.Lerp(o_siz[2], o_siz[1], iDd);

                            // The current flight rectangle is stored in Mgr.iData.iMedalNowRct as
                            // well as drawn.
                            Mgr.iData.iMedalNowRct = new Rectangle((int)o_vec[0].X, (int)o_vec[0].Y, (int)o_siz[0].X, (int)o_siz[0].Y);


                            Mgr.spriteBatch.Draw(Mgr.iTex["star01"], Mgr.iData.iMedalNowRct,
                                new Rectangle(1 + (149 + 2) * 1, all_y, 149, 149), Color.White);

                        }


                    }


                    // Result wording. From map 10 on, below the clear border gives "ゲームオーバー", at
                    // or above it "やったね", and 30 or more medals "制覇"; the last matching test wins.
                    // Earlier maps always show "クリア".
                    string iMt = "クリア";
                    if (Mgr.iData.iMedalCount.Count < Mgr.iCurLevel.iGradeClearBorder && Mgr.gData.LM02 >= 10)
                    {
                        iMt = "ゲームオーバー";
                    }
                    if (Mgr.iData.iMedalCount.Count >= Mgr.iCurLevel.iGradeClearBorder && Mgr.gData.LM02 >= 10)
                    {
                        iMt = "やったね";
                    }
                    if (Mgr.iData.iMedalCount.Count > 29 && Mgr.gData.LM02 >= 10)
                    {
                        iMt = "制覇";
                    }

                    Mgr.iDrawMsg(Mgr.spriteBatch, iMt, new Vector2(Mgr.iCenter, Mgr.iMiddle - 100), 1);
                    break;
                case iMode.iStageClearBonus:
                case iMode.iStageClearBonusWait:
                case iMode.iStageClearBonusWait_KeyWait:
                case iMode.iStageClearBefore02:
                    x = Mgr.iCenter;
                    y = Mgr.iMiddle - 64;

                    // After a give-up, the give-up message replaces the result wording.
                    if (blnGiveUp)
                    {
                        Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage("ギブアップ！"));
                        Mgr.iDrawMsg(Mgr.spriteBatch, "ギブアップ", new Vector2(Mgr.iCenter, Mgr.iMiddle - 100), 1);
                    }
                    else 
                    {
                        // Same wording rule as in the medal award steps.
                        string iMsg2 = "クリア";
                        if (Mgr.iData.iMedalCount.Count < Mgr.iCurLevel.iGradeClearBorder && Mgr.gData.LM02 >= 10)
                        {
                            iMsg2 = "ゲームオーバー";
                        }
                        if (Mgr.iData.iMedalCount.Count >= Mgr.iCurLevel.iGradeClearBorder && Mgr.gData.LM02 >= 10)
                        {
                            iMsg2 = "やったね";
                        }
                        if (Mgr.iData.iMedalCount.Count > 29 && Mgr.gData.LM02 >= 10)
                        {
                            iMsg2 = "制覇";
                        }
                        Mgr.iDrawMsg(Mgr.spriteBatch, iMsg2, new Vector2(Mgr.iCenter, Mgr.iMiddle - 100), 1);
                    }

                    Mgr.iDrawButtonNavi(Mgr.spriteBatch, new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom - 70), new string[] { "A_次へ" }, new float[] { this.BlinkTimerAlpha });
                    blnAddBlock = false;
                    break;
            }



        }
        #endregion
        #region 落ちコン

        /// <summary>
        /// 描画
        /// ブロック
        /// </summary>
        private float DrawBlock(GameTime gameTime, float blkA)
        {
            // An empty block name means no block is in play: nothing is drawn and 0 is returned.
            // The name is emptied on landing, so a landed block shows only through the map mask.
            if (Mgr.iData.NowBlockName == "") return 0;
            // During iDrop the block is always visible even if the crow is hidden; during the
            // intro and block setup it is never drawn.
            if (Mgr.iNowMode == iMode.iDrop)
            {
                blkA = 1.0f;
            }
            if (Mgr.iNowMode == iMode.iThrowInit) blkA = 0;
            if (Mgr.iNowMode == iMode.iThrowNext) blkA = 0;
            if (blkA > 0)
            {

                if (iLstBlur.Count > 0)
                {
                    // Trail copies are drawn oldest first at 2% white each, behind the block
                    // itself.
                    for (int i = iLstBlur.Count - 1; i >= 0; i--)
                    {
                        iLstBlur[i].iAlpha *= 0.95f;
                        Mgr.spriteBatch.Draw(Mgr.iTex[Mgr.iData.NowBlockName], iLstBlur[i].iPos, new Rectangle(0, 0, 32, 32), Color.White * 0.02f);
                    }
                }
                Vector2 posDraw;

                posDraw = Mgr.iData.iBlockPos;

                Mgr.spriteBatch.Draw(Mgr.iTex[Mgr.iData.NowBlockName], posDraw, new Rectangle(0, 0, 32, 32), Color.White * blkA);
                // A trail entry is added on every draw, not every update, and the list is cut back
                // to five, so the trail shows the last five drawn positions.
                iBlurs b = new iBlurs();
                b.iPos = Mgr.iData.iBlockPos;
                b.iTimeInit = (float)(gameTime.ElapsedGameTime.TotalSeconds);
                b.iLimit = 1;
                b.iAlpha = 0.5f;
                iLstBlur.Insert(0, b);
                if (iLstBlur.Count > 5)
                {
                    iLstBlur.RemoveAt(iLstBlur.Count - 1);
                }

            }
            return blkA;
        }

        /// <summary>
        /// ブロックの下に着地点が有るか
        /// </summary>
        /// <param name="rctBlk">ドロップエリア</param>
        /// <returns></returns>
        public bool iGetColHit(Rectangle rctBlk, ref int balance, ref int HitCount)
        {
            // Checks for ground under the block in two mask rows: row Bottom, just below the box,
            // and row Bottom - 1, its last row. Pixels are read as x + y * mask width, and alpha
            // above 5 counts as solid. Footing at both block edge columns, or at any of the centre
            // columns 14 to 17, gives HitCount 32 and balance 0. Otherwise solid pixels are
            // counted in columns 1 to 14 and 17 to 30 of the row below. Example: four on the left
            // only gives HitCount 4 and balance +4, which iDrop turns into a 4-pixel slide right.
            bool ret = false;
            int w = Mgr.texMask.Width;
            // The footing columns are the bottom-row edges found in iThrowNext, so a block with a
            // narrow base is tested where its base actually is.
            int iLeft = (int)Mgr.NowBlockSize.X;
            int iRight = (int)Mgr.NowBlockSize.Z;
            Color[] lstUPPer = new Color[32];
            Color[] lstBotton = new Color[32];
            for (int iX = 0; iX < 32; iX++)
            {
                lstUPPer[iX] = Mgr.iColHit[rctBlk.X + iX + rctBlk.Bottom * w];
                lstBotton[iX] = Mgr.iColHit[rctBlk.X + iX + (rctBlk.Bottom - 1) * w];
            }


            if (lstUPPer[iLeft].A > 5 && lstUPPer[iRight].A > 5)
            {
                HitCount = 32;
                balance = 0;
                ret = true;
            }
            else if (lstBotton[iLeft].A > 5 && lstBotton[iRight].A > 5)
            {
                HitCount = 32;
                balance = 0;
                ret = true;
            }
            else if (lstUPPer[14].A > 5 || lstUPPer[15].A > 5 || lstUPPer[16].A > 5 || lstUPPer[17].A > 5 ||
                lstBotton[14].A > 5 || lstBotton[15].A > 5 || lstBotton[16].A > 5 || lstBotton[17].A > 5)
            {
                HitCount = 32;
                balance = 0;
                ret = true;
            }
            else
            {
                int iPoint1 = 0;
                int iPoint2 = 0;
                // Column iX on the left is paired with its mirror 31 - iX, so both sides count 14
                // columns: 1 to 14 and 30 down to 17.
                for (int iX = 1; iX < 15; iX++)
                {
                    if (lstUPPer[iX].A > 5)
                    {
                        iPoint1++;
                    }
                    if (lstUPPer[31 - iX].A > 5)
                    {
                        iPoint2++;
                    }
                }
                // Contact on both sides, even uneven contact, is treated as full support.
                if (iPoint1 > 0 && iPoint2 > 0)
                {
                    HitCount = 32;
                    balance = 0;
                    ret = true;
                }
                else if (iPoint1 > 0)
                {
                    HitCount = iPoint1;
                    balance = iPoint1;
                    ret = true;
                }
                else if (iPoint2 > 0)
                {
                    HitCount = iPoint2;
                    balance = -iPoint2;
                    ret = true;
                }
                else
                {
                    // No contact at all: both outputs are reset to 0 and false is returned.
                    HitCount = 0;
                    balance = 0;
                    ret = false;
                }
            }

            return ret;
        }
        /// <summary>
        /// ブロックの左右に着地点が有るか
        /// </summary>
        /// <param name="rctBlk">ドロップエリア</param>
        /// <param name="iPlsLR">左右地点</param>
        /// <returns></returns>
        public bool iGetHitLR(Rectangle rctBlk, ref Vector2 iPlsLR)
        {
            // Side check against the mask. For a direction at or below 0 it scans block columns 0
            // to 3 from the left; at or above 0, columns 31 down to 29 from the right. Each column
            // is scanned top to bottom for the first row where both the block pixel and the mask
            // pixel have alpha of at least 20. i1 is the hit column from the left, and i2 is its
            // distance from the right edge. The result is true only when both sides overlap.
            bool ret = false;
            Color[] iCol = Mgr.NowBlockColor;
            int iLeft = rctBlk.Left;
            int i1 = -1;
            int i2 = -1;
            if (iPlsLR.X <= 0)
            {
                for (int iX = 0; iX < 4; iX++)
                {
                    for (int iY = 0; iY < 32; iY++)
                    {
                        Color iB = iCol[iX + iY * 32];
                        if (iB.A >= 20)
                        {
                            // The mask is indexed as in iGetColHit: x + y * mask width, rows from
                            // the block's top.
                            Color iM = Mgr.iColHit[iLeft + iX + (rctBlk.Top + iY) * Mgr.texMask.Width];
                            if (iM.A >= 20)
                            {
                                i1 = iX;
                                break;
                            }
                        }
                    }
                    if (i1 != -1) break;
                }
            }
            if (iPlsLR.X >= 0)
            {
                for (int iX = 31; iX > 28; iX--)
                {
                    for (int iY = 0; iY < 32; iY++)
                    {
                        Color iB = iCol[iX + iY * 32];
                        if (iB.A >= 20)
                        {
                            Color iM = Mgr.iColHit[iLeft + iX + (rctBlk.Top + iY) * Mgr.texMask.Width];
                            if (iM.A >= 20)
                            {
                                i2 = 31 - iX;
                                break;
                            }
                        }
                    }
                    if (i2 != -1) break;
                }
            }
            // A one-sided hit rewrites the direction value: for a leftward value with overlap at
            // column 2, iPlsLR.X becomes -2. iDrop then uses this as the block's horizontal move.
            if (iPlsLR.X < 0 && i1 >= 0) iPlsLR.X = -i1;
            if (iPlsLR.X > 0 && i2 >= 0) iPlsLR.X = i2;
            if (i1 >= 0 && i2 >= 0) ret = true;
            return ret;
        }
        #endregion


        #region クロー
        /// <summary>
        /// クロー
        /// </summary>
        /// <param name="blkA"></param>
        /// <returns></returns>
        private float DrawCrow(float blkA)
        {
            // Hidden during the grade result and the intro, and while the crow is above Y 3. In
            // those cases 0 is returned, which also hides a block that is not falling.
            if (Mgr.iNowMode == iMode.iGradeClearWait) return 0;
            if (Mgr.iNowMode == iMode.iThrowInit) return 0;
            if (Mgr.iData.iCrowPos.Y < 3) return 0;
            float ang = 1.57F;
            // Near the right edge, the overshoot of the crow's right side divided by 15 is taken
            // off a 1.57 angle and alpha is its sine. If iAreaFull.Right is 1280 and X is 1260,
            // the overshoot is 20, the angle about 0.237 and the alpha about 0.235; from 23.55
            // pixels over, it is 0.
            double d = (Mgr.iData.iCrowPos.X + 40);
            if (d > Mgr.iAreaFull.Right)
            {
                ang = 1.57F - ((float)(d - Mgr.iAreaFull.Right) / 15);
            }
            d = (Mgr.iData.iCrowPos.X + 40);
            if (d < Mgr.iAreaGame.Left)
            {
                ang = 1.57F - ((float)(Mgr.iAreaFull.Left - d) / 15);
            }
            if (ang < 0) ang = 0;
            if (ang > 1.57f) ang = 1.57f;
            float smooze = (float)(1.0f * Math.Sin(ang));

            // Source frame: column iCrowPtn with a 41-pixel stride, row chosen by level with a
            // 30-pixel stride. A leftward crow is drawn mirrored.
            if (Mgr.iData.iAdd.X >= 0)
            {
                Mgr.spriteBatch.Draw(Mgr.iTex["chara"],
                    new Rectangle((int)Mgr.iData.iCrowPos.X, (int)Mgr.iData.iCrowPos.Y, 40, 30), new Rectangle(1 + (41) * (int)Mgr.iData.iCrowPtn, 1 + 30 * Mgr.gData.LL00, 40, 30), Color.White * smooze);
            }
            else
            {
                Mgr.spriteBatch.Draw(Mgr.iTex["chara"],
                   Mgr.iData.iCrowPos, new Rectangle(1 + (41) * (int)Mgr.iData.iCrowPtn, 1 + 30 * Mgr.gData.LL00, 40, 30), Color.White * smooze, 0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 0f);

            }

            return blkA;
        }

        /// <summary>
        /// イベント発生中
        /// </summary>
        private void DrawEvent()
        {
            // Draws the running event's animation, using iPlusNow as its progress. Types with no
            // case here, such as "霊", draw nothing.
            if (Mgr.iActiveAction != null)
            {
                switch (Mgr.iActiveAction.iType)
                {
                    case "木":
                        // The growth is drawn upward from the cell top, matching the piece
                        // UpDateGame stamps into the mask when growth ends.
                        int wd = Mgr.iActiveAction.iPlusNow;
                        Rectangle rctBaobabu;
                        rctBaobabu = new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top - wd,
                                                          32, 32 + wd);
                        Mgr.spriteBatch.Draw(Mgr.iTex["baobabu"], rctBaobabu,
                            new Rectangle(0, 0, 32, 32 + wd), Color.White);

                        break;
                    case "柱":
                        int tyu = Mgr.iActiveAction.iPlusNow;
                        Rectangle rctColumn;
                        rctColumn = new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top - tyu,
                                                          32, 32 + tyu);
                        Mgr.spriteBatch.Draw(Mgr.iTex["column"], rctColumn,
                            new Rectangle(0, 0, 32, 32 + tyu), Color.White);

                        break;
                    case "亀":
                        // The frame advances every 10 counts: iPlusNow 25 shows part 152.
                        int i = Mgr.iActiveAction.iPlusNow;
                        Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(150 + i / 10), Color.White);
                        break;
                    case "亀戻":
                        int k = Mgr.iActiveAction.iPlusNow;
                        Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(150 + k / 10), Color.White);
                        break;
                    case "金":
                    case "銀":
                    case "銅":
                    case "宝":
                        // Item frames are iChara plus the progress. Past step 3, an item whose
                        // type differs from iCharaStr also draws the iCharaBk frame.
                        int j = Mgr.iActiveAction.iPlusNow;
                        Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(Mgr.iActiveAction.iChara + j), Color.White);
                        if (j > 3 && Mgr.iActiveAction.iType != Mgr.iActiveAction.iCharaStr)
                        {
                            Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(Mgr.iActiveAction.iCharaBk + j), Color.White);
                        }
                        else
                        {
                            Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(Mgr.iActiveAction.iChara + j), Color.White);
                        }

                        break;
                    case "箱":
                        // Box frames run from chip part 120 upward with the counter.
                        int n = Mgr.iActiveAction.iPlusNow;
                        Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(120 + n), Color.White);
                        break;

                    case "崩":
                        int iB = Mgr.iActiveAction.iPlusNow;

                        // Rubble is part 155 at 80% alpha, under a 64 by 64 bomb frame centred on
                        // the 32-pixel cell, with a 65-pixel stride.
                        Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(155), Color.White * 0.8f);

                        Mgr.spriteBatch.Draw(Mgr.iTex["bomb"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left - 16,
                                                          Mgr.iActiveAction.iRct.Top - 16,
                                                          64, 64),
                             new Rectangle(1 + (65) * iB, 1, 64, 64), Color.White);
                        break;
                    case "爆発":
                        int z = Mgr.iActiveAction.iPlusNow;
                        Mgr.spriteBatch.Draw(Mgr.iTex["chip"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(125), Color.White);

                        Mgr.spriteBatch.Draw(Mgr.iTex["bomb"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left - 16,
                                                          Mgr.iActiveAction.iRct.Top - 16,
                                                          64, 64),
                             new Rectangle(1 + (65) * z, 1, 64, 64), Color.White);
                        break;
                    case "どぼん":
                        int iP = Mgr.iActiveAction.iPlusNow;
                        // Splash frames come straight from the counter.
                        Mgr.spriteBatch.Draw(Mgr.iTex["pochan"],
                            new Rectangle(Mgr.iActiveAction.iRct.Left,
                                                          Mgr.iActiveAction.iRct.Top,
                                                          32, 32),
                             Mgr.iGetTexParts(iP), Color.White);
                        break;
                }
            }
        }
        #endregion





        #region 描画


        /// <summary>
        /// マップ;
        /// </summary>
        private void DrawMap()
        {
            // The mask texture holds every landed block and terrain change, drawn at the scroll
            // offset set during the intro.
            if (Mgr.texMask != null)
                {
                    Mgr.spriteBatch.Draw(Mgr.texMask, Mgr.iData.iPosMap, Color.White);
                }
            
        }


        /// <summary>
        /// 雲と空の背景など。
        /// </summary>
        private void DrawSkySea(GameTime gameTime)
        {
            // Draws the sky column for the map band, stars, moon, sea strip, landscape and rear
            // clouds, and also moves and spawns vehicles. Sky columns: maps 1-2 use 0, 3-4 use 1,
            // 5-6 use 2, 7-8 use 3, 9 uses 4, and 10 or more use 5, as does the grade result; any
            // other map number keeps 0.
            int iLP = 0;
            if (Mgr.gData.LM02 >= 1 && Mgr.gData.LM02 <= 2) iLP = 0;
            if (Mgr.gData.LM02 >= 3 && Mgr.gData.LM02 <= 4) iLP = 1;
            if (Mgr.gData.LM02 >= 5 && Mgr.gData.LM02 <= 6) iLP = 2;
            if (Mgr.gData.LM02 >= 7 && Mgr.gData.LM02 <= 8) iLP = 3;
            if (Mgr.gData.LM02 >= 9) iLP = 4;
            if (Mgr.gData.LM02 >= 10) iLP = 5;
            if (Mgr.iNowMode == iMode.iGradeClearWait) iLP = 5;
            // Each column is 50 pixels wide at x = 4 + 64 * column, stretched over the full area.
            Mgr.spriteBatch.Draw(Mgr.iTex["sky"],
                                      Mgr.iAreaFull,
                                      new Rectangle(4 + (64) * iLP, 1, 50, 1022), Color.White);
            //星をキラキラさせる
            if (iLP < 1 || iLP > 3)
            {
                // Stars draw only for sky columns 0, 4 and 5. Each frame a star may begin blinking
                // when Mgr.rndPerBun(100) is true, and each star advances its own blink.
                foreach (iStars a in Mgr.iStar)
                {
                    if (Mgr.rndPerBun(100))
                    {
                        a.iBlinkNow = true;
                    }
                    a.iBlink();
                    Mgr.spriteBatch.Draw(Mgr.iTex["stars"], a.iPos, a.iSrc, a.iColor * a.iAlpha);
                }
            }

            // Moon frame and position per map, from a 217-pixel-wide strip; maps 1, 9, 10 and any
            // other map share the top-right spot.
            switch (Mgr.gData.LM02)
            {
                case 1:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(1000, 70, 217, 217),
                                              new Rectangle((217) * 0, 0, 217, 217), Color.White);
                    break;
                case 2:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(1000, 70, 217, 217),
                                              new Rectangle((217) * 0, 0, 217, 217), Color.White);
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(40, 540, 217, 217),
                                              new Rectangle((217) * 2, 0, 217, 217), Color.White);
                    break;
                case 3:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(60, 430, 217, 217),
                                              new Rectangle((217) * 2, 0, 217, 217), Color.White);
                    break;
                case 4:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(80, 300, 217, 217),
                                              new Rectangle((217) * 1, 0, 217, 217), Color.White * 0.9f);
                    break;
                case 5:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(90, 80, 217, 217),
                                              new Rectangle((217) * 1, 0, 217, 217), Color.White * 0.9f);
                    break;
                case 6:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(950, 20, 217, 217),
                                              new Rectangle((217) * 1, 0, 217, 217), Color.White * 0.9f);
                    break;
                case 7:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(960, 200, 217, 217),
                                              new Rectangle((217) * 1, 0, 217, 217), Color.White * 0.9f);
                    break;
                case 8:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(970, 540, 217, 217),
                                              new Rectangle((217) * 2, 0, 217, 217), Color.White * 0.9f);
                    break;
                case 9:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(1000, 70, 217, 217),
                                              new Rectangle((217) * 0, 0, 217, 217), Color.White * 0.9f);
                    break;
                case 10:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(1000, 70, 217, 217),
                                              new Rectangle((217) * 0, 0, 217, 217), Color.White * 0.9f);


                    break;
                default:
                    Mgr.spriteBatch.Draw(Mgr.iTex["moon"],
                                              new Rectangle(1000, 70, 217, 217),
                                              new Rectangle((217) * 0, 0, 217, 217), Color.White * 0.9f);
                    break;
            }
            // A 1024-pixel-wide strip is stretched to 1280 across the bottom 64 pixels; DrawFrame
            // draws it again at 60% alpha over the map.
            Mgr.spriteBatch.Draw(Mgr.texBack, new Rectangle(0, 656, 1280, 64), new Rectangle(0, 0, 1024, 64), Color.White);

            // 景色
            switch (Mgr.gData.LL00)
            {
                // Landscape chip chosen by level and grade letter; a grade string outside C, B, A
                // and S draws no landscape.
                case 0:
                    switch (Mgr.gData.GradeStr)
                    {
                        case "C":
                            iDrawLand(0, 0, 14);
                            break;
                        case "B":
                            iDrawLand(0, 0, 0);
                            break;
                        case "A":
                            iDrawLand(0, 0, 1);
                            break;
                        case "S":
                            iDrawLand(0, 0, 2);
                            break;
                    }
                    break;
                case 1:
                    switch (Mgr.gData.GradeStr)
                    {
                        case "C":
                            iDrawLand(0, 0, 12);
                            break;
                        case "B":
                            iDrawLand(0, 0, 4);
                            break;
                        case "A":
                            iDrawLand(0, 0, 5);
                            break;
                        case "S":
                            iDrawLand(0, 0, 6);
                            break;
                    }
                    break;
                case 2:
                    switch (Mgr.gData.GradeStr)
                    {
                        case "C":
                            iDrawLand(0, 0, 13);
                            break;
                        case "B":
                            iDrawLand(0, 0, 8);
                            break;
                        case "A":
                            iDrawLand(0, 0, 9);
                            break;
                        case "S":
                            iDrawLand(0, 0, 10);
                            break;

                    }
                    break;

            }

            foreach (MyCloud c in Mgr.iCloudPos)
            {
                // Rear clouds use the same grey rule as the topmost ones drawn at the end of Draw.
                if (c.iTopMost == false && c.iAlpha > 0f && Mgr.iNowMode != iMode.iGradeClearWait)
                {
                    if (Mgr.gData.LM02 >= 9)
                    {
                        Mgr.spriteBatch.Draw(Mgr.iTex["kumo"], c.iPos, c.iSrc, new Color(0.5f, 0.5f, 0.5f) * c.iAlpha * 0.5f);
                    }
                    else
                    {
                        Mgr.spriteBatch.Draw(Mgr.iTex["kumo"], c.iPos, c.iSrc, Color.White * c.iAlpha);
                    }
                }
            }

            //vehicle
            for (int iI = 0; iI < Mgr.iVehicle.Length; iI++)
            {
                if (Mgr.iVehicle[iI].iUse)
                {
                    float fDelA = 1f;
                    int y;
                    Rectangle rctMe;
                    y = 0;
                    // A moving vehicle rises 1 pixel per draw while its 64-pixel band, starting 12
                    // above it, overlaps a 64 by 80 box around the crow; otherwise its vertical
                    // speed is reset to 0.
                    rctMe = new Rectangle(0, (int)Mgr.iVehicle[iI].iPos.Y - 12, Mgr.iAreaFull.Width, 64);
                    bool blnHit = rctMe.Intersects(new Rectangle((int)Mgr.iData.iCrowPos.X, (int)Mgr.iData.iCrowPos.Y - 16, 64, 80));
                    if (blnHit)
                    {
                        y = -1;
                    }

                    Mgr.iVehicle[iI].iAdd = new Vector2(Mgr.iVehicle[iI].iAdd.X, y);
                    Mgr.iVehicle[iI].iPos = Mgr.iVehicle[iI].iPos + Mgr.iVehicle[iI].iAdd * new Vector2(fDelA, 1);
                    // Leaving to the left past -100, a vehicle is moved one width plus 200 to the
                    // right and parked; leaving to the right, it is moved back by one width and
                    // parked.
                    if (Mgr.iVehicle[iI].iAdd.X < 0 && Mgr.iVehicle[iI].iPos.X < -100)
                    {
                        Mgr.iVehicle[iI].iPos = Mgr.iVehicle[iI].iPos + new Vector2(Mgr.iAreaFull.Width + 200, 0);
                        Mgr.iVehicle[iI].iUse = false;
                    }
                    else if (Mgr.iVehicle[iI].iAdd.X > 0 && Mgr.iVehicle[iI].iPos.X > Mgr.iAreaFull.Width)
                    {
                        Mgr.iVehicle[iI].iPos = Mgr.iVehicle[iI].iPos + new Vector2(-Mgr.iAreaFull.Width, 0);
                        Mgr.iVehicle[iI].iUse = false;
                    }
                    else
                    {
                        Rectangle rctD;
                        if (Mgr.iVehicle[iI].iAdd.X < 0)
                        {
                            rctD = new Rectangle((int)Mgr.iVehicle[iI].iPos.X, (int)Mgr.iVehicle[iI].iPos.Y, Mgr.iVehicle[iI].iSrc.Width, Mgr.iVehicle[iI].iSrc.Height);
                            Rectangle rctC = Mgr.iVehicle[iI].iSrc;
                            // Leftward vehicles use the frame one source width to the right of
                            // iSrc.
                            rctC.X = Mgr.iVehicle[iI].iSrc.X + Mgr.iVehicle[iI].iSrc.Width;
                            Mgr.spriteBatch.Draw(Mgr.iTex["vehicle"], rctD, rctC, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 0f);
                        }
                        else
                        {
                            Mgr.spriteBatch.Draw(Mgr.iTex["vehicle"], Mgr.iVehicle[iI].iPos, Mgr.iVehicle[iI].iSrc, Color.White);
                        }
                        // A moving ship may sound its horn when Mgr.rndPerBun(5000) is true.
                        if (Mgr.iVehicle[iI].iType == enVehicle.i03_Ship && Mgr.rndPerBun(5000))
                        {
                            Mgr.iPlay("kiteki");
                        }
                    }
                }
                else
                {
                    // Spawn control falls with level, grade and map, with a floor of 300: level 2,
                    // grade 3 and map 5 give 8000 - 2035 = 5965. Both random checks must pass for
                    // the vehicle to start.
                    int iRndControl0 = 8000 - ((Mgr.gData.LL00 * 1000) + (Mgr.gData.LG01 * 10) + (Mgr.gData.LM02));

                    if (iRndControl0 < 300) iRndControl0 = 300;
                    if (Mgr.rndPerBun(iRndControl0) && Mgr.rndPerBun(Mgr.iVehicle[iI].iViewRnd))
                    {
                        Mgr.iVehicle[iI].iInit(Mgr.iAreaFull);
                        Mgr.iVehicle[iI].iUse = true;
                    }
                }
            }
        }


        /// <summary>
        /// Draws landscape chip num at a fixed spot, x 1000 and y 545, 256 wide and 128 tall, at
        /// 70% alpha. A second copy at 30% alpha is rotated about π with a horizontal flip, which
        /// amounts to an upside-down copy, anchored from y 520.
        /// </summary>
        public void iDrawLand(int x, int y, int num)
        {
            int height = 256;
            int width = 128;
            Mgr.spriteBatch.Draw(Mgr.iTex["landscape"],
                                          new Rectangle(1000, 545, height, width),
                                          Mgr.iGetChip(num, 4, height, width),
                                          Color.White * 0.7f);
            Mgr.spriteBatch.Draw(Mgr.iTex["landscape"],
                                          new Rectangle(1000, 520, height, width),
                                          Mgr.iGetChip(num, 4, height, width),
                                          Color.White * 0.3f, 3.14f, new Vector2(height, width * 2), SpriteEffects.FlipHorizontally, 0f);


        }

        private void DrawBorderLine(GameTime gameTime)
        {
            // During the grade result no line is drawn.
            if (Mgr.iNowMode == iMode.iGradeClearWait) return;
            {
                // The 479-pixel line is centred horizontally and drawn 16 pixels above the border
                // Y so that its middle sits on it.
                float x = Mgr.iAreaFull.Width / 2 - 239;
                float y = Mgr.iCurLevel.iBorderLine;
                float fAlpha = 0.5f;
                Color col = Color.White;
                // Once any landed block has passed above the border line, the line turns
                // GreenYellow and blinks with the screen's blink alpha.
                if (Mgr.iData.iBlockMinY < Mgr.iCurLevel.iBorderLine)
                {
                    col = Color.GreenYellow;
                    fAlpha = this.BlinkTimerAlpha;
                }
                else
                {
                    // A line not yet passed draws at 0.8, red once the highest block is within 31
                    // pixels of it.
                    col = Color.White;
                    if (Mgr.iData.iBlockMinY - Mgr.iCurLevel.iBorderLine < 31)
                    {
                        col = Color.Red;
                    }
                    fAlpha = 0.8f;
                }
                Mgr.spriteBatch.Draw(Mgr.iTex["line"],
                   new Rectangle((int)x, (int)y - 16, 479, 32), new Rectangle(0, 1, 479, 32), col * fAlpha);
            }
        }


        /// <summary>
        /// 枠
        /// </summary>
        private void DrawFrame(GameTime gameTime)
        {
            // The bottom strip is redrawn at 60% alpha so it overlays the map near the bottom.
            if (Mgr.texBack != null)
            {
                Mgr.spriteBatch.Draw(Mgr.texBack, new Rectangle(0, 656, 1280, 64), new Rectangle(0, 0, 1024, 64), new Color(1, 1, 1, 0.6f));
            }
            // Starting from 1, the tint fades over 91 draws and then snaps to 0 below 0.1. The
            // frame colour goes from red toward white as 1 - iFrameRed rises.
            iFrameRed -= 0.01f;
            if (iFrameRed < 0.1f) iFrameRed = 0;
            float fAlaMex = 1f - iFrameRed;
            Color iCo = Color.Lerp(Color.Red, Color.White, fAlaMex);
            Mgr.spriteBatch.Draw(Mgr.iTex["waku"],
                new Rectangle(0, 0, 1280, 720), new Rectangle(0, 0, 1280, 720),
                iCo);
        }

        /// <summary>
        /// スコア
        /// </summary>
        private void DrawScore(GameTime gameTime)
        {
            // Draws the score panel, the 30 medal slots, the earned medals, grade, map and totals,
            // and the belt of upcoming drops. Each draw also rewrites the slot rectangles in
            // Mgr.iData.iMedalPos, which DrawComment uses as flight targets.
            Rectangle rct = new Rectangle(0, 0, 30, 30);
            float xx = Mgr.iAreaFull.Width / 2;
            float y = 32;
            float bAlpha = 1f;
            float st = xx - ((30) * 10);
            // Panel background row chosen by level, 82 pixels per row.
            Mgr.spriteBatch.Draw(Mgr.iTex["score"],
                new Rectangle((int)(xx - 327), ((int)y + 9), 654, 82),
                new Rectangle(0, ((82) * Mgr.gData.LL00), 655, 82), Color.White);


            rct = new Rectangle(0, 0, 30, 30);
            bAlpha = 1f;
            for (int iX = 0; iX < 30; iX++)
            {
                // Slots below the clear border draw at 60% alpha, the rest at 30%.
                if (iX < Mgr.iCurLevel.iGradeClearBorder)
                {
                    bAlpha = 0.6f;
                }
                else
                {
                    bAlpha = 0.3f;
                }
                rct.X = (30) * 12 + 10;
                rct.Y = 0 * (30);
                Color c = Color.White;
                int i = 3;
                // Slot colours count down from the border in bands of three. With a border of 20:
                // slots 20 and up are FloralWhite, 17-19 Red, 14-16 OrangeRed, 11-13 Orange, and
                // so on toward Aqua.
                if (iX >= Mgr.iCurLevel.iGradeClearBorder)
                {
                    c = Color.FloralWhite;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i)
                {
                    c = Color.Red;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 2)
                {
                    c = Color.OrangeRed;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 3)
                {
                    c = Color.Orange;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 4)
                {
                    c = Color.Yellow;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 5)
                {
                    c = Color.YellowGreen;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 6)
                {
                    c = Color.Green;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 7)
                {
                    c = Color.Blue;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 8)
                {
                    c = Color.SkyBlue;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 9)
                {
                    c = Color.Cyan;
                }
                else if (iX >= Mgr.iCurLevel.iGradeClearBorder - i * 10)
                {
                    c = Color.Aqua;
                }

                // Slots zig-zag 12 pixels apart: with xx at 640, slot 0 is at (437, 60) and slot 1
                // at (449, 42), since odd slots sit 18 pixels higher.
                Mgr.iData.iMedalPos[iX] = new Rectangle((int)(xx + 12 * iX - 83 - 120), (int)y + 10 + 18 - (iX % 2) * 18, 22, 22);
                Mgr.spriteBatch.Draw(Mgr.iTex["star01"], Mgr.iData.iMedalPos[iX], rct, c * bAlpha);

                // An earned medal is drawn over its slot; the medal kind (0, 1 or 2) picks its row
                // in the star sheet, 151 pixels per row.
                if (iX < Mgr.iData.iMedalCount.Count)
                {
                    rct.X = 305;
                    rct.Y = Mgr.iData.iMedalCount[iX] * (149 + 2);
                    Mgr.spriteBatch.Draw(Mgr.iTex["star01"], Mgr.iData.iMedalPos[iX], rct, Color.White);

                }
            }

            int al = Mgr.iData.iMedalCount.Count;
            if (al > 30) al = 30;
            Mgr.iDrawScoreArial(new Vector2(st + 595, y + 22), Mgr.gData.GradeStr, Alignment.Center, 1);

            Mgr.iDrawScoreArial(new Vector2(95 + st - 18, y + 29 ), Mgr.gData.LM02.ToString("0"), Alignment.CenterRight, 0.75f);

            // Once the medal count reaches the clear border, a clear stamp appears, orange at 30
            // medals. The "clear2" sound plays once, guarded by iMedalStamp.
            if(al >= Mgr.iCurLevel.iGradeClearBorder)
            {
                if(al>=30)
                {
                    Mgr.spriteBatch.Draw(Mgr.iTex["clear"], new Rectangle(905, 34, 96, 60), new Rectangle(0, 0, 164, 102), Color.Orange, 0.5f, new Vector2(0, 0), SpriteEffects.None, 0.0f);
                }
                else
                {
                    Mgr.spriteBatch.Draw(Mgr.iTex["clear"], new Rectangle(905, 34, 96, 60), new Rectangle(0, 0, 164, 102), Color.White, 0.5f, new Vector2(0, 0), SpriteEffects.None, 0.0f);
                }
                if(Mgr.iData.iMedalStamp==false)
                {
                    Mgr.iPlay("clear2");
                    Mgr.iData.iMedalStamp=true;
                }
            }

            // Text at the right of the panel: medal count, clear border for this map, and high
            // score for this level and grade.
            Mgr.spriteBatch.DrawString(Mgr.iFont["ARIAL"], al.ToString(), new Vector2(880, 75), Color.White, 0f, new Vector2(0, 0), 0.7f, SpriteEffects.None, 0f);//left-top
            Mgr.spriteBatch.DrawString(Mgr.iFont["ARIAL"], Mgr.lstLevel[Mgr.gData.LL00][Mgr.gData.LG01][Mgr.gData.LM02].iGradeClearBorder.ToString(), new Vector2(880, 90), Color.White, 0f, new Vector2(0, 0), 0.7f, SpriteEffects.None, 0f);//left-top
            Mgr.spriteBatch.DrawString(Mgr.iFont["ARIAL"], Mgr.gData.HighScores[Mgr.gData.LL00][Mgr.gData.LG01].Score.ToString(), new Vector2(880, 105), Color.White, 0f, new Vector2(0, 0), 0.7f, SpriteEffects.None, 0f);//left-top

            //belt
            int iBlockXX = 0;
            int fddi = -1;
            // The belt shows icons for the next 18 drop numbers, starting at the current drop
            // count. Each drop's icon row is the first medal range containing it; the first icon
            // of a run is drawn full and its repeats at 40%. Example: with ranges 1-5, 6-8 and
            // 9-10 and a drop count of 4, drops 4 and 5 use row 0, 6 to 8 row 1, and 9 and 10 row
            // 2. At drop 11 no range matches and the method returns.
            for (int iX = Mgr.iData.iDropCount; iX < Mgr.iData.iDropCount + 18; iX++)
            {
                int ia = -1;
                for (int iM = 0; iM <= 2; iM++)
                {
                    if (iX >= Mgr.iCurLevel.iMedal[iM].MIN && iX <= Mgr.iCurLevel.iMedal[iM].MAX)
                    {
                        ia = iM;
                        break;
                    }
                }
                if (ia < 0) return;


                Rectangle iWind = new Rectangle(150 * 2, ia * (149 + 2), 31 + 3, 31 + 3);
                float f = (fddi == ia ? 0.4f : 1f);
                Mgr.spriteBatch.Draw(Mgr.iTex["star01"],
                          new Rectangle(520 + iBlockXX, (int)y + 65, 20, 20),
                      iWind, Color.White * f);
                if (fddi != ia)
                {
                    fddi = ia;
                }

                // Icons are 20 pixels wide but placed 16 apart, so they overlap slightly.
                iBlockXX += 16;
            }

        }



        #endregion
    }
}
