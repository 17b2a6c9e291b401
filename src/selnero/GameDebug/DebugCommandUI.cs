/*
 * Runs an in-game debug console. Typed keys build a command line, and Enter splits it into words
 * and calls the callback registered under the first word. Results are shown as the latest ten
 * echoed lines over a dark box. Other components find it through Game.Services as
 * IDebugCommandHost and register their commands in their own Initialize. A stack of executioners
 * can take over every line, and echo listeners get a copy of each message. Keyboard handling
 * reacts only to keys that were up in the previous state it was given.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace selnero.GameDebug
{
    /// <summary>
    /// デバッグコマンド入力画面（Tabで表示切替、Enterで実行）
    /// </summary>
    public class DebugCommandUI : DrawableGameComponent, IDebugCommandHost
    {
        private const int MaxLineCount = 10;    //表示する行数
        private const string Prompt = "> ";     //入力行の先頭

        private DebugManager debugManager;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Keyed by the first word exactly as typed; the default string comparer makes the lookup
        /// case-sensitive.
        /// </summary>
        private Dictionary<string, DebugCommandExecute> commands = new Dictionary<string, DebugCommandExecute>();
        private List<IDebugEchoListner> listners = new List<IDebugEchoListner>();
        /// <summary>
        /// While this is non-empty, the top executioner receives every line instead of the command
        /// table.
        /// </summary>
        private Stack<IDebugCommandExecutioner> executioners = new Stack<IDebugCommandExecutioner>();
        /// <summary>
        /// Oldest message first; Echo keeps at most MaxLineCount entries.
        /// </summary>
        private List<KeyValuePair<DebugCommandMessage, string>> lines = new List<KeyValuePair<DebugCommandMessage, string>>();
        private string commandLine = "";        //入力中の文字列
        private KeyboardState prevKeyState;     //前フレームのキー状態

        /// <summary>
        /// 初期化（IDebugCommandHost としてサービスに登録）
        /// </summary>
        public DebugCommandUI(Game game)
            : base(game)
        {
            DrawOrder = 1000;
            // Registered in the constructor so that components initialized later can already find
            // the host.
            Game.Services.AddService(typeof(IDebugCommandHost), this);
        }

        public override void Initialize()
        {
            base.Initialize();
            // DebugManager must be registered before this runs, because Draw reads its font and
            // white texture.
            debugManager = (DebugManager)Game.Services.GetService(typeof(DebugManager));
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        #region IDebugCommandHost
        /// <summary>コマンド登録（説明は保持しない）</summary>
        public void RegisterCommand(string command, string description, DebugCommandExecute callback)
        {
            // Registering a name again replaces the earlier callback.
            commands[command] = callback;
        }

        /// <summary>コマンド登録解除</summary>
        public void UnregisterCommand(string command)
        {
            // Removing a name that was never registered does nothing.
            commands.Remove(command);
        }

        /// <summary>コマンド実行（実行者があれば一番上の実行者に渡す）</summary>
        public void ExecuteCommand(string command)
        {
            // The executioner gets the raw line: it is not echoed and not split.
            if (executioners.Count > 0)
            {
                executioners.Peek().ExecuteCommand(command);
                return;
            }

            // The line is echoed even when it is blank, before the blank check returns.
            Echo(Prompt + command);
            // RemoveEmptyEntries collapses runs of spaces, so "tst  a 12" gives tst, a and 12.
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;

            DebugCommandExecute callback;
            if (commands.TryGetValue(words[0], out callback))
            {
                // Arguments are the words after the first, so "tst a 12" calls the tst callback
                // with [a, 12]. With no arguments, GetRange(1, 0) passes an empty list.
                callback(this, words[0], new List<string>(words).GetRange(1, words.Length - 1));
            }
            else
            {
                EchoError("Unknown command: " + words[0]);
            }
        }

        /// <summary>メッセージ出力（表示行に追加して受け取り登録先にも渡す）</summary>
        public void Echo(DebugCommandMessage messageType, string text)
        {
            lines.Add(new KeyValuePair<DebugCommandMessage, string>(messageType, text));
            // Dropping index 0 keeps only the latest ten messages, which is the number of rows the
            // Draw box is sized for.
            if (lines.Count > MaxLineCount) lines.RemoveAt(0);

            // Loops over a copy, so a listener may register or unregister during its Echo without
            // breaking the loop.
            foreach (IDebugEchoListner listner in listners.ToArray())
            {
                listner.Echo(messageType, text);
            }
        }

        /// <summary>標準メッセージ出力</summary>
        public void Echo(string text)
        {
            Echo(DebugCommandMessage.Standard, text);
        }

        /// <summary>注意メッセージ出力</summary>
        public void EchoWarning(string text)
        {
            Echo(DebugCommandMessage.Warning, text);
        }

        /// <summary>エラーメッセージ出力</summary>
        public void EchoError(string text)
        {
            Echo(DebugCommandMessage.Error, text);
        }

        /// <summary>メッセージ受け取り登録</summary>
        public void RegisterEchoListner(IDebugEchoListner listner)
        {
            // A listener already in the list is not added again, so it never receives the same
            // message twice.
            if (!listners.Contains(listner)) listners.Add(listner);
        }

        /// <summary>メッセージ受け取り登録解除</summary>
        public void UnregisterEchoListner(IDebugEchoListner listner)
        {
            listners.Remove(listner);
        }

        /// <summary>コマンド実行者を追加</summary>
        public void PushExecutioner(IDebugCommandExecutioner executioner)
        {
            executioners.Push(executioner);
        }

        /// <summary>コマンド実行者を取り出す</summary>
        public void PopExecutioner()
        {
            // Must be paired with an earlier PushExecutioner, because Stack.Pop throws on an empty
            // stack.
            executioners.Pop();
        }
        #endregion

        /// <summary>
        /// キー入力処理
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            HandleKeyboard(Keyboard.GetState());
        }

        /// <summary>
        /// キー入力処理（前フレームから新たに押されたキーだけを扱う）
        /// </summary>
        /// <param name="keyState">現在のキー状態</param>
        public void HandleKeyboard(KeyboardState keyState)
        {
            // Shift is read from the same state, so it applies to every letter pressed along with
            // it.
            bool shift = keyState.IsKeyDown(Keys.LeftShift) || keyState.IsKeyDown(Keys.RightShift);
            foreach (Keys key in keyState.GetPressedKeys())
            {
                // Only keys that were up in the previous state count, so holding a key types it
                // once.
                if (prevKeyState.IsKeyDown(key)) continue;

                if (key == Keys.Tab)
                {
                    // Tab is handled even while hidden, since it is the only key that makes the
                    // console visible again.
                    Visible = !Visible;
                }
                else if (!Visible)
                {
                    continue;   //非表示中は文字を受け付けない
                }
                else if (key == Keys.Enter)
                {
                    // Enter runs the line, even an empty one, and then always clears it.
                    ExecuteCommand(commandLine);
                    commandLine = "";
                }
                else if (key == Keys.Back)
                {
                    if (commandLine.Length > 0) commandLine = commandLine.Substring(0, commandLine.Length - 1);
                }
                else
                {
                    char c = KeyToChar(key, shift);
                    if (c != '\0') commandLine += c;
                }
            }
            // Stored even while hidden, so keys already held when Tab shows the console are not
            // typed.
            prevKeyState = keyState;
        }

        /// <summary>
        /// キーを文字に変換（文字にならないキーは '\0'）
        /// </summary>
        private static char KeyToChar(Keys key, bool shift)
        {
            // Keys.A to Keys.Z are consecutive values. For example, Keys.C with shift gives 'A' +
            // 2 = 'C', and without shift gives 'c'.
            if (key >= Keys.A && key <= Keys.Z) return (char)((shift ? 'A' : 'a') + (key - Keys.A));
            // Digits ignore shift, and the number row and the keypad give the same characters.
            if (key >= Keys.D0 && key <= Keys.D9) return (char)('0' + (key - Keys.D0));
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9) return (char)('0' + (key - Keys.NumPad0));
            switch (key)
            {
                case Keys.Space: return ' ';
                case Keys.OemPeriod: case Keys.Decimal: return '.';
                case Keys.OemMinus: case Keys.Subtract: return shift ? '_' : '-';
            }
            // Every other key returns '\0', which HandleKeyboard drops.
            return '\0';
        }

        /// <summary>
        /// 暗い枠の上にメッセージと入力行を描画
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteFont font = debugManager.DebugFont;
            // The height fits ten message rows, the input row and 5 pixels of margin above and
            // below. With a LineSpacing of 20, the box is 230 high and runs from y 20 to y 250.
            Rectangle box = new Rectangle(20, 20, GraphicsDevice.Viewport.Width - 40, font.LineSpacing * (MaxLineCount + 1) + 10);
            Vector2 pos = new Vector2(box.X + 5, box.Y + 5);

            spriteBatch.Begin();
            spriteBatch.Draw(debugManager.WhiteTexture, box, Color.Black * 0.75f);
            foreach (KeyValuePair<DebugCommandMessage, string> line in lines)
            {
                Color color = line.Key == DebugCommandMessage.Error ? Color.Red : line.Key == DebugCommandMessage.Warning ? Color.Yellow : Color.White;
                spriteBatch.DrawString(font, line.Value, pos, color);
                pos.Y += font.LineSpacing;
            }
            // The input row sits at the bottom of the box. With a LineSpacing of 20 it is drawn at
            // y 225, just below the tenth message at y 205. The trailing underscore marks the
            // caret.
            spriteBatch.DrawString(font, Prompt + commandLine + "_", new Vector2(box.X + 5, box.Bottom - 5 - font.LineSpacing), Color.White);
            spriteBatch.End();
        }
    }
}
