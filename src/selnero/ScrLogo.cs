/*
 * A splash screen that draws a logo over a black background, with the logo's opacity falling as
 * the transition position rises. Update adds up the elapsed milliseconds and calls ExitScreen once
 * they pass the wait plus the fade-in time. When UnloadContent runs, open mode resets the menu to
 * オープニング and close mode exits the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace selnero
{
    class ScrLogo : GameScreen
    {
        ContentManager content;

        float iTimer;
        private float iTimerMax = 1f;
        private ScreenManager.ScreenMode iScr;
        public ScrLogo(float iInTime, float iWait, float iOutTime, ScreenManager.ScreenMode wkScr)
        {
            TransitionOnTime = TimeSpan.FromSeconds(iInTime);
            TransitionOffTime = TimeSpan.FromSeconds(iOutTime);
            // The constructor takes seconds, but the timer counts milliseconds. The game passes
            // (1f, 0.2f, 0.2f), which gives (0.2 + 1) * 1000 = 1200 ms.
            iTimerMax = (iWait + iInTime) * 1000;
            iScr = wkScr;
        }

        public override void LoadContent()
        {
        }

        public override void UnloadContent()
        {
            switch (iScr)
            {
                case ScreenManager.ScreenMode.open:
                    Mgr.iResetMenu("オープニング");
                    break;
                case ScreenManager.ScreenMode.close:
                    // Ends the whole game, so a logo in close mode shuts the program down when it
                    // unloads.
                    Mgr.Game.Exit();
                    break;
            }
        }


        public override void Update(GameTime gameTime,bool otherScreenHasFocus,bool coveredByOtherScreen)
        {
            iTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (iTimer > iTimerMax)
            {
                this.ExitScreen();
            }

            // Passing false keeps the fade running even if another screen is above this one.
            base.Update(gameTime, otherScreenHasFocus,false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = Mgr.spriteBatch;
            Viewport viewport = Mgr.GraphicsDevice.Viewport;

            Rectangle fullscreen = new Rectangle(0, 0,
                                                 viewport.Width, viewport.Height);

            spriteBatch.Begin();
           
            //黒バック
            spriteBatch.Draw(Mgr.blankTexture, fullscreen,
                             Color.Black);
            //アルファ
            float alpha = 1f - (float)Math.Pow(TransitionPosition, 2);
            // A 512x512 square centred on the viewport; at 1280x720 its top-left corner is (640 -
            // 256, 360 - 256) = (384, 104).
            Rectangle luckyrect = new Rectangle(fullscreen.Width / 2 - 256, fullscreen.Height / 2 - 256, 512, 512);
            // Multiplying Color.White by alpha scales every channel. At TransitionPosition 0 the
            // logo is fully shown, at 0.5 it is at 0.75, and at 1 it is gone.
            spriteBatch.Draw(Mgr.iTex["luckymark"], luckyrect,
                             Color.White *alpha);
                             
            spriteBatch.End();
        }
    }
}
