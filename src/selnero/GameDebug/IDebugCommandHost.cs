/*
 * Declares the contracts of a debug command console. A host registers named commands with a
 * description and a DebugCommandExecute callback, which receives the host, the command name and
 * its arguments. Messages are tagged with a DebugCommandMessage kind and go out to registered echo
 * listeners. Command executioners are managed as a stack through PushExecutioner and
 * PopExecutioner.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using selnero;

namespace selnero.GameDebug
{
    /// <summary>コマンド実行</summary>
    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    /// <summary>
    /// Numbering starts at 1, so the default value 0 is none of the named kinds.
    /// </summary>
    public enum DebugCommandMessage
    {
        /// <summary>標準</summary>
        Standard = 1,

        /// <summary>エラー</summary>
        Error = 2,

        /// <summary>注意</summary>
        Warning = 3
    };

    /// <summary>コマンド実行者</summary>
    public interface IDebugCommandExecutioner
    {
        /// <summary>コマンド実行</summary>
        void ExecuteCommand(string command);
    }

    /// <summary>メッセージ受け取り</summary>
    public interface IDebugEchoListner
    {
        /// <summary>メッセージ出力</summary>
        void Echo(DebugCommandMessage messageType, string text);
    }

    /// <summary>コマンドホスト</summary>
    public interface IDebugCommandHost : IDebugEchoListner, IDebugCommandExecutioner
    {
        /// <summary>コマンド登録</summary>
        void RegisterCommand(string command, string description, DebugCommandExecute callback);

        /// <summary>コマンド登録解除</summary>
        void UnregisterCommand(string command);

        /// <summary>標準メッセージ出力</summary>
        void Echo(string text);

        /// <summary>注意メッセージ出力</summary>
        void EchoWarning(string text);

        /// <summary>エラーメッセージ出力</summary>
        void EchoError(string text);

        /// <summary>メッセージ受け取り登録</summary>
        void RegisterEchoListner(IDebugEchoListner listner);

        /// <summary>メッセージ受け取り登録解除</summary>
        void UnregisterEchoListner(IDebugEchoListner listner);

        /// <summary>コマンド実行者を追加</summary>
        void PushExecutioner(IDebugCommandExecutioner executioner);

        /// <summary>コマンド実行者を取り出す</summary>
        void PopExecutioner();
    }
}
