/*
 * A screen with no content or drawing of its own. Update always tells the base that it is
 * uncovered, Draw returns without drawing anything, and the load, unload and input overrides only
 * forward to GameScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace selnero
{
    class GSOpenDevice : GameScreen
    {
        public GSOpenDevice()
        {

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen makes the base treat this screen as
            // uncovered, even when another screen is above it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            if (IsExiting)
                return;
        }

        //ロードする
        public override void LoadContent()
        {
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

            base.HandleInput(input);
        }
    }
}
