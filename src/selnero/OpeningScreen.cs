/*
 * The title menu screen, with half-second transitions, a button guide and handling for the
 * confirm, buy and cancel inputs. LoadContent calls iStageInit and picks the starting level before
 * the screen is shown. Confirming plays a sound, sets the manager's request to iLoadMae, exits
 * this screen and resets the menu named メニュー. X starts a purchase only in trial mode, and cancel
 * passes game closing to the manager. Labels are swapped for English whenever the language is not
 * Japanese.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace selnero
{
    class OpeningScreen : GameScreen
    {
        public OpeningScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
    
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false keeps the base transition treating this screen as uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            if (IsExiting)
                return;
            SpriteBatch sb = Mgr.spriteBatch;

            sb.Begin();
            float alpha = (float)Math.Pow(TransitionPosition, 2);

            string[] str;
            float[] stral;

            //トライアルかどうか
            if(Guide.IsTrialMode)
            {
                // Trial mode adds the X purchase entry between start and quit. stral holds one 1f
                // value for each entry.
                str = new string[] { "A_はじめる", "X_購入", "b_終了" };
                stral = new float[] { 1f, 1f, 1f };
            }
            else
            {
                str = new string[] { "A_はじめる", "b_終了" };
                stral = new float[] { 1f, 1f };
            }
            //日本語以外は英語表記
            if (CsLanguage.iLanguage != (int)GlobalsGame.EnumLanguage.日本語)
            {
                for (int loop = 0; loop < str.Length; loop++)
                {
                    string wk = str[loop];
                    // Each entry splits into a button key and a label, and only the label is
                    // replaced. For example, "A_はじめる" becomes "A_START" and "X_購入" becomes
                    // "X_BUY".
                    string[] wks = wk.Split('_');
                    wks[1] = wks[1].Replace("はじめる", "START");
                    wks[1] = wks[1].Replace("終了", "END");
                    wks[1] = wks[1].Replace("購入", "BUY");

                    str[loop] = string.Join("_", wks);
                }
            }


            //バージョン
            Mgr.iDrawFontArial(new Vector2(Mgr.iAreaFull.Right - 64, 30f), "VER.1.01");

            // Draws the entries centred horizontally, 164 pixels above the bottom of the game
            // area, in the Tate style.
            Mgr.iDrawButtonNavi(sb, new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom - 164),
                str, stral, ScreenManager.iNaviViewStyle.Tate);


            sb.End();
        }

        //ロードする
        public override void LoadContent()
        {
            // Resets the load status before the stage data is set up.
            CsLanguage.iLoadTest = CsLanguage.iLoadStatus.None;

            // Runs before lstLevel is read below, where the entry at [0][0][1] becomes the current
            // level.
            Mgr.iStageInit();
            //最初のステージ
           Mgr.iCurLevel = Mgr.lstLevel[0][0][1];

            base.LoadContent();
        }

        //全破棄
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        //入力
        //戻る用のメソッド
        public override void HandleInput(InputState input)
        {
            PlayerIndex player;
            // The branches are exclusive, so a confirm in a frame skips the X and cancel checks.
            if (input.IsMenuSelect(null, out player))
            {
                //決定
                Mgr.iPlay("push");

                //Aボタン
                Mgr.iRequest = ScreenManager.eRequest.iLoadMae;
                ExitScreen();

                //メニューリセット
                Mgr.iResetMenu("メニュー");

            }
            else if(input.onPress(Buttons.X,null,out player) && Guide.IsTrialMode)
            {
                //X    購入
                Mgr.iBuyGame(player);
            }
            else if (input.IsMenuCancel(null, out player))
            {
                //Bボタン
                Mgr.GameClosing(player);
            }

            base.HandleInput(input);
        }
    }
}
