/*
 * Draws a help screen over a darkened backdrop and closes it when a menu-select input arrives.
 * HandleInput checks for selection first and then hands the same input to the base MenuScreen.
 * Draw takes the sprite batch, textures, fonts and the layout anchors iCenter and iMiddle from the
 * shared Mgr object. It then lays out a paper panel, a localized title, centered instruction
 * lines, two icon-headed sections of explanations, and a button hint. All of this is drawn inside
 * a single Begin/End pair.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Runtime.InteropServices;
using selnero;

namespace selnero
{
    class MenuScreenPlayHelp : MenuScreen
    {
        
        
        /// <summary>
        /// Only passes the untranslated title string to the base class; nothing else is set up
        /// here.
        /// </summary>
        public MenuScreenPlayHelp()
            : base("遊び方")
        {
            
            
        }

        /// <summary>
        /// Responds to user input, exiting the help screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // The out playerIndex is required by the IsMenuSelect signature, but the index it
            // returns is not used.
            if (input.IsMenuSelect(null, out playerIndex))
            {
                // ExitScreen runs before base.HandleInput, so the base menu logic still receives
                // this frame's input while the screen is exiting.
                ExitScreen();
            }

            // 上位class
            base.HandleInput(input);
            



        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Darkens whatever lies behind at 0.9 before anything else is drawn. The scaleRate
            // computed next fades the textures: TransitionPosition 0 gives 1, 0.5 gives 0.75, and
            // 1 gives 0.
            Mgr.FadeBackBufferToBlack(0.9f);

            //拡大率
            float scaleRate = 1f - (float)Math.Pow(TransitionPosition, 2);


            SpriteBatch sb = Mgr.spriteBatch;
            // Every draw below must happen between this Begin and the End at the bottom, including
            // the Mgr helper calls that are handed sb.
            sb.Begin();

            //------
            Rectangle targetRect = new Rectangle(
                (int)Mgr.iCenter - 250, Mgr.iMiddle - 317 - 32, //開始位置
                500, 510 + 125 //幅
               );

            // The target is 500 by 635, centered on iCenter and starting 349 above iMiddle, while
            // the 380 by 510 source is stretched unevenly to fill it. Multiplying White by
            // scaleRate scales every channel, which makes the paper fade with the transition.
            sb.Draw(
                Mgr.iTex["paper01"],//関連づけたテクスチャ番号
                targetRect,     //描画先の範囲
                new Rectangle(0, 0, 380, 510),   //描画元の範囲。380*510の注意
                Color.White*scaleRate);       //色。半透明にしてみた


            //ヘルプ罫線
            Rectangle lineRect = new Rectangle(
                (int)Mgr.iCenter - 220 + 5, Mgr.iMiddle - 35, //開始位置
                440, 230 //幅
               );

            // The ruled area is 440 by 230 at iCenter-215, iMiddle-35; lineRect is reused later to
            // place the section icons.
            sb.Draw(
                Mgr.iTex["help02"],//関連づけたテクスチャ番号
                lineRect,     //描画先の範囲
                new Rectangle(0, 0, 355, 240),   //描画元の範囲
                Color.White*scaleRate);       //色。半透明にしてみた

            Vector2 titleWidth = new Vector2(0f,0f);
            Vector2 title = new Vector2(
                targetRect.X, targetRect.Y+20);

            titleWidth = Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage("遊び方"));

            // The measured width is multiplied by the 1.2 draw scale before halving. For example,
            // a title measured at 100 becomes 120 wide and starts 190 pixels into the 500-wide
            // panel.
            title.X = targetRect.X + ((targetRect.Width / 2) - ((titleWidth.X * 1.2f) / 2));
            
            sb.DrawString(
                Mgr.iFont["MSG"],
                CsLanguage.getLanguage("遊び方"),
                title, 
                Color.Brown,
                0,
                new Vector2(0, 0),
                1.2f,//拡大率
                SpriteEffects.None,//見た目反転
                0);



            float textScale = 0.7f;

            Vector2 helpWidth = new Vector2(0f, 0f);
            Vector2 help = new Vector2(
                targetRect.X + 20, targetRect.Y + 50);

            //text
            string[] text = new string[]{
                CsLanguage.getLanguage("ブロックを落として積み上げよう！"),
                CsLanguage.getLanguage(""),
                CsLanguage.getLanguage("ラインを越えるとクリアだよ☆"),
                CsLanguage.getLanguage("星を集めて次のステージを目指そう!"),
                CsLanguage.getLanguage("星の説明は各ステージの最初に出るよ!"),
                CsLanguage.getLanguage(" "),
                   CsLanguage.getLanguage(""),
                   CsLanguage.getLanguage("風力に注意してね！"),
                CsLanguage.getLanguage(""),
                CsLanguage.getLanguage("全てのステージを金でクリアすると"),
                CsLanguage.getLanguage("素敵なエンディングがあるかも!?")
               
            };


            // Y advances before each line is drawn, so the first line lands at targetRect.Y+73.
            // The empty strings add only 15 pixels, while the single space is not empty and adds
            // the full 23. The comparison uses the raw string, not its translation.
            foreach (string line in text)
            {
                helpWidth = Mgr.iFont["MSG"].MeasureString(CsLanguage.getLanguage(line));
                if (line == "")
                {
                    help.Y += (15);
                }
                else
                {
                    help.Y += (23);
                }

                // Centered the same way as the title, but using textScale 0.7.
                help.X = targetRect.X + ((targetRect.Width / 2) - ((helpWidth.X * textScale) / 2));

                sb.DrawString(
                Mgr.iFont["MSG"],
                CsLanguage.getLanguage(line),
                help,
                Color.SaddleBrown,
                0,
                new Vector2(0, 0),
                textScale,//拡大率
                SpriteEffects.None,//見た目反転
                0);


            }


            // Turns lineRect into a 32 by 32 icon inset 10 pixels into the ruled area; the section
            // label is placed 35 pixels to its right.
            lineRect = new Rectangle(lineRect.X + 10, lineRect.Y + 10, 32, 32);

            //ヘルプ罫線
            sb.Draw(
                Mgr.iTex["help03"],//関連づけたテクスチャ番号
                lineRect,     //描画先の範囲
                new Rectangle(0, 0, 32, 32),   //描画元の範囲
                Color.White * scaleRate);       //色。半透明にしてみた

            sb.DrawString(Mgr.iFont["MSG"],
             CsLanguage.getLanguage("操作"),
             new Vector2(lineRect.X + 35, lineRect.Y),
             Color.White);

            // Rows start 67 pixels right of the icon's left edge at iMiddle+10. These two strings
            // are passed as written, without getLanguage.
            Mgr.iDrawHelpExplan(sb,
                new Vector2(lineRect.X + (35+32), Mgr.iMiddle + 10),
                new string[]{
                "controllerA_ブロック落下",
                "controllers_メニューに戻る"},
                new float[]{1f, 1f},
                ScreenManager.iAlignStyle.Left
                );


            // Shifts the icon 100 pixels down for the item section, keeping the same X.
            lineRect = new Rectangle(lineRect.X, lineRect.Y+100, 32, 32);


            //ヘルプ罫線
            sb.Draw(
                Mgr.iTex["help03"],//関連づけたテクスチャ番号
                lineRect,     //描画先の範囲
                new Rectangle(0, 0, 32, 32),   //描画元の範囲
                Color.White * scaleRate);       //色。半透明にしてみた


            sb.DrawString(Mgr.iFont["MSG"],
             CsLanguage.getLanguage("主なアイテム"),
             new Vector2(lineRect.X + 35, lineRect.Y),
             Color.White);

            Mgr.iDrawHelpExplan(sb,
                new Vector2(lineRect.X + (35 + 32), Mgr.iMiddle + 10+30+70),
                new string[]{
                "baobabu_"+CsLanguage.getLanguage("ブロックを乗せたら伸びるかも?"),
                    "chip8_"+CsLanguage.getLanguage("爆発して地面が減るよ")},
                new float[]{1f, 1f},
                ScreenManager.iAlignStyle.Left
                );

            // lineRect.Width is 32, so this right-aligned anchor sits 17 pixels right of the
            // icon's left edge.
            Mgr.iDrawHelpExplan(sb,
                new Vector2(lineRect.X + (lineRect.Width - 15), Mgr.iMiddle + 57 + 30 + 70),
                new string[]{
                "_"+CsLanguage.getLanguage("などなど…")},
                new float[]{1f, 1f},
                ScreenManager.iAlignStyle.Right
                );


            // Placed 10 pixels left of the icon and aligned left, below the item rows.
            Mgr.iDrawHelpExplan(sb,
                new Vector2(lineRect.X - 10, Mgr.iMiddle + 25 + 170),
                new string[]{
                "_"+CsLanguage.getLanguage("その他は何が起こるかお楽しみ♪")},
                new float[]{1f, 1f},
                ScreenManager.iAlignStyle.Left
                );

            Mgr.iDrawHelpExplan(sb,
                new Vector2(lineRect.X + (lineRect.Width -15), Mgr.iMiddle + 55 + 170),
                new string[]{
                "_"+CsLanguage.getLanguage("たくさん見つけてね！")},
                new float[]{1f, 1f},
                ScreenManager.iAlignStyle.Right
                );



            // The button hint is centered horizontally, 40 pixels above the bottom of iAreaGame.
            Mgr.iDrawButtonNavi(sb,
            new Vector2(Mgr.iCenter, Mgr.iAreaGame.Bottom - 40),
            new string[]{"A_", "B_戻る"},
            new float[] { 1f, 1f });


            sb.End();





        }




    }
}
