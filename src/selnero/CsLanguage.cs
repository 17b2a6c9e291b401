/*
 * Translates Japanese UI strings to English. SetDictionary fills the shared dcLanguage table from
 * "Japanese_English" pairs. getLanguage returns the English text only when iLanguage is not
 * Japanese and the key exists; otherwise it returns the key itself. The file also declares
 * iLoadStatus, the states of a load sequence, and an iLoadTest property that holds one of them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace selnero
{
    /// <summary>言語</summary>
    public static class CsLanguage
    {
        #region フィールド
        /// <summary>
        /// Keyed by the Japanese text that callers pass to getLanguage; values are the English
        /// strings.
        /// </summary>
        public static Dictionary<string, string> dcLanguage = new Dictionary<string, string>();
        /// <summary>
        /// Starts as Japanese, so getLanguage returns keys unchanged until this value is changed.
        /// </summary>
        public static int iLanguage = (int)GlobalsGame.EnumLanguage.日本語;
        #endregion

        #region 【PROC】辞書設定
        /// <summary>
        /// Must run before translation works; Dictionary.Add throws on a repeated key, so a second
        /// call, or a duplicate Japanese text in the list, raises an exception.
        /// </summary>
        public static void SetDictionary()
        {
            string[] words =
                {
"ロード中・・・_LOADING・・・"
,"セーブ中・・・_SAVING・・・"
,"お待ち下さい・・・_PLEASE WAIT・・・"
,"(デバイスを抜かないで下さい)_(DON'T REMOVE DEVICE.)"

,"メニュー_Menu"
,"開始_Play"
,"オプション_Option"
,"ランキング_Ranking"
,"終了_Quit"
,"遊び方_How To Play"

,"保存_Save"
,"読込_Load"
,"音楽_Music Volume"
,"効果音_SE Volume"
,"言語_Language"
,"振動_Vibration"
,"弱い_Low"
,"強い_High"
,"なし_None"

,"中断_Pause"
,"終了確認_Quit Game"
,"ゲームに戻る_Back to Game"
,"メニューに戻る_Back to Menu"
,"決定_OK"
,"戻る_Back"
,"保存をして戻る_Saving Back"

,"はい_OK"
,"いいえ_Cancel"
,"はじめから_New Game"

,"クリアステージ_Cleared"
,"練習ステージ_Cleared Stage"
,"お待ち下さい_Please Wait"
,"保存中..._Saving..."
,"無音_Silent"
,"小さい_Low"
,"普通_Normal"
,"大きい_High"
,"スタート_Start"
,"保存せずスタート_Not Save Start"
,"データ初期化_Score Reset"
,"グレードD_Grade D"
,"グレードC_Grade C"
,"グレードB_Grade B"
,"グレードA_Grade A"
,"グレードS_Grade S"
,"ゲームをやめますか?_Are you sure?"
,"難易度_Mode"
,"簡単_Easy"
,"難しい_Hard"
,"スターボーナス_Star Bonus"
,"セーブ中..._Saving..."
,"次のステージ_Next Stage"
,"次へ_Next"
,"選択_Select"
,"終わりにする_Quit"
,"ゲームをやめる_Quit Game"
,"取り消し_Cancel"

,"操作_Buttons"
,"主なアイテム_Items"
,"ブロックを落として積み上げよう！_Let's Drop and pile up the block!"
,"ラインを越えるとクリアだよ☆_To clear a stage, pile up the blocks to the line."
,"星を集めて次のステージを目指そう!_BUT never forget to collect stars!"
,"星の説明は各ステージの最初に出るよ!_Whats are the stars for?"
," _-Find the answer at each stage opening :)"

,"風力に注意してね！_Be careful of the wind!!"
,"全てのステージを金でクリアすると_Try to clear all the stages with GOLD rank!"
,"素敵なエンディングがあるかも!?_Is there a secret ending!?"

,"ブロック落下_Drop the Block"
,"ブロックを乗せたら伸びるかも?_Might grow up…?"
,"爆発して地面が減るよ_Ground breaks"
,"などなど…_and more…"
,"その他は何が起こるかお楽しみ♪_Enjoy finding the others"
,"たくさん見つけてね！_ and see what happens!"
,"データを初期化しますか?_Initialize the data?"
            };

            // Each entry splits at '_' into key and translation; an entry without '_' has no index
            // 1 and throws. The entry " _-Find..." uses a single space as its key.
            char[] cSplit = { '_' };
            string[] wOne;
            foreach (string s in words)
            {
                wOne = s.Split(cSplit);
                CsLanguage.dcLanguage.Add(wOne[0], wOne[1]);
            }
        }
        #endregion

        #region 【FUNC】言語
        /// <summary>
        /// 言語
        /// </summary>
        /// <param name="strKey">日本語</param>
        /// <returns>現在の言語で表示</returns>
        static public string getLanguage(string strKey)
        {
            // Example: with English selected, "決定" returns "OK"; an unlisted key is returned as
            // given.
            string strRet = strKey;
            // The comparison is against the Japanese value, so any other language value, not only
            // English, uses the table.
            if (CsLanguage.iLanguage != (int)GlobalsGame.EnumLanguage.日本語)
            {
                if (CsLanguage.dcLanguage.ContainsKey(strKey))
                {
                    strRet = dcLanguage[strKey];
                }
            }
            return strRet;
        }
        #endregion

        /// <summary>
        /// ロードテスト
        /// </summary>
        internal static iLoadStatus iLoadTest { get; set; }
        
        /// <summary>ロード状態</summary>
        public enum iLoadStatus
        {
            None = 0,          //未ロード中
            iTry,              //トライ
            iOpen,             //open
            iLoaded,           //ロード中
            iCancel,           //キャンセル待ち
            iCancelNxt,        //クリック離し待ち
            iCancelWait,       //完了待ち
            iCancelMsg,        //メッセージ表示
            iLast,             //最後待ち
            iLast2,            //最後の最後待ち
            
            iLoadOkLast,       //正常ロード完了
            iLoadOkLast2,      //正常ロード完了完
            iLoadNgLast,       //ロード失敗
            iLoadNgLast2,      //ロード失敗完
        };

    }
}
