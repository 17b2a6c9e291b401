/*
 * Sets up the game with a 1280x720 back buffer and a UI language chosen from the current culture.
 * It then adds the screen manager, gamer services and four debug tools as components, which the
 * framework updates and draws each frame. The screen manager starts with a logo screen in open
 * mode. A "debug" console command lets the crow position's X be changed at run time. Each Update
 * passes the console's visibility to the screen manager before the components run.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace selnero
{
    /// <summary>
    /// ゲームエンジン
    /// </summary>
    public class GameStateManagementGame : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager m_graphics;                   //描画マネージャクラス
        private ScreenManager m_Mgr;                                //スクリーンマネージャクラス
        private GamerServicesComponent m_gsComp;                    //各ゲーマーを認識コンポーネント
        private selnero.GameDebug.DebugManager m_debugManager;
        private selnero.GameDebug.DebugCommandUI m_debugCommandUI;
        private selnero.GameDebug.FpsCounter m_fpsCounter;
        private selnero.GameDebug.TimeRuler m_timerRuler;

        private Vector2 m_debugPos = new Vector2(100.0f, 100.0f);                           //コマンドデバッグ表示位置

        /// <summary>
        /// 初期化
        /// </summary>
        public GameStateManagementGame()
        {
            //コンテンツディレクトリの宣言
            Content.RootDirectory = "Content";

            //描画マネージャを宣言
            m_graphics = new GraphicsDeviceManager(this);

            //アスペクト比はオーバーした部分は黒ふちになる
            //出力解像度
            m_graphics.PreferredBackBufferWidth = 1280;
            m_graphics.PreferredBackBufferHeight = 720;

            //言語判定
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == "ja-JP")
            {
                // Only the exact culture name ja-JP selects Japanese; every other name, plain "ja"
                // included, falls back to English.
                CsLanguage.iLanguage = (int)GlobalsGame.EnumLanguage.日本語;
            }
            else
            {
                CsLanguage.iLanguage = (int)GlobalsGame.EnumLanguage.English;
            }


            //初期設定（ロゴマーク表示など）
            m_Mgr = new ScreenManager(this);             //スクリーンマネージャを宣言
            m_gsComp = new GamerServicesComponent(this); //各ゲームサービスクラス（現在のユーザーを認識、情報）
            m_debugManager = new selnero.GameDebug.DebugManager(this); //デバッグマネージャクラス
            m_debugCommandUI = new selnero.GameDebug.DebugCommandUI(this); //デバッグコマンド入力クラス
            m_fpsCounter = new selnero.GameDebug.FpsCounter(this); //フレームレート表示クラス
            m_timerRuler = new selnero.GameDebug.TimeRuler(this); //タイマー表示クラス


            // 基底クラスはスクリーンマネージャーで実行される.
            Components.Add(m_Mgr);

            //各ゲーマーの表示を可能にする
            Components.Add(m_gsComp);

            //デバッグ機能を開始
            Components.Add(m_debugManager);
            Components.Add(m_debugCommandUI);
            Components.Add(m_fpsCounter);
            Components.Add(m_timerRuler);
            // Ties the "debug" command to CmdDebug, with help text showing the form "debug crow
            // pos 200". The console then starts hidden, and its Visible flag is what Update
            // forwards to the screen manager.
            m_debugCommandUI.RegisterCommand("debug", "デバッグコマンド（例: debug crow pos 200）", CmdDebug);

            //デバッグコマンドを非表示に
            m_debugCommandUI.Visible = false;

            //ロゴマーク画面表示
            m_Mgr.AddScreen(new ScrLogo(1f, 0.2f, 0.2f, ScreenManager.ScreenMode.open), null);
        }

        /// <summary>
        /// デバッグコマンドの処理
        /// </summary>
        /// <param name="host"></param>
        /// <param name="command"></param>
        /// <param name="arguments"></param>
        private void CmdDebug(selnero.GameDebug.IDebugCommandHost host, string command, IList<string> arguments)
        {
            // Every argument is parsed both as an int and as a float. TryParse leaves 0 when the
            // text is not a number, so "debug crow pos abc" sets X to 0.
            int[] intarg = new int[arguments.Count];
            float[] floatarg = new float[arguments.Count];
            for (int loop = 0; loop < intarg.Length; loop++)
            {
                intarg[loop] = 0;
                int.TryParse (arguments[loop],out intarg[loop]);

                floatarg[loop] = 0f;
                float.TryParse(arguments[loop], out floatarg[loop]);

            }

            //コマンドが３つ
            if (arguments.Count >= 3)
            {
                // Only "crow" as the first word does anything, and of its states only "pos"
                // changes data. With fewer than three arguments the command does nothing.
                switch (arguments[0])   //コマンド
                {
                    case "crow":    //カラス
                        switch (arguments[1])  //状態
                        {
                            case "speed":   //スピード
                                    
                             break;

                            case "pos":     //頭の位置
                                   // Builds a new Vector2 that keeps the current Y and replaces X.
                                   // For example, "debug crow pos 200" gives arguments crow, pos,
                                   // 200, so floatarg[2] is 200 and X becomes 200.
                                   m_Mgr.iData.iCrowPos = new Vector2(floatarg[2], m_Mgr.iData.iCrowPos.Y);
                                break;
   

                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ゲーム内容の更新
        /// </summary>
        /// <param name="gameTime">Snapshot of the game timing state.</param>
        protected override void Update(GameTime gameTime)
        {
            // Copied before base.Update, so the screen manager sees the console's visibility
            // during the same frame's component updates.
            m_Mgr.DebugCmdUse = m_debugCommandUI.Visible;
            base.Update(gameTime);
        }

        /// <summary>
        /// 現在の設定をもとに描画
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Draw(GameTime gameTime)
        {
            // Cleared to black every frame before the components draw, so any area the screens
            // leave uncovered shows black.
            m_graphics.GraphicsDevice.Clear(Color.Black);  //背景は黒で無問題

            base.Draw(gameTime);
        }
    }
}
