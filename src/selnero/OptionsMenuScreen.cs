/*
 * Builds the options menu and applies its choices. LoadContent creates one button per item in a
 * fixed list; each button shows text of the form "item_value" and cycles through its allowed
 * values. The Moved handler parses that text, converts the value word to a level and stores it in
 * Mgr.gData. The Selected handler deals with reset, save and back. Unloading the screen requests a
 * save through iBeginShowselector.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace selnero
{
    /// <summary>
    /// メニュー
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen() : base("Options")
        {
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// メニュー
        /// </summary>
        public override void LoadContent()
        {
            menuTitle = "オプション";
            string[] items = { };
            string[] w;
            // Only names in this list become buttons; the other switch cases are reached only if
            // their name is added here.
            string csv = "言語,音楽,効果音,振動";

            items = csv.Split(',');
            string strNow = "";
            for (int iLoop = 0; iLoop < items.Length; iLoop++)
            {
                switch (items[iLoop])
                {
                    case "言語":
                        //現在値
                        w = new string[] { "日本語", "ENGLISH" };
                        // The stored language is used as an index, so it must be 0 or 1 to match
                        // these two choices.
                        strNow = w[Mgr.gData.iLanguage];
                        break;
                    case "戻る":
                        w = null;
                        strNow = "戻る";
                        break;
                    case "データ初期化":
                        w = null;
                        strNow = "データ初期化";
                        break;
                    case "音楽":
                        w = new string[] { "なし", "小さい", "普通", "大きい" };
                        //現在値
                        strNow = Mgr.gData.iGetVolumeMusic(Mgr.gData.VolumeMusic);
                        break;
                    case "レベル":
                        // With ClearedLevel 1 only two difficulties are offered; otherwise three
                        // are offered.
                        if (Mgr.gData.ClearedLevel == 1)
                        {
                            w = new string[] { "簡単", "普通" };
                        }
                        else {
                            w = new string[] { "簡単", "普通", "難しい" };
                        }
                        //現在値
                        strNow = Mgr.gData.iGetLevel(Mgr.gData.LL00);
                        break;
                    case "効果音":
                        w = new string[] { "なし", "小さい", "普通", "大きい" };
                        //現在値
                        strNow = Mgr.gData.iGetVolumeSE(Mgr.gData.VolumeSE);
                        break;
                    case "振動":
                        w = new string[] { "なし", "弱い", "普通", "強い" };
                        //現在値
                        strNow = Mgr.gData.iGetVibration(Mgr.gData.Vibration);
                        break;
                    default:
                        w = null;
                        break;
                }

                //オブジェクト追加
                MenuButton bt;
                //ボタン作成
                if (w != null)
                {
                    string strNowContains="";
                    // Each choice is prefixed with its item, e.g. "音楽_普通". The choice equal to the
                    // current value becomes the starting text, and if none matches, the first
                    // choice is used.
                    for (int i = 0; i < w.Length; i++)
                    {
                        w[i] = items[iLoop] + "_" + w[i];
                        if (w[i] == items[iLoop] + "_" + strNow) { strNowContains = w[i]; }
                    }
                    if (strNowContains == "") { strNowContains = w[0]; }
                    bt = new MenuButton(strNowContains, w);
                }
                else
                {
                    bt = new MenuButton(strNow);
                }

                // All buttons share these handlers, which tell items apart by parsing the button
                // text.
                bt.Selected += OptionsMenuScreen_Selected;
                bt.Moved += mnu_Moved;
                MenuEntries.Add(bt);
            }
        }

        void OptionsMenuScreen_Selected(object sender, PlayerIndexEventArgs e)
        {
            MenuButton bt = (MenuButton)sender;

            //値取得
            string[] vals;
            // After the split below, vals[0] is the item name and, for cycling buttons, vals[1] is
            // the chosen value.
            string str = bt.Text;

            //分解
            vals = str.Split('_');

            //音
            Mgr.iPlay("pi");

            // Reset asks for confirmation first; the answer is handled in MnuExit_Selected.
            if (vals[0] == "データ初期化")
            {
                ExitMenuScreen exit = new ExitMenuScreen("データを初期化しますか?");
                exit.Selected += MnuExit_Selected;

                Mgr.AddScreen(exit, e.PlayerIndex);
            }
            else if (Mgr.iSaveUse)
            {
                // When Mgr.iSaveUse is true, only "保存をして戻る" acts, requesting a save and closing;
                // otherwise only "戻る" closes the screen.
                switch (vals[0])
                {
                    case "保存をして戻る":
                        Mgr.iBeginShowselector("保存");
                        this.ExitScreen();
                        break;
                    default:
                        break;
                }
            } else {
                //Option戻る
                switch (vals[0])
                {
                    case "戻る":
                        this.ExitScreen();
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Requests the "保存" selector each time this screen unloads.
        /// </summary>
        public override void UnloadContent()
        {
            //データ保存
            Mgr.iBeginShowselector("保存");

        }

        private void MnuExit_Selected(object sender, PlayerIndexEventArgs e)
        {
            // "はい" requests the "削除" selector. Whatever the answer, the options screen itself then
            // exits, since this handler belongs to it.
            MenuButton bt = (MenuButton)sender;
            switch (bt.Text)
            {
                case "はい":
                    //データ初期化
                    Mgr.iBeginShowselector("削除");
                    break;
                case "いいえ":
                    //なにもせず
                    break;
                default:
                    break;
            }
            this.ExitScreen();
        }

        void mnu_Moved(object sender, PlayerIndexEventArgs e)
        {
            // 音
            Mgr.iPlay("slide");

            // Stays 0 for unrecognised value words and for the language choices.
            float fVol = 0;

            //値取得
            MenuButton bt = (MenuButton)sender;
            string str = bt.Text;
            string[] vals = str.Split('_');
            // Buttons without a '_' value part are ignored.
            if (vals.Length < 2) { return; }

            // Value words map to levels: なし 0, 小さい/弱い 0.35, 普通 0.5, 大きい/強い 0.9. Language words
            // instead update both gData and CsLanguage.iLanguage, so getLanguage switches at once.
            switch (vals[1])
            {
                case "日本語":
                    Mgr.gData.iLanguage = (int)GlobalsGame.EnumLanguage.日本語;
                    selnero.CsLanguage.iLanguage = Mgr.gData.iLanguage;
                    break;
                case "ENGLISH":
                    Mgr.gData.iLanguage = (int)GlobalsGame.EnumLanguage.English;
                    selnero.CsLanguage.iLanguage = Mgr.gData.iLanguage;
                    break;
                case "なし":
                    fVol = 0;
                    break;
                case "小さい":
                case "弱い":
                    fVol = 0.35f;
                    break;
                case "普通":
                    fVol = 0.50f;
                    break;
                case "大きい":
                case "強い":
                    fVol = 0.9f;
                    break;
                case "簡単":
                    fVol = 0.0f;
                    break;
                default:
                    break;
            }

            // The item name picks which setting receives fVol. For example, "効果音_大きい" stores 0.9
            // as VolumeSE and passes it to iSeVolume with "pi". Language buttons match no case
            // here.
            switch (vals[0])
            {
                case "振動":
                    Mgr.gData.Vibration = fVol;
                    //振動
                    Mgr.iVibration(ScreenManager.iVib.PtnOne);
                    break;
                case "音楽":
                    Mgr.gData.VolumeMusic = fVol;
                    //音楽
                    Mgr.iMusicVolume("stage", fVol);

                    break;
                case "効果音":
                    Mgr.iMusic("");
                    Mgr.gData.VolumeSE = fVol;
                    //効果音
                    Mgr.iSeVolume("pi", fVol);
                    break;
                default:
                    break;
            }
        }

        public override void HandleInput(InputState input)
        {
            // When OnPressShift reports both L and S, ClearedLevel becomes 2, the first three
            // ClearedGrade entries become 4, and fireworks are shown.
            if (input.OnPressShift(Keys.L, true) && input.OnPressShift(Keys.S, true))
            {
                Mgr.gData.ClearedLevel = 2;
                Mgr.gData.ClearedGrade[0] = 4;
                Mgr.gData.ClearedGrade[1] = 4;
                Mgr.gData.ClearedGrade[2] = 4;
                Mgr.SetFireworks(10, 2, 1.5f, 0, 200);
            }

            PlayerIndex e;
            // Cancel closes the screen; the base handler still runs afterwards in the same call.
            if (input.IsMenuCancel(null, out e))
            {
                this.ExitScreen();
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Draw the options menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The dim layer is drawn before the base menu so the entries appear on top of it.
            Mgr.FadeBackBufferToBlack(0.9f);
            base.Draw(gameTime);
        }
        #endregion
    }//class
}
