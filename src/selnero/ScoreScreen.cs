/*
 * Shows each stage's best scores, after resetting the clouds and starting the sea sound. It draws
 * a paper panel, then for every stage a cup picked by the grade of its highest score, a stage
 * label, that score, a column of per-grade scores and a translucent board over the column. All
 * figures come from Mgr.gData, and stages are laid out side by side from the area's center. As on
 * the background screen, the title image is added in title mode.
 */
namespace selnero
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// A screen that shows the high scores of each stage.
    /// </summary>
    class ScoreScreen : GameScreen
    {
        #region Initialization
        public ScoreScreen()
        {
        }

        /// <summary>
        /// メディア読み込み
        /// </summary>
        public override void LoadContent()
        {
            Mgr.ResetCloud();
            Mgr.CloudVolumeSet(5, 1);
            Mgr.iPlayLoop("ocean");
            base.LoadContent();
        }

        #endregion

        #region Update and Draw
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false keeps the base transition from ever seeing this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sb = Mgr.spriteBatch;
            sb.Begin();

            // Same squared fade as the background, where 0.5 gives 0.75; only the paper panel uses
            // it, while cups and text stay opaque.
            float iAlpha = 1f - (float)Math.Pow(TransitionPosition, 2);

            DrawSkySea(iAlpha);

            sb.End();
        }

        /// <summary>
        /// 空の描画
        /// </summary> 
        private void DrawSkySea(float iAlpha)
        {
            int iHighest = 0;
            int iY = 484;
            //---------------------------//
            Rectangle mRct = new Rectangle(Mgr.GraphicsDevice.Viewport.Width / 2 - 300, 60, 600, 560);
            // The 385-by-512 paper source is stretched into a 600-by-560 panel centered on the
            // viewport width, starting at y 60.
            Mgr.spriteBatch.Draw(Mgr.iTex["paper01"], mRct, new Rectangle(0, 0, 385, 512), Color.White * iAlpha);
            //---------------------------//
            for (int i = 0; i <= Mgr.gData.Max00Level; i++)
            {
                // The stage loop includes both ends, so Max00Level is the last stage index rather
                // than a count.
                iHighest = Mgr.gData.iGetLvHighScore(i);
                // Only the stage at index LL00 gets this extra cup, at the stage cup's place (N1, N2
                // below); it is drawn before the stage's own cup, so the later draws sit on top.
                if (i == Mgr.gData.LL00)
                {
                    Mgr.spriteBatch.Draw(Mgr.iTex["cup"], new Rectangle(35 + Mgr.iAreaFull.Center.X - (96 + 80) - 48 + i * (96 + 80), iY, 96, 118), new Rectangle(0, 384, 96, 118), Color.White);
                }
                {
                    int N1 = 35;//カップ左からの距離
                    int N2 = 80;//カップ間
                    int N2X = 19;//得点間
                    int N3 = 26;//得点左からの距離
                    //---------------------------//
                    Vector2 tPos = new Vector2(Mgr.iAreaFull.Center.X - (96 + N2) - 48 + i * (96 + N2), iY);
                    int grade = Mgr.gData.iGetCupGrade(iHighest);
                    // The grade selects a 96-wide column in the top 80-pixel row of the cup sheet;
                    // the stage label below comes from the next row, at column i + 1.
                    Mgr.spriteBatch.Draw(Mgr.iTex["cup"], new Rectangle(N1 + (int)tPos.X, (int)tPos.Y, 96, 80), new Rectangle(grade * 96, 0, 96, 80), Color.White);
                    Mgr.spriteBatch.Draw(Mgr.iTex["cup"], new Rectangle(N1 + (int)tPos.X, (int)tPos.Y + 80, 96, 38), new Rectangle((i + 1) * 96, 80, 96, 38), Color.White);
                    Vector2 strSize1 = Mgr.iFont["ARIAL"].MeasureString(iHighest.ToString()) / 2;
                    int centerX = Mgr.iAreaFull.Center.X - (96 + N2) - 48;
                    // Subtracting half the measured width from the cup's left edge plus 48 centers
                    // the score under the 96-wide cup, 89 pixels below the cup top.
                    Mgr.spriteBatch.DrawString(Mgr.iFont["ARIAL"], iHighest.ToString(), new Vector2(N1 + centerX + i * (96 + N2) + 48 - strSize1.X, iY + 89), Color.White);
                    //---------------------------//
                    Vector2 tPos2 = new Vector2(N1 + (int)tPos.X - N3, 0);
                    for (int j = 0; j <= Mgr.gData.Max01Grade; j++)
                    {
                        // Rows are 19 pixels apart, starting 18 below the cup top; j runs through
                        // Max01Grade inclusive, so HighScores[i] needs Max01Grade plus one
                        // entries.
                        tPos2.Y = (iY + 18) + j * N2X;
                        // The format "00" pads to two digits, so 7 shows as 07.
                        Mgr.spriteBatch.DrawString(Mgr.iFont["ARIAL"], Mgr.gData.HighScores[i][j].Score.ToString("00"), tPos2, Color.Black);
                    }
                    //---------------------------//
                    Mgr.spriteBatch.Draw(Mgr.iTex["board"], new Rectangle((int)tPos2.X - 24, (int)tPos.Y - 3, 51, 120), new Rectangle((i) * 51, 0, 51, 120), Color.White * 0.6f);
                }
            }
            //---------------------------//
            if (Mgr.iScreenMode != ScreenManager.ScreenMode.title) { return; }
            int iWdt = Mgr.iTex["title"].Width;
            int iHgt = Mgr.iTex["title"].Height;
            // The title is centered on iCenter at y 120 and, unlike the panel, is not faded.
            Mgr.spriteBatch.Draw(Mgr.iTex["title"], new Rectangle((int)Mgr.iCenter - (iWdt / 2), 120, iWdt, iHgt), new Rectangle(0, 0, iWdt, iHgt), Color.White);
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Handles input.
        /// </summary>
        /// <param name="input"></param>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        #endregion
    }
}
