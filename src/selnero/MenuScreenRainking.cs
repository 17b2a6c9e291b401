/*
 * Shows a ranking screen: a centered frame, a centered title and button navigation, all faded with
 * the screen transition. Pressing select starts iTimer. Update then adds elapsed milliseconds each
 * frame and calls ExitScreen once iTimer passes iTimerMax.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace selnero
{
    class MenuScreenRainking : MenuScreen
    {
        public float iFade { get; set; }
        public double iTimer { get; set; }
        public double iTimerMax { get; set; }


        public MenuScreenRainking()
            : base("ランキング") {

            this.menuTitle = "ランキング";
            iFade = 0;

            // With a limit of 0, the first select press sets iTimer to 1, which already exceeds
            // it, so the screen exits on the next Update.
            iTimerMax = 0;
            Initialize();
        }
        private void Initialize() {
            m_RankPos = new Vector2[lngRankQty];
        }

        public override void HandleInput(InputState input) {

            PlayerIndex playerIndex;
            if (input.IsMenuSelect(null, out playerIndex)) { 
                iTimer += 1; 
            }
            base.HandleInput(input);
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // Counting starts only after HandleInput has made iTimer positive.
            if (iTimer > 0) { 
                iTimer = iTimer + gameTime.ElapsedGameTime.Milliseconds;
            }
            if (iTimer > iTimerMax) {
               ExitScreen();
            }
 
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

          const long lngRankQty = 5;
        private Vector2[] m_RankPos;
        public override void Draw(GameTime gameTime) {

            float W = Mgr.iAreaFull.Width / 2;
            float TopPosY = 150;
            float LeftPos = W - 140;

            // fa = 1 − t²: fully opaque at transition 0, 0.75 at 0.5 and invisible at 1.
            float fa = 1f - (float)Math.Pow(TransitionPosition, 2);


            SpriteBatch spr = Mgr.spriteBatch;

            int i;
            // Rows are 50 px apart. For the five entries Y runs 165, 215, 265, 315 and 365, and X
            // is 35 px right of the screen middle.
            for (i = 0; i < lngRankQty; i++) {
                m_RankPos[i].X = LeftPos + 175;
                m_RankPos[i].Y = TopPosY + 15 + (50 * i);
            }
            spr.Begin();

            Rectangle rct;
            Vector2 v;
            Vector2 v2;

            //外枠
            rct = new Rectangle(Mgr.GraphicsDevice.Viewport.Width / 2 - (428 / 2), Mgr.GraphicsDevice.Viewport.Height / 2 - (570 / 2), 429, 570);
            // A 429 × 570 frame centered on the viewport, faded by fa.
            spr.Draw(Mgr.iTex["kiwaku"], rct, new Rectangle(0, 0, 429, 570), Color.White * fa);

            //タイトルセンタリング
            v = new Vector2(Mgr.GraphicsDevice.Viewport.Width / 2, Mgr.GraphicsDevice.Viewport.Height / 2 - 570 / 2);
            v2 = new Vector2(Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage(
                                           CsLanguage.getLanguage("ランキング"))).X / 2, 0);
            // An origin at half the measured width centers the title horizontally on v.
            spr.DrawString(Mgr.iFont["MSG"],
                            CsLanguage.getLanguage("ランキング"),
                            v,
                            Color.Black , 0,
                            v2, 1, SpriteEffects.None, 0);

            Mgr.iDrawButtonNavi(spr,
                new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom-40),
                new string[2] { "A_OK", "B_OK" },
                new float[2] { 1, 1 }
                );
            spr.End();
        }
    }
}
