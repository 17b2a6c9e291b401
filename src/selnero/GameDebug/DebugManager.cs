/*
 * Holds a font and a 1×1 white texture that the debug components share. It registers itself in
 * Game.Services from its constructor, so the other components can look it up in their Initialize.
 * The texture is stretched over rectangles and tinted to draw filled boxes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selnero.GameDebug
{
    /// <summary>
    /// デバッグ機能で共有するフォントと白テクスチャ（Game.Services に登録）
    /// </summary>
    public class DebugManager : GameComponent
    {
        /// <summary>デバッグ表示用フォント</summary>
        public SpriteFont DebugFont { get; private set; }

        /// <summary>1ピクセルの白テクスチャ（矩形塗りつぶし用）</summary>
        public Texture2D WhiteTexture { get; private set; }

        /// <summary>
        /// 初期化（サービスに登録）
        /// </summary>
        public DebugManager(Game game)
            : base(game)
        {
            Game.Services.AddService(typeof(DebugManager), this);
        }

        /// <summary>
        /// フォント読み込みと白テクスチャ作成
        /// </summary>
        public override void Initialize()
        {
            DebugFont = Game.Content.Load<SpriteFont>("Fonts/Font_ARIAL");
            WhiteTexture = new Texture2D(Game.GraphicsDevice, 1, 1);
            WhiteTexture.SetData(new[] { Color.White });
            base.Initialize();
        }
    }
}
