/*
 * A menu entry whose shown Text is one choice out of MenuList. It draws a framed box, optional
 * left and right arrows, a pulsing highlight when selected, and its text; a text containing '_' is
 * split into two columns. Draw recomputes RctBlock and ArrowRctLR from Rect on every call, so code
 * reading them sees the layout of the last draw. Update eases selectionFade toward the selected
 * state. OnSelectEntry and OnMovedEntry raise the Selected and Moved events with a
 * PlayerIndexEventArgs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace selnero
{
    class MenuButton {
        #region Properties
        string m_Text;
        public string Text {
            get { return m_Text; }
            set { m_Text = value; }
        }
        private Vector2 position;

        private Rectangle rect;

        public Vector2 Position {
            get { return position; }
            set { position = value; }
        }
        public Rectangle Rect {
            get { return rect; }
            set { rect = value; }
        }


        /// <summary>
        /// A one-item MenuList keeps Draw from forcing the arrows on, since it only does that when
        /// the list has more than one entry.
        /// </summary>
        public MenuButton(string text) {
            this.m_Text = text;

            string[] s1 = new string[1] { text };

            MenuList = s1;
        }
        /// <summary>
        /// Text is not checked against sMenu. If Text is not in the list, both arrows stay visible,
        /// because Draw dims an arrow only when Text equals the first or last entry.
        /// </summary>
        public MenuButton(string text, string[] sMenu) {
            this.Text = text;
            this.MenuList = sMenu;

            ArrowLR[0] = 0.0f;
            ArrowLR[1] = 0.0f;
        }

        public string[] MenuList {
            get; 
            set;
        }

        public int GetIndex(string text)
        {

            int iRet = -1;
            // Returns the first entry equal to text by ordinal string comparison, or -1 if none
            // matches.
            for (int i = 0; i < this.MenuList.Length; i++)
            {
                if (MenuList[i] == text)
                {
                    iRet = i;
                    break;
                }
            }
            return iRet;
        }
        public bool SetIndex(int Num) {

            bool bRet = true;

            // Out-of-range values are clamped and reported by returning false, but Text is still
            // set. Example: with three entries, SetIndex(5) shows MenuList[2] and returns false.
            // MenuList must hold at least one entry.
            if (Num < 0) {
                Num = 0;
                bRet = false;
            }
            if (Num > this.MenuList.Length - 1) {
                Num = this.MenuList.Length - 1;
                bRet = false;
            }

            this.Text = MenuList[Num];

            return bRet;
        }
        #endregion


        #region Events


        ///<summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        ///<summary>
        /// Event raised when the menu entry is moved.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Moved;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex) {
            // Raises the event only when a handler is attached.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        /// <summary>
        /// Method for raising the Moved event.
        /// </summary>
        protected internal virtual void OnMovedEntry(PlayerIndex playerIndex) {
            if (Moved != null)
                Moved(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        /// <summary>
        /// Kept between 0 and 1 by Update.
        /// </summary>
        float selectionFade;

        public Rectangle RctBlock {
            get; set;
        }

        public float[] ArrowLR = new float[2];
        public Rectangle[] ArrowRctLR = new Rectangle[2] { Rectangle.Empty, Rectangle.Empty };

        #region Update and Draw
        ///<summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime) {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // At 4 per second, a full fade takes a quarter second. At 60 frames per second each
            // step is about 0.067, clamped to the 0–1 range.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        
        ///<summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime) {

            // Draw text, centered on the middle of each line.
            Color color = isSelected ? Color.Yellow: Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;

            // Sin(6 × seconds) repeats about every 1.05 s. Shifted by 1 and scaled, pulsate runs
            // from 0 to 2.12, so the highlight alpha below ranges from 0 to about 0.42.
            float pulsate = ((float)Math.Sin(time * 6)+1) * 1.06f;

            color *= screen.TransitionAlpha; // Fade the text in and out when activating/deactivating.

            ScreenManager sMgr = screen.Mgr; //ScreenManager
            SpriteBatch spr = sMgr.spriteBatch;

            SpriteFont sFont = sMgr.iFont["MSG"];
            Vector2 origin = new Vector2(0, sFont.LineSpacing / 2);


            int iw = 400;
            int ih = 64;
            // A 400 × 64 box centered in rect. Example: rect (100, 200, 600, 100) gives RctBlock
            // (200, 218, 400, 64).
            RctBlock = new Rectangle(
                rect.Left + (rect.Width / 2) - (iw / 2),
                rect.Top + (rect.Height / 2) - (ih / 2),
                iw, ih);

            spr.Draw(sMgr.iTex["kiwaku"], RctBlock, new Rectangle(0, 0, 512, 64), Color.White);

            for (int i = 0; i <= 1; i++) {
                float fColData = isSelected ? 1.0f : 0.2f;
                // Lists with more than one choice always get arrows at least half opaque.
                // Single-item lists keep the initial 0 and draw no arrows.
                if ((MenuList.Length>1) && (ArrowLR[i] < 0.5f))
                    ArrowLR[i] = 0.5f;
                if (ArrowLR[i] > 0) {
                    // The left arrow starts at the box's horizontal middle and the right arrow
                    // sits 37 px in from the right edge. Both are 32 px square and roughly
                    // centered vertically; a source x of 1 or 34 picks the arrow image.
                    int Left = (i == 0) ? RctBlock.Left + (RctBlock.Width / 2) : RctBlock.X + RctBlock.Width - 32 - 5;

                    ArrowRctLR[i] = new Rectangle(
                        Left,
                        RctBlock.Y + ((RctBlock.Height / 2) - 17),
                        32, 32);

                    // The arrow pointing past the first or last entry is fully transparent. Arrows
                    // on unselected buttons draw at 20% strength.
                    if (i == 0 && Text == MenuList[0])
                        fColData = 0.0f;
                    if (i == 1 && Text == MenuList[MenuList.Length - 1])
                        fColData = 0.0f;

                    spr.Draw(screen.Mgr.iTex["yajirusi"],
                        ArrowRctLR[i],
                        new Rectangle(1 + (33 * i), 1, 32, 32),
                        Color.BurlyWood * ArrowLR[i] * fColData);
                }
            }
            if (isSelected)
                spr.Draw(sMgr.iTex["blank"], RctBlock, Color.White * pulsate * 0.2f);

            if (m_Text != null) {

                int iOrigin = 20;

                // Only the first two parts are used, each translated. The left part is centered in
                // the first quarter inside a 20 px margin and the right part at three quarters.
                // Both are placed by their measured height against rect.Top + 63, then shifted by
                // the half-line-spacing origin.
                string[] sMally = Text.Split('_');
                if (sMally.Length >= 2) {

                    Vector2 v;
                    Vector2 v2;

                    v = screen.Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage(sMally[0]));
                    v2 = screen.Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage(sMally[1]));

                    float LX;
                    float RX;
                    LX = RctBlock.Left + iOrigin + ((RctBlock.Width - (iOrigin * 2)) / 4) - v.X / 2;
                    RX = RctBlock.Left + ((RctBlock.Width / 4) * 3) - v2.X/2 - 2;

                    spr.DrawString(sFont, CsLanguage.getLanguage(sMally[0]), new Vector2(LX , rect.Top + 63 - v.Y)
                            , color, 0,
                            origin, 1, SpriteEffects.None, 0);
                    spr.DrawString(sFont, CsLanguage.getLanguage(sMally[1]), new Vector2(RX, rect.Top + 63 - v2.Y)
                            , color, 0,
                            origin, 1, SpriteEffects.None, 0);
                    // Skips the single-text draw below.
                    return;
                }


                spr.DrawString(sFont, CsLanguage.getLanguage(m_Text), position
                        , color, 0,
                        origin, 1, SpriteEffects.None, 0);
            }
        }

        
        ///<summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen) {
            return screen.Mgr.iFont["MSG"].LineSpacing;
        }

        
        ///<summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen) {
            if (Text == null)
                return 0;
            // Measures the translated text, so the width depends on the current language. A null
            // Text has width 0.
            return (int)screen.Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage(Text)).X;
        }
        #endregion
    }
}
