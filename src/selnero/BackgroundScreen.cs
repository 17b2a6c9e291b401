/*
 * Draws the shared sky, sea band and drifting clouds behind other screens, and adds the title
 * image while the manager is in title mode. LoadContent resets the manager's clouds and starts the
 * looping "ocean" sound. Update keeps the base transition running. Draw fades everything except
 * the title by the transition position.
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
    /// A screen that sits behind another screen to add visual flair.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        ContentManager content;


        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
        }

        /// <summary>
        /// メディア読み込み
        /// </summary>
        public override void LoadContent()
        {
            // Cloud state lives in Mgr, so it is reset each time this screen loads; ScoreScreen
            // opens with the same three calls.
            Mgr.ResetCloud();
            Mgr.CloudVolumeSet(5,1);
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
            // Passing false for coveredByOtherScreen means the base class never treats this
            // backdrop as covered, even when a menu sits on top of it.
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

            // Squared fade: TransitionPosition 0 gives alpha 1, 0.5 gives 0.75 and 1 gives 0, so
            // the backdrop stays bright through most of the transition.
            float iAlpha = 1f - (float)Math.Pow(TransitionPosition, 2);

            DrawSkySea(iAlpha);

            sb.End();
        }

        /// <summary>
        /// 空の描画
        /// </summary>
        private void DrawSkySea(float iAlpha)
        {
            // A 62-by-1022 strip of the sky texture is stretched across the full area.
            Mgr.spriteBatch.Draw(Mgr.iTex["sky"], Mgr.iAreaFull, new Rectangle(66, 1, 62, 1022), Color.White * iAlpha);
            //雲
            if (Mgr.texBack != null)
            {
                // The optional band's 1024-wide source is stretched to 1280 wide at y 656, at 80
                // percent opacity times the fade.
                Mgr.spriteBatch.Draw(Mgr.texBack, new Rectangle(0, 656, 1280, 64), new Rectangle(0, 0, 1024, 64), new Color(1f, 1f, 1f, 0.8f) * iAlpha);
            }
            foreach (MyCloud tCloudPos in Mgr.iCloudPos)
            {
                Mgr.spriteBatch.Draw(Mgr.iTex["kumo"], tCloudPos.iPos, tCloudPos.iSrc, Color.White * iAlpha);
            }
            // Only title mode goes past this point.
            if (Mgr.iScreenMode != ScreenManager.ScreenMode.title) { return; }
            int iWdt = Mgr.iTex["title"].Width;
            int iHgt = Mgr.iTex["title"].Height;

            // Drawn with plain white, so the title ignores iAlpha; for a 400-pixel-wide title and
            // iCenter 640, the left edge is at 440.
            Mgr.spriteBatch.Draw(Mgr.iTex["title"], new Rectangle((int)Mgr.iCenter - (iWdt / 2), 120, iWdt, iHgt), new Rectangle(0, 0, iWdt, iHgt), Color.White);
            return;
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
