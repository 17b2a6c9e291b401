/*
 * Shows the game-over menu with three buttons and routes the choice through Mgr. Retrying reloads
 * the map for the current difficulty and grade (LL00, LG01), sets the init mode and leaves this
 * screen. Returning resets the menus to the main menu, and quitting hands off to Mgr.GameClosing.
 * Cancel input is consumed without action, so the player has to pick an entry.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace selnero
{
    class MenuGameInit : MenuScreen
    {

        #region Initialization
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MenuGameInit(string s)
            : base("")
        {
            menuTitle = "ゲームオーバー";
            string[] menu;
            if (Guide.IsTrialMode)
            {
                menu = new string[] { "もう一度遊ぶ"
                                                , "メニューに戻る"
                                                , "ゲームをやめる"
                                              };
            }
            else
            {
                menu = new string[] { "もう一度遊ぶ"
                                                , "メニューに戻る"
                                                , "ゲームをやめる"
                                              };
            }
            foreach (string strName in menu)
            {
                MenuButton mnu = new MenuButton(strName);
                mnu.Selected += mnu_Selected;
                MenuEntries.Add(mnu);
            }
        }
        #endregion

        #region Handle Input
        void mnu_Selected(object sender, PlayerIndexEventArgs e)
        {
            MenuButton mnuItems = (MenuButton)sender;
            // Matches the whole label text; nothing is split on '_' here.
            switch (mnuItems.Text)
            {
                case "もう一度遊ぶ":
                    // Reuses the saved difficulty and grade, so the retry replays the same stage.
                    Mgr.gData.iSetMap(Mgr.gData.LL00, Mgr.gData.LG01, 1); ;

                    Mgr.iNowMode = iMode.iGameInit;

                    // The screen is left through OnCancel only after the mode is set, so whatever
                    // resumes next sees iGameInit.
                    OnCancel(sender, e);
                    break;
                case "メニューに戻る":
                    // The menu stack is reset first, then this screen exits.
                    Mgr.iResetMenu("メニュー");
                    ExitScreen();
                    break;
                case "ゲームをやめる":
                    Mgr.GameClosing(e.PlayerIndex);
                    break;
                case "購入":
                    // Opens the Guide marketplace for the player who made the choice.
                    Guide.ShowMarketplace(e.PlayerIndex);
                    break;
            }
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void MnuExit_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Handles a yes/no confirmation: "はい" pushes ScrLogo in close mode and exits this
            // screen, while "いいえ" leaves everything as it is.
            MenuButton mnuItems = (MenuButton)sender;
            switch (mnuItems.Text)
            {
                case "はい":
                    Mgr.AddScreen(new ScrLogo(1.0f, 0.5f, 1.2f, ScreenManager.ScreenMode.close), null);
                    ExitScreen();
                    break;
                case "いいえ":
                    break;
            }
        }


        public override void HandleInput(InputState input)
        {
            PlayerIndex pIndex;
            // The empty branch swallows cancel, so the base handler never sees it and the screen
            // cannot be backed out of.
            if (input.IsMenuCancel(null, out pIndex))
            {

            }
            else
            {
                base.HandleInput(input);
            }
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Closes the same way the "はい" choice does: ScrLogo in close mode, then exit.
            Mgr.AddScreen(new ScrLogo(1.0f, 0.5f, 1.2f, ScreenManager.ScreenMode.close), null);
            ExitScreen();
        }
        #endregion

    }
}
