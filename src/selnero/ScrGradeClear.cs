/*
 * Shows a vertically laid-out text roll for one of three modes, chosen by the string given to the
 * constructor: grade clear, game over (also the fallback), or end credits. LoadContent fills rolls
 * and sets the starting Y. Update moves the text up one pixel per frame until it reaches the stop
 * line, and fires random bursts of fireworks whose frequency grows with the medal count in
 * Mgr.iData and the grade LG01. HandleInput lets the player exit or launch extra fireworks, and
 * UnloadContent switches Mgr back to menu mode.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace selnero
{
    class ScrGradeClear : GameScreen
    {
        ContentManager content;

        /// <summary>
        /// iFuse is the scroll phase (0 moving, 1 stopped). iUchi counts launches in the current
        /// automatic burst, with 0 meaning no burst is running, and iUchiMax is that burst's
        /// length.
        /// </summary>
        int iStarCt = 0, iFuse = 0,iUchi=0, hh = 0, iUchiMax = 8;
        string strMode;
        float iTimer = 0.0f;
        /// <summary>
        /// Every branch of LoadContent's switch assigns rolls, so this initial text is always
        /// replaced.
        /// </summary>
        public string[] rolls = new string[]{
                    ""
            ,"Congratulations!" 
            ,"You are clear the game!" 
            ,"Please also playing" 
            ,"" 
            ,"Produced by STARFIELD WORKS" 
            ,"" 
            ,"THANK YOU FOR PLAYING!" 
            ,"" 
            ,"" 
            ,"" 
            ,"?ⓒ2011 STARFIELD WORKS"
        };
        /// <summary>
        /// Only iPosY[0] is used, as the Y of the first text line.
        /// </summary>
        float[] iPosY = new float[2];
        public string MSg = "";
        public ScrGradeClear(string iMode, int iCt)
        {
            iStarCt = iCt;
            strMode = iMode;
        }
        public override void LoadContent()
        {
            // The default start is 64 pixels below the full area, which the credits also use so
            // they scroll in from off-screen.
            iPosY[0] = Mgr.iAreaFull.Bottom + 64;
            switch (strMode)
            {
                case "クリア":
                    // This branch is for LM02 equal to 10 on grade index 4 (S); other clears take
                    // the grade-clear text. "Try next LEVEL" appears only while LL00 is below 2.
                    if (Mgr.gData.LM02 == 10 && Mgr.gData.LG01 == 4)
                    {
                        rolls = new string[]{
                            "Congratulations!!!!!"
                            ,"" 
                            ,"You cleared LEVEL " + Mgr.iLvGet(Mgr.gData.LL00) + "!" 
                            ,"" + (Mgr.gData.LL00 >= 2 ? "" : "Try next LEVEL") 
                            ,""
                            ,""
                        };
                        // Starting at bottom - 150 - lines*64 puts the text above the stop line,
                        // bottom - lines*64. Example: with 6 lines it starts at bottom-534 against
                        // a stop at bottom-384, so the first Update sets iFuse and the text stays
                        // still.
                        iPosY[0] = (-(rolls.Length * 64)) + Mgr.iAreaFull.Bottom - 150;
                    }
                    else
                    {
                        rolls = new string[]{
                            "Congratulations!" 
                            ,"" 
                            ,"You cleared GRADE " + Mgr.iGradeGet(Mgr.gData.LG01) + "!" 
                            ,"TRY NEXT GRADE" 
                            ,(Guide.IsTrialMode ? "But you can play only here. " : "") 
                            ,(Guide.IsTrialMode ? "Because you are playing in the trial version." : "") 
                            ,""
                        };
                        iPosY[0] = (-(rolls.Length * 64)) + Mgr.iAreaFull.Bottom - 150;
                    }
                    break;
                case "ゲームオーバー":
                default:
                    rolls = new string[]{
                    ""
                    ,"Game is over!" 
                    ,"You did not clear this ending." 
                    ,"Let's try again!" 
                    ,"" 
                    ,""
                };
                    iPosY[0] = (-(rolls.Length * 64)) + Mgr.iAreaFull.Bottom - 150;
                    break;

                case "エンドロール":
                    rolls = new string[]{
                            "SELNERO'S BEYOND" 
                            ,"" 
                            ,"!STAFF" 
                            ,"R.Kaneda" 
                            ,"S.Morioka" 
                            ,"H.Nakano" 
                            ,"" 
                            ,"!SPECIAL THANKS"
                            ,"K.Ishida"
                            ,"M.Ogawa"
                            ,"T.Ueno"
                            ,"XNA Creators Club"
                            ,""
                            ,""
                            ,""
                            ,"★Fireworks★"
                            ,"BRONZE CUP x 3 L Shoulder"
                            ,"SILVER CUP x 3 R Shoulder"
                            ,"GOLD CUP x 3 LR Trigger"                             
                            ,""
                            ,"GOOD LUCK!"
                            ,"" 
                            ,"" 
                            ,"" 
                            ,"THANK YOU FOR PLAYING!" 
                            ,"" 
                            ,"" 
                            ,"" 
                            ,"" 
                            ,"" 
                            ,"?ⓒ2011 STARFIELD WORKS"
                            ,""
                            ,""
                        };
                    // The credits roll has 33 lines, so it starts at bottom+64 and stops once
                    // below bottom-2112, after 2177 one-pixel steps.
                    iPosY[0] = Mgr.iAreaFull.Bottom + 64;
                    break;
            }


        }

        public override void UnloadContent()
        {
            // Leaving this screen always sets Mgr back to menu mode, whichever mode was shown.
            Mgr.iNowMode = iMode.iMenuBack;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            iTimer += gameTime.ElapsedGameTime.Milliseconds;
            switch (iFuse)
            {
                case 0:
                    // Movement is per Update call, not scaled by elapsed time.
                    iPosY[0] -= 1;
                    // The stop line assumes 64 pixels per line, whatever spacing Draw actually
                    // uses.
                    if (iPosY[0] < (-(rolls.Length * 64)) + Mgr.iAreaFull.Bottom)
                    {
                        iFuse = 1;
                    }
                    break;

            }

            // The chance value passed to Mgr.rndPerBun shrinks with more medals and higher grades.
            // Example: 30 medals at LG01 4 give 200 + 0 + 100 = 300; 5 medals at LG01 0 give 200 +
            // 500 + 500 and, being under 10 medals, another 10000, for 11200.
            int iBorder = 200 + (30 - Mgr.iData.iMedalCount.Count) * 20 + (5 - Mgr.gData.LG01) * 100;
            if (Mgr.iData.iMedalCount.Count < 10)
            {
                iBorder += 10000;
            }
            if (strMode != "ゲームオーバー")
            {
                if (Mgr.rndPerBun(iBorder) && iUchi == 0)
                {
                    iUchi = 1;
                    // Burst length grows with medals, for example 30 medals give 2 + 7 = 9, but
                    // under 20 medals a burst is one launch.
                    iUchiMax = 2 + Mgr.iData.iMedalCount.Count / 4;
                    if (Mgr.iData.iMedalCount.Count < 20)
                    {
                        iUchiMax = 1;
                    }
                }
                if (iUchi > 0)
                {
                    if (Mgr.rndPerBun(3))
                    {
                        float r = Mgr.RandomBetween(-0.2f, 0.2f);
                        int iPtn = 0;
                        // Random.Next excludes the upper bound, so patterns range over 0 through
                        // LG01 + 1.
                        iPtn = Mgr.iRnd.Next(0, 2 + Mgr.gData.LG01);
                        // Launches alternate speed, 1.2 on odd counts and 1.5 on even ones.
                        SetFireworks(1, iPtn, iUchi % 2 == 0 ? 1.5f : 1.2f);
                        iUchi++;
                        // iUchi climbs from 1 until it passes iUchiMax, so a burst with iUchiMax 9
                        // makes nine launches before it resets to 0 and waits for the next random
                        // start.
                        if (iUchi > iUchiMax)
                        {
                            iUchi = 0;
                        }
                    }
                }
            }

            // Always passes false for coveredByOtherScreen, whatever the caller reported.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex pIndex;
            if (input.IsMenuCancel(null, out pIndex))
            {
                Mgr.iPlay("pi");
                ExitScreen();
            }
            int iPtn = 0;
            // Next(0, 0) returns 0, so at grade index 0 every manual firework uses pattern 0.
            iPtn = Mgr.iRnd.Next(0, Mgr.gData.LG01);
            if (iPtn > 3)
            {
                iPtn = 99;
            }
            {
                // With 30 medals, any nonzero thumbstick value launches one firework, using the
                // negated value as its speed.
                if (Mgr.iData.iMedalCount.Count == 30)
                {
                    float pp = input.GetThumPowerFree();
                    if (pp != 0)
                    {
                        SetFireworks(1, iPtn, -pp);
                    }
                }
            }
            if (strMode != "ゲームオーバー")
            {
                // Above 25 medals, and outside game over, each Y press launches ten fireworks at
                // once.
                if (Mgr.iData.iMedalCount.Count > 25)
                    if (input.onPress(Buttons.Y))
                    {
                        SetFireworks(10, iPtn, 1.5f);
                    }
            }
            base.HandleInput(input);
        }

        private void SetFireworks(int iQty, int iPtn, float iSpeed)
        {
            float r = Mgr.RandomBetween(-0.2f, 0.2f);
            // The sound name uses the burst counter, so manual launches outside a burst play the
            // "_0" sound. The pitch varies by up to 0.2 either way.
            Mgr.iPlayPitch("firepyu_" + iUchi.ToString(), r);
            Mgr.PSFireBall.iEventRise = true;
            for (int i = 0; i < iQty; i++)
            {
                // Each firework gets its own X, kept at least 100 pixels from both sides, and
                // starts at the bottom of the full area.
                float iDstX = Mgr.RandomBetween(100, Mgr.iAreaFull.Width - 100);
                Vector2 _iDst = new Vector2(iDstX, Mgr.iAreaFull.Bottom);
                // Three particles are stacked 15 pixels apart upward, with a fourth argument of 0,
                // 0.1 and 0.2. Only the lowest one carries the "f-" pattern name; the other two
                // have an empty name.
                for (int j = 0; j < 3; j++)
                {
                    string firename = "";
                    if (j == 0)
                    {
                        firename = "f-" + iPtn.ToString();
                    }
                    Color[] cColor = { Color.White, Color.Black };
                    Mgr.PSFireBall.AddParticles(firename, _iDst + new Vector2(0, -(j * 15)), new Vector2(0, -3), j / 10f, 1, iSpeed, cColor);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sp = Mgr.spriteBatch;

            float iMove = iPosY[0];
            // Additive blending makes the text brighten whatever is drawn beneath it.
            sp.Begin(SpriteSortMode.FrontToBack, BlendState.Additive ,SamplerState.LinearClamp ,DepthStencilState.Default ,RasterizerState.CullNone);

            for (int i = 0; i < rolls.Length; i++)
            {
                float scale = 1.5f;

                Color col = Color.White;

                string iMSg = rolls[i];
                // Padding with spaces keeps Substring(0, 1) valid for empty lines. A '!' prefix
                // marks a heading drawn in palette colour 45, and a '?' prefix is only stripped.
                if ((rolls[i] + "   ").Substring(0, 1) == "!")
                {
                    col = Mgr.iColorPalleteFromInt(45);
                    iMSg = rolls[i].Substring(1);
                }
                else if ((rolls[i] + "   ").Substring(0, 1) == "?")
                {
                    iMSg = rolls[i].Substring(1);
                }
                else
                {
                    iMSg = rolls[i];

                }
                // Empty lines draw nothing but still advance the Y position below, so they act as
                // spacing.
                if (iMSg != "")
                {
                    Vector2 _iSML = Mgr.iFont["MSG"].MeasureString(iMSg);
                    _iSML.X = _iSML.X * scale;
                    // The measured width is scaled to match the 1.5 draw scale, so X = iCenter -
                    // width/2 centres each line.
                    sp.DrawString(Mgr.iFont["MSG"], iMSg, new Vector2(Mgr.iCenter - _iSML.X / 2, iMove + 0), col *0.9f, 0, new Vector2(0, 0), scale, 0, 0);
                }
                // Line pitch follows the drawn font at its scale.
                iMove += Mgr.iFont["MSG"].LineSpacing * scale;
            }


            //메세지
            Mgr.iDrawButtonNavi(sp, new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom - 40), new string[] { "B_終了" }, new float[] { BlinkTimerAlpha });

            sp.End();
        }



    }
}
