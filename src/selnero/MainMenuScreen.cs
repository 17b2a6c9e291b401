/*
 * Builds and runs the title menu. LoadContent turns save data in Mgr.gData into buttons: a start
 * button that cycles through grade labels, and an optional level button that cycles through
 * difficulty labels. Those labels hold their meaning in underscore-separated fields, and both
 * handlers split on '_' to get back the keyword and, for grades, the grade letter. Moving a button
 * writes the chosen difficulty into LL00 or the chosen grade into LG01, then iChangeMenus rebuilds
 * the grade list, because which grades are unlocked depends on the difficulty. Selecting an entry
 * starts play or pushes another screen through Mgr.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace selnero
{
    class MainMenuScreen : MenuScreen
    {

        #region Fields
        #endregion

        #region Initialization

        /// <summary>
        /// The string argument is ignored; the base always receives "Options", and LoadContent
        /// later replaces the visible heading through menuTitle.
        /// </summary>
        public MainMenuScreen(string s)
            : base("Options")
        {
            // Zero transition times make the menu appear and disappear at once, with no fade in
            // either direction.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        public override void LoadContent()
        {
            menuTitle = "BEYOND";
            // The level entry is added only when ClearedLevel is above zero. For example, with
            // ClearedLevel 0 the list is start, options, help and quit, which is four buttons. The
            // start entry is always first, and mnu_Selected relies on that.
            string[] strMenu = ("開始," + (Mgr.gData.ClearedLevel > 0 ? "レベル," : "") + "オプション,遊び方,終了").Split(',');
            foreach (string strName in strMenu)
            {
                MenuButton mnu = null;
                if (strName == "開始")
                {
                    string strStart = "はじめから";
                    string strNowStage = "";
                    // One label is built per grade, shaped as keyword, grade caption and bare
                    // grade letter. Splitting on '_' then gives the keyword at index 0 and the
                    // letter at index 2, which mnu_Moved and mnu_Selected read.
                    string[] strStagelist = new string[Mgr.strGrade.Length];
                    for (int i = 0; i < strStagelist.Length; i++)
                    {
                        strStagelist[i] = strStart + "_グレード" + Mgr.strGrade[i] + "_" + Mgr.strGrade[i];
                        // The saved grade LG01 is shown only if it is unlocked for the current
                        // difficulty LL00. Otherwise the label falls back to the first grade.
                        if (i == Mgr.gData.LG01 && i <= Mgr.gData.ClearedGrade[Mgr.gData.LL00])
                        {
                            strNowStage = strStagelist[i];
                        }
                    }
                    if (strNowStage == "")
                    {
                        strNowStage = strStagelist[0];
                    }
                    // The list is truncated to the unlocked grades, so the button can only cycle
                    // among them. Example: ClearedGrade[LL00] = 2 keeps three labels; with LG01 =
                    // 3 the shown label falls back to index 0.
                    Array.Resize(ref strStagelist, Mgr.gData.ClearedGrade[Mgr.gData.LL00] + 1);

                    mnu = new MenuButton(strNowStage, strStagelist);
                    mnu.Text = strNowStage;

                }
                else if (strName == "レベル")
                {
                    string strLevels = "";
                    string[] strLevellist;
                    // With ClearedLevel 1 only two difficulties can be chosen; any other positive
                    // value offers all three. LL00 indexes the list directly, so it must stay
                    // below the list length.
                    if (Mgr.gData.ClearedLevel == 1)
                    {
                        strLevellist = new string[] { "難易度_簡単", "難易度_普通" };
                        strLevels = strLevellist[Mgr.gData.LL00];
                    }
                    else
                    {
                        strLevellist = new string[] { "難易度_簡単", "難易度_普通", "難易度_難しい" };
                        strLevels = strLevellist[Mgr.gData.LL00];
                    }
                    mnu = new MenuButton(strLevels, strLevellist);
                    mnu.Text = strLevels;
                }
              else
                {
                    mnu = new MenuButton(strName);
                }

                // Every button gets both handlers, so a button added here can be moved as well as
                // selected.
                mnu.Selected += mnu_Selected;
                mnu.Moved += mnu_Moved;
                MenuEntries.Add(mnu);
            }
        }
        #endregion
        #region Handle Input



        /// <summary>
        /// Runs after a button's choice changes and reads the button's current Text. Only the
        /// difficulty and grade labels have a case, so moving other buttons just plays the sound.
        /// </summary>
        void mnu_Moved(object sender, PlayerIndexEventArgs e)
        {
            MenuButton mnuItems = (MenuButton)sender;
            string[] arrName = mnuItems.Text.Split('_');
            Mgr.iPlay("slide");
            switch (arrName[0])
            {
                case "難易度":
                    if (arrName[1] == "簡単")
                    {
                        Mgr.gData.LL00 = 0;
                    }
                    if (arrName[1] == "普通")
                    {
                        Mgr.gData.LL00 = 1;
                    }
                    if (arrName[1] == "難しい")
                    {
                        Mgr.gData.LL00 = 2;
                    }
                    // The grade list is rebuilt because the unlocked grades come from
                    // ClearedGrade[LL00], so a new difficulty can shrink or grow the choices.
                    iChangeMenus();
                    break;
                case "はじめから":
                    if (arrName[2] == "D")
                    {
                        Mgr.gData.LG01 = 0;
                    }
                    if (arrName[2] == "C")
                    {
                        Mgr.gData.LG01 = 1;
                    }
                    if (arrName[2] == "B")
                    {
                        Mgr.gData.LG01 = 2;
                    }
                    if (arrName[2] == "A")
                    {
                        Mgr.gData.LG01 = 3;
                    }
                    if (arrName[2] == "S")
                    {
                        Mgr.gData.LG01 = 4;
                    }
                    iChangeMenus();
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the start button from the current LL00 and LG01 with the same rules LoadContent
        /// uses. It also clears both ArrowLR values. Example: LG01 = 3 after switching to a
        /// difficulty with ClearedGrade 1 shows the first grade and offers two labels.
        /// </summary>
        public void iChangeMenus()
        {
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                if (MenuEntries[i].Text.Contains("はじめから"))
                {
                    string strStart = "はじめから";
                    string strNowStage = "";
                    string[] strStagelist = new string[Mgr.strGrade.Length];
                    for (int j = 0; j < strStagelist.Length; j++)
                    {
                        strStagelist[j] = strStart + "_グレード" + Mgr.strGrade[j] + "_" + Mgr.strGrade[j];
                        if (j == Mgr.gData.LG01 && j <= Mgr.gData.ClearedGrade[Mgr.gData.LL00])
                        {
                            strNowStage = strStagelist[j];
                        }
                    }
                    if (strNowStage == "")
                    {
                        strNowStage = strStagelist[0];
                    }
                    System.Array.Resize(ref strStagelist, Mgr.gData.ClearedGrade[Mgr.gData.LL00] + 1);

                    MenuEntries[i].Text = strNowStage;
                    MenuEntries[i].MenuList = strStagelist;
                    MenuEntries[i].ArrowLR[0] = 0.0f;
                    MenuEntries[i].ArrowLR[1] = 0.0f;
                    // Only the first button whose text contains the start keyword is rebuilt.
                    break;
                }
            }

        }
        /// <summary>
        /// Event handler for when a menu entry is selected.
        /// </summary>
        void mnu_Selected(object sender, PlayerIndexEventArgs e)
        {
            MenuButton mnuItems = (MenuButton)sender;
            string[] arrName = mnuItems.Text.Split('_');
            Mgr.iPlay("pi");
            switch (arrName[0])
            {
                case "難易度":
                    // A difficulty button has no grade of its own, so the grade is taken from the
                    // first entry, which LoadContent always makes the start button.
                    MenuButton mnu = MenuEntries[0];

                    string[] num = mnu.Text.Split('_');
                    // The grade letter at field 2 is turned into a grade value by Mgr.iGradeGet
                    // before the map is set for the current difficulty.
                    Mgr.gData.iSetMap(Mgr.gData.LL00, Mgr.iGradeGet(num[2]), 1);

                    Mgr.iNowMode = iMode.iGameInit;
                    Mgr.TraningMode = false;
                    // Gameplay is pushed with no controlling player, while the other submenus keep
                    // the player who selected.
                    Mgr.AddScreen(new GameplayScreen(), null);
                    break;
                case "はじめから":
                    Mgr.gData.iSetMap(Mgr.gData.LL00, Mgr.iGradeGet(arrName[2]), 1);
                    Mgr.iNowMode = iMode.iGameInit;
                    Mgr.TraningMode = false;
                    Mgr.AddScreen(new GameplayScreen(), null);
                    break;
                case "オプション":
                    Mgr.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
                    break;
                case "ランキング":
                    Mgr.AddScreen(new MenuScreenRainking(), e.PlayerIndex);
                    break;
                case "遊び方":
                    Mgr.AddScreen(new MenuScreenPlayHelp(), e.PlayerIndex);
                    break;
                case "終了": // ゲームをやめる,ゲームライブラリに戻る
                case "ゲームをやめる":
                case "ゲームライブラリに戻る":
                    Mgr.GameClosing(e.PlayerIndex);
                    break;
            }
        }
        public override void HandleInput(InputState input)
        {
            PlayerIndex pIndex;
            // Cancel returns to the opening menu and skips the base input handling for this frame.
            if (input.IsMenuCancel(null, out pIndex))
            {
                Mgr.iResetMenu("オープニング");
            }
            else
            {
                base.HandleInput(input);
            }
        }
        #endregion

        #region Draw

        /// <summary>
        /// 表示メソッド
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sp = Mgr.spriteBatch;
            sp.Begin();

            if
            (Guide.IsTrialMode)
            {
                // The trial notice sits 24 pixels above the bottom of the full area, drawn at 30
                // percent opacity.
                sp.DrawString(Mgr.iFont["ARIAL"], "TRIAL MODE", new Vector2(0, Mgr.iAreaFull.Bottom - 24), Color.White * 0.3f);
            }
            if (!Mgr.iSaveUse)
            {
                // Shown at the top-left whenever Mgr.iSaveUse is false.
                sp.DrawString(Mgr.iFont["ARIAL"], "DON'T SAVE", new Vector2(0, 0), Color.Red * 0.3f);
            }
            if (!Guide.IsTrialMode)
            {
                try
                {
                    //	IsolatedStorageはトライアルの影響を受けない。
                    //	
                    //	BEYONDの場合は初回起動時にEasyD1がアンロックされていると問題だったので、
                    //	起動時のGrade Dチェックは同じだがトライアルではフラグ立てないようにした。
                    //	ここで0ならフラグ立てないのではなく単に0のときはMenuScreenの更新もスキップする。
                    //	
                    if (Mgr.gData.ClearedGrade[0] == 0)
                    {
                        // The check runs every frame, but after the first write the value is
                        // nonzero, so the menus are rebuilt only once. Any exception from the
                        // block is swallowed by the empty catch.
                        Mgr.gData.ClearedGrade[0] = 1; // Easy D1
                        iChangeMenus();
                    }
                }
                catch { } // 正常に動作していれば例外は入らない
            }

            // The overlay batch is closed before base.Draw, so the menu entries drawn by the base
            // appear over this text.
            sp.End();
            base.Draw(gameTime);
        }
        #endregion

    }
}
