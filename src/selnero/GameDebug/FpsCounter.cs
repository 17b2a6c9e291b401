/*
 * Shows the number of frames drawn per second near the top-right corner, hidden until the fps
 * debug command toggles it. Draw counts each frame it runs. Update closes each one-second window
 * by copying that count into the shown value and restarting the count.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selnero.GameDebug
{
    /// <summary>
    /// フレームレート表示（1秒間に描画した回数、コマンド fps で表示切替）
    /// </summary>
    public class FpsCounter : DrawableGameComponent
    {
        private DebugManager debugManager;
        private SpriteBatch spriteBatch;
        private int frames;                 //この1秒間の描画回数
        private int fps;                    //直前の1秒間の描画回数
        private TimeSpan elapsed;           //計測中の経過時間

        /// <summary>
        /// 初期化（最初は非表示）
        /// </summary>
        public FpsCounter(Game game)
            : base(game)
        {
            Visible = false;
            // Draws after the console, which uses 1000.
            DrawOrder = 1001;
        }

        /// <summary>
        /// デバッグマネージャ取得とコマンド登録
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            debugManager = (DebugManager)Game.Services.GetService(typeof(DebugManager));
            IDebugCommandHost host = (IDebugCommandHost)Game.Services.GetService(typeof(IDebugCommandHost));
            // Without a command host the counter can never be shown, since only this command flips
            // Visible.
            if (host != null) host.RegisterCommand("fps", "FPS表示切替", CmdFps);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// コマンド fps：表示切替
        /// </summary>
        private void CmdFps(IDebugCommandHost host, string command, IList<string> arguments)
        {
            Visible = !Visible;
        }

        /// <summary>
        /// 1秒ごとに描画回数を確定
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            elapsed += gameTime.ElapsedGameTime;
            if (elapsed >= TimeSpan.FromSeconds(1))
            {
                // Subtracting one second, rather than zeroing, carries the overshoot forward: an
                // elapsed time of 1.016 s leaves 0.016 s toward the next window.
                elapsed -= TimeSpan.FromSeconds(1);
                fps = frames;
                frames = 0;
            }
        }

        /// <summary>
        /// 描画回数を数えて表示
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw runs only while Visible, so only shown frames are counted, and the text reads 0
            // until the first full window after showing ends.
            frames++;
            string text = "FPS: " + fps;
            Vector2 size = debugManager.DebugFont.MeasureString(text);
            // Puts the right edge of the text 30 pixels from the viewport's right side. The
            // backdrop drawn below pads it by 5 pixels on each side and 2 pixels above and below.
            Vector2 pos = new Vector2(GraphicsDevice.Viewport.Width - size.X - 30, 30);

            spriteBatch.Begin();
            spriteBatch.Draw(debugManager.WhiteTexture, new Rectangle((int)pos.X - 5, (int)pos.Y - 2, (int)size.X + 10, (int)size.Y + 4), Color.Black * 0.6f);
            spriteBatch.DrawString(debugManager.DebugFont, text, pos, Color.White);
            spriteBatch.End();
        }
    }
}
