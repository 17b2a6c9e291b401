/*
 * Base for the screens that ScreenManager stacks, updates and draws. Each Update moves
 * TransitionPosition toward 0 when the screen is uncovered, or toward 1 when it is covered or
 * exiting. The rate comes from TransitionOnTime or TransitionOffTime, and ScreenState is set from
 * whether that move has finished. An exiting screen removes itself from its manager once fully
 * faded, so Mgr must be set before Update or ExitScreen is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace selnero
{
    /// <summary>
    /// 画面の基底クラス
    /// ScreenManager が積み重ねて更新・描画する。出入りのときは TransitionPosition が
    /// 1（完全に消えている）と 0（完全に表示）の間を動く。
    /// </summary>
    public abstract class GameScreen
    {
        /// <summary>
        /// 管理元（AddScreen が設定）
        /// </summary>
        public ScreenManager Mgr { get; internal set; }

        /// <summary>
        /// 操作中のプレイヤー（null ならだれでも）
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// 退場中（消え終わると ScreenManager から外れる）
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// ポップアップなら下の画面を隠さない
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 1 で完全に消え、0 で完全に表示
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha
        {
            // Opacity for drawing: 0 when the screen is fully gone and 1 when it is fully shown.
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        public GestureType EnabledGestures { get; protected set; } = GestureType.None;

        /// <summary>
        /// 入力を受けられる状態か
        /// </summary>
        public bool IsActive
        {
            get
            {
                // A screen counts as active while it is still fading in, so it can take input
                // before its transition ends.
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// 点滅用のアルファ（ボタン案内など）：時間とともに 0～1 を行き来する
        /// </summary>
        public float BlinkTimerAlpha
        {
            // sin(4t) is shifted and halved into the range 0 to 1, repeating every 2π/4 ≈ 1.57
            // seconds of accumulated update time.
            get { return ((float)Math.Sin(blinkSeconds * 4) + 1) / 2; }
        }

        bool otherScreenHasFocus;
        double blinkSeconds;

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// 出入りの進行。HandleInput と違い、覆われていても毎フレーム呼ばれる。
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;
            blinkSeconds += gameTime.ElapsedGameTime.TotalSeconds;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                // Removal waits until TransitionPosition reaches 1.
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    Mgr.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen fades out and then stays Hidden; it fades back in once it is
                // uncovered.
                ScreenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// TransitionPosition を direction 側へ進める。まだ途中なら true。
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = 1;
            if (time > TimeSpan.Zero)
            {
                // The share of the transition covered this frame. For example, 0.15 s of a 0.5 s
                // time moves 0.3, so starting from 1 the position goes 0.7, 0.4, 0.1, then clamps
                // to 0 and the screen becomes Active. A zero time moves by 1, which finishes at
                // once.
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            TransitionPosition = MathHelper.Clamp(TransitionPosition + delta * direction, 0, 1);

            // Returns true while the clamped position has not yet reached the end it is moving
            // toward.
            return direction > 0 ? TransitionPosition < 1 : TransitionPosition > 0;
        }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// 画面を閉じる。消える時間が無ければすぐ外し、あれば消えてから外す。
        /// </summary>
        public void ExitScreen()
        {
            // Without an off time, the screen is removed immediately and never passes through the
            // exiting state.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                Mgr.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
