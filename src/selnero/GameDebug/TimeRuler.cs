/*
 * Shows, as a bar near the bottom of the screen, how long a frame took from the start of updating
 * to this component's drawing, measured against one 60 Hz frame. Update runs ahead of the other
 * components and restarts the stopwatch. Draw runs after the drawables with a lower DrawOrder and
 * reads the stopwatch. The tr debug command toggles the display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selnero.GameDebug
{
    /// <summary>
    /// 処理時間表示（フレームの更新と描画にかかった時間を60Hzの1フレーム幅に対するバーで表示、コマンド tr で表示切替）
    /// </summary>
    public class TimeRuler : DrawableGameComponent
    {
        private const double FrameMs = 1000.0 / 60.0;   //60Hzの1フレーム（ミリ秒）

        private DebugManager debugManager;
        private SpriteBatch spriteBatch;
        private Stopwatch stopwatch = new Stopwatch();  //更新開始からの計測

        /// <summary>
        /// 初期化（最初は非表示、更新は最初に・描画は最後に行う）
        /// </summary>
        public TimeRuler(Game game)
            : base(game)
        {
            Visible = false;
            // int.MinValue puts this Update ahead of every component with a higher UpdateOrder, so
            // the stopwatch starts before their work.
            UpdateOrder = int.MinValue;
            DrawOrder = 1002;
        }

        /// <summary>
        /// デバッグマネージャ取得とコマンド登録
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            debugManager = (DebugManager)Game.Services.GetService(typeof(DebugManager));
            IDebugCommandHost host = (IDebugCommandHost)Game.Services.GetService(typeof(IDebugCommandHost));
            if (host != null) host.RegisterCommand("tr", "処理時間表示切替", CmdTimeRuler);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// コマンド tr：表示切替
        /// </summary>
        private void CmdTimeRuler(IDebugCommandHost host, string command, IList<string> arguments)
        {
            Visible = !Visible;
        }

        /// <summary>
        /// 計測開始（他のコンポーネントの更新より前）
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Restarts on every update even while hidden, so showing the bar never reads a stale
            // time.
            stopwatch.Restart();
        }

        /// <summary>
        /// 更新開始からここまで（他のコンポーネントの描画の後）の時間をバーで表示
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            double ms = stopwatch.Elapsed.TotalMilliseconds;
            Viewport vp = GraphicsDevice.Viewport;
            Rectangle frame = new Rectangle(40, vp.Height - 40, vp.Width - 80, 12);
            // Width is the fraction of one frame, capped at the full width. In a 1280-wide
            // viewport the frame rectangle is 1200 wide, so 8.33 ms fills 600 pixels, and anything
            // over 16.67 ms fills all of it.
            int barWidth = (int)(frame.Width * Math.Min(ms / FrameMs, 1.0));

            spriteBatch.Begin();
            spriteBatch.Draw(debugManager.WhiteTexture, frame, Color.Black * 0.6f);
            // The bar is green while the frame fits within one 60 Hz frame and red once it runs
            // over.
            spriteBatch.Draw(debugManager.WhiteTexture, new Rectangle(frame.X, frame.Y, barWidth, frame.Height), ms > FrameMs ? Color.Red : Color.LimeGreen);
            spriteBatch.DrawString(debugManager.DebugFont, ms.ToString("0.00") + " ms", new Vector2(frame.X, frame.Y - debugManager.DebugFont.LineSpacing), Color.White);
            spriteBatch.End();
        }
    }
}
