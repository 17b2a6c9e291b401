using System;
using Microsoft.Xna.Framework;

namespace selnero
{
    /// <summary>
    /// The exit menu comes up over the top of the game,
    /// asking the player to confirm or cancel.
    /// </summary>
    class ExitMenuScreen : MenuScreen
    {
        #region Initialization

        #region Variables

         // Public event to notify which menu entry was selected
        public event EventHandler<PlayerIndexEventArgs> Selected;
        #endregion

       

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExitMenuScreen(string strTitle)
            : base("ゲームをやめますか?")
        {
            // The title passed to the base constructor is only a default. The caller's title
            // replaces it, and it decides the button labels.
            menuTitle = strTitle;

            // Add Text
            string[] strText = new string[] { "はい", "いいえ" };

            // Only this exact title gets quit/cancel labels. Any other title, including null, gets
            // yes/no.
            if (menuTitle == "ゲームをやめますか?")
            {
                strText = new string[] { "ゲームをやめる", "取り消し" };
            }
            else
            {
                strText = new string[] { "はい", "いいえ" };
            }
            foreach (string str in strText)
            {
                MenuButton menuEntry = new MenuButton(str);
                menuEntry.Text = str;
                // All buttons share one handler, so subscribers to Selected tell them apart by the
                // sender's Text.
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
            // Raise Events
            if (Selected != null)
            {
                // Subscribers run before the screen exits. The screen closes whichever button was
                // chosen, even with no subscribers.
                Selected(sender, e);
            }

            ExitScreen();
        }
        // Draw
        public override void Draw(GameTime gameTime)
        {
            // Dim the screen background

            base.Mgr.FadeBackBufferToBlack(0.9f); 
            // Draw menus
            base.Draw(gameTime);
        }
    }
}
