using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace selnero
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields


        /// <summary>
        /// Index into menuEntries. It wraps at both ends, and on an empty list moving up leaves it
        /// at -1, so every use below checks Count first.
        /// </summary>
        int selectedEntry = 0;
        

        /// <summary>
        /// Gets the list of menu entry instances, for easier
        /// manipulation by derived classes.
        /// </summary>
        protected IList<MenuButton> MenuEntries
        {
            get { return menuEntries; }
        }

        
        List<MenuButton> menuEntries = new List<MenuButton>();
        public string menuTitle = "BEYOND";


        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
        }

        #endregion

        

        #region Handle Input


        
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(null))
            {
                Mgr.iPlay("updw");                
                selectedEntry--;
                
                // Wrapping up from the first entry lands on the last, e.g. 0 becomes 2 with three
                // entries.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(null))
            {
                Mgr.iPlay("updw");
                selectedEntry++;
                
                // Wrapping down from the last entry lands back on the first.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }


            
            PlayerIndex playerIndex;

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(null, out playerIndex))
            {
                // Select and cancel are exclusive in one frame, and select wins if both are
                // pressed.
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(null, out playerIndex))
            {
                OnCancel(playerIndex);
            }
            // Move Left/Right through the entry's list
            if (menuEntries.Count > 0)
            {
                // Left/right only applies to entries with more than one value to cycle through.
                if (menuEntries[selectedEntry].MenuList.Length > 1)
                {
                    // Both arrow values drop by 0.02 on every input pass while the entry is
                    // selected, and a successful move resets one side to 1.0. From 1.0 it takes 50
                    // passes to reach zero.
                    menuEntries[selectedEntry].ArrowLR[0] -= 0.02f;
                    menuEntries[selectedEntry].ArrowLR[1] -= 0.02f;

                    // The current value is found from the displayed Text. A negative result means
                    // Text is not in the list, and left/right is then ignored.
                    int i = menuEntries[selectedEntry].GetIndex(menuEntries[selectedEntry].Text);
                    if (i >= 0)
                    {
                        // If both directions are held, right is checked first and left is skipped.
                        if (input.IsRight(null))
                        {   
                            // 次リストを表示、はみ出たら無視                           
                            if(menuEntries[selectedEntry].SetIndex(i + 1))
                            {
                                menuEntries[selectedEntry].ArrowLR[1] = 1.0f;
                                // The player comes from input.lastPlayer, not from the out
                                // parameter used for select/cancel.
                                OnMovedEntry(selectedEntry, input.lastPlayer);
                            }
                        }
                        else if (input.IsLeft(null))
                        {
                            // 前リストを表示、はみ出たら無視
                            if (menuEntries[selectedEntry].SetIndex(i - 1))
                            {
                                menuEntries[selectedEntry].ArrowLR[0] = 1.0f;
                                OnMovedEntry(selectedEntry, input.lastPlayer);
                            }
                        }

                    }
                }
            }
           
            
            
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Guards an empty list, where entryIndex can be -1.
            if (menuEntries.Count == 0) { return; }
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }


         /// <summary>
        /// Handler for when the user has moved a menu entry to another value.
        /// </summary>
        protected virtual void OnMovedEntry(int entryIndex, PlayerIndex playerIndex)
        {
            if (menuEntries.Count == 0) { return; }
            menuEntries[entryIndex].OnMovedEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // Default cancel closes this screen. Derived screens override this to do something
            // else.
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        
        
        /// <summary>
        /// Updates the locations of the menu entries, so they can be easily drawn.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            float transitionOffset = 0.0f;

            // Calc total Height
            int h = menuEntries.Count * 64 + 64 + 40;
            // The block height is 64 per entry plus 104. With 4 entries h = 360, so OffSetY =
            // iMiddle - 180 - 80.
            OffSetY = Mgr.iMiddle - h/2;
            OffSetY -= 80;
            // The first entry sits 120 below OffSetY. Draw puts the title at OffSetY + 56, above
            // it.
            Vector2 position = new Vector2(0.0f, (float)OffSetY + 120);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuButton menuEntry = menuEntries[i];                
                // override x position to center entry
                position.X = Mgr.GraphicsDevice.Viewport.Width / 2 - menuEntry.GetWidth(this) / 2;
                // transitionOffset stays 0 here, so neither branch moves X.
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256; 
                else
                    position.X += transitionOffset * 512;
                // set entry position
                menuEntry.Position = position;   
                // set entry rect
                menuEntry.Rect = new Rectangle((int)position.X, (int)position.Y - menuEntry.GetHeight(this) / 2, menuEntry.GetWidth(this), menuEntry.GetHeight(this));
                // move down for next entry the height
                position.Y += 64;
            }
        }

        /// <summary>
        /// Recomputed on every Draw, so a value set from outside lasts only until the next frame.
        /// </summary>
        public int OffSetY { get; set; }
        #endregion

        #region Update and Draw



        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i=0; i< menuEntries.Count; i++)
            {
                // Only the screen with focus shows a highlighted entry.
                bool isSelected = IsActive && (i == selectedEntry);
                
                menuEntries[i].Update(this, isSelected, gameTime);                
            }
        }


        /// <summary>
        /// Layout is rebuilt every frame, so entries follow changes in viewport width and
        /// Mgr.iMiddle.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Fade the title in and out with the transition.
            float transitionAlpha = 1f - (float)Math.Pow(TransitionPosition, 2);
            // update menu entries
            UpdateMenuEntryLocations();


            GraphicsDevice gr = Mgr.GraphicsDevice;
            SpriteBatch sp = Mgr.spriteBatch;
            SpriteFont font = Mgr.iFont["MSG"];

            // Begin Drawing
            sp.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuButton menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);
               
                menuEntry.Draw(this, isSelected, gameTime);
            }

            
            // Relies on OffSetY having just been set by UpdateMenuEntryLocations above. Moving
            // that call after this line would use the previous frame's value.
            Vector2 position = new Vector2(gr.Viewport.Width / 2, OffSetY+56);

            // Localize the title
            if (menuTitle == null) { menuTitle = ""; }
            string str = menuTitle;
            str = CsLanguage.getLanguage(str);

            

            
            // Measure
            Vector2 size = font.MeasureString(str) / 2;

            // Draw the menu title centered on the screen
            Color titleColor = new Color(77, 64, 40) * transitionAlpha;
            // The origin is half the measured size, so the 1.5x text stays centered on position.
            // The two black copies offset by one pixel are drawn first so the title lands on top.
            // They are not faded by transitionAlpha.
            sp.DrawString(font, str, position + new Vector2(-1.0f,-1.0f), Color.Black * 0.5f, 0.0f, size, 1.5f, SpriteEffects.None, 0.0f);
            sp.DrawString(font, str, position + new Vector2(+1.0f, -1.0f), Color.Black * 0.5f, 0.0f, size, 1.5f, SpriteEffects.None, 0.0f);
            sp.DrawString(font, str, position, titleColor, 0.0f, size, 1.5f, SpriteEffects.None, 0.0f);


            Mgr.iDrawButtonNavi(Mgr.spriteBatch, new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom - 70), new string[3] { "A_決定", "+_選択", "B_戻る" }, new float[] { 1f, 1f, 1f }, ScreenManager.iNaviViewStyle.Yoko);


            sp.End();



        }


        #endregion
    }
}
