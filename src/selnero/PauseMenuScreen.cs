using System;
using Microsoft.Xna.Framework;

namespace selnero
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        #region Variables

        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("中断")
        {
            
            //Add Text
            string[] strText = new string[] { "次のステージ", "メニューに戻る", "ゲームをやめる", "取り消し" };
            // Each button's Text is its label, and mnu_Selected switches on Text, so these strings
            // must match the case labels exactly.
            foreach (string str in strText)
            {
                MenuButton menuEntry = new MenuButton(str);
                menuEntry.Text = str;
                menuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(mnu_Selected);
                MenuEntries.Add(menuEntry);
            }
           
        }
        #endregion

        

        /// <summary>
        /// Event handler for when the select entry is selected.
        /// </summary>
        void mnu_Selected(object sender, PlayerIndexEventArgs e)
        {
            // The sound plays for every selection, even one that matches no case.
            Mgr.iPlay("pi");
            
            MenuButton mnu = (MenuButton)sender;
          
            // The case labels also cover the yes/no labels used by ExitMenuScreen.
            switch (mnu.Text)
            {
                case "次のステージ":
                    {
                        // The mode is set before the pause screen closes, so the game sees iGiveUp
                        // when it resumes.
                        Mgr.iNowMode = iMode.iGiveUp;
                        OnCancel(sender, e);
                    }
                    break;
                case  "いいえ": case "取り消し":
                    OnCancel(sender, e);
                    break;
                case "メニューに戻る": case "はい":
                    {
                        // The high score is recorded before the menu is reset and the music is
                        // silenced.
                        Mgr.gData.iSetHighScore(Mgr.gData.LL00, Mgr.gData.LG01, Mgr.iData.iMedalCount.Count);
                        Mgr.iBeginShowselector("保存");
                        Mgr.iResetMenu("メニュー");
                        Mgr.iMusic(ScreenManager.iMusicName.無音.ToString());
                    }
                    break;
                case "ゲームをやめる": //"ゲームをやめる"
                    Mgr.GameClosing(e.PlayerIndex);
                    break;
            }
            
        }


        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This exits the game.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            Mgr.Game.Exit();
            
        }

        // Draw
        public override void Draw(GameTime gameTime)
        {
            // Dim the screen background

            base.Mgr.FadeBackBufferToBlack(0.8f); 
            // Draw menus
            base.Draw(gameTime);
        }
    }
}
