/*
 * Holds the settings for one level: starting map, opening messages, wind, judgement lines, crow
 * movement, sky colour and clear border. It also turns the number of blocks used into a medal
 * result. Both medal methods test the three ranges in iMedal in the same order and map the first
 * match to a rank or a count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace selnero
{
    /// <summary>
    /// レベル基本情報
    /// </summary>
    public class MyLevel
    {
        /// <summary>
        /// Grade letters in ascending order, so a grade's index here matches its position in
        /// enGrade (D = 0 through S = 4).
        /// </summary>
        public const string gradestr = "DCBAS";
        /// <summary>
        /// グレード（gradestr の順）
        /// </summary>
        public enum enGrade { D, C, B, A, S }
        /// <summary>
        /// 開始時のマップ
        /// </summary>
        public string[] iMap = null;
        /// <summary>
        /// スタート時のメッセージ
        /// </summary>
        public string[] iMsg = { "", "" };

        /// <summary>
        /// 現在の風量
        /// </summary>
        public float iWindNow = 0;
        /// <summary>
        /// 風量
        /// </summary>
        public float iWinds = 0;
        /// <summary>
        /// 判定ライン
        /// </summary>
        public int iBorderLine = 350;
        /// <summary>
        /// 頭判定ライン
        /// </summary>
        public int iBorderTopLine = 350;
        /// <summary>
        /// カラスの加算値
        /// </summary>
        public float iCrowAdd = 4.0f;
        /// <summary>
        /// カラスの開始位置
        /// </summary>
        public Vector2 iCrowStart = Vector2.Zero;
        /// <summary>
        /// 空の色
        /// </summary>
        public enSky iSky;
        /// <summary>
        /// メダル獲得ブロック数
        /// </summary>
        public MedalS[] iMedal = new MedalS[3];
        /// <summary>
        /// グレードクリア判定C
        /// </summary>
        public int iGradeClearBorder;
        public int iBorderBlock;
        /// <summary>
        /// An inclusive block-count range, MIN through MAX, for one medal tier.
        /// </summary>
        public struct MedalS
        {
            public int MAX;
            public int MIN;
            public MedalS(int min, int max)
            {
                MAX = max;
                MIN = min;
            }
            public string getString()
            {
                // A MIN of 0 is shown as "1". Example: MedalS(0, 5) gives "1～5" and MedalS(6, 8)
                // gives "6～8".
                return (MIN == 0 ? "1" : MIN.ToString()) + "～" + MAX.ToString();
            }
        }
        /// <summary>
        /// 獲得メダル数を返します。
        /// </summary>
        /// <param name="intUseBlock">使用済みブロック数</param>
        /// <returns></returns>
        public int iGetMedal(int intUseBlock)
        {
            int intMedal = 0;
            // Ranges are tested in order and the first hit wins, so overlapping ranges resolve to
            // the lower index. Elements never assigned are (0, 0) by default and match only zero
            // blocks. Example: ranges (0,5), (6,8), (9,12) with 7 blocks give 1; with 20 blocks
            // give 3.
            if (intUseBlock >= iMedal[0].MIN && intUseBlock <= iMedal[0].MAX)
            {
                intMedal = 0;
            }
            else if (intUseBlock >= iMedal[1].MIN && intUseBlock <= iMedal[1].MAX)
            {
                intMedal = 1;
            }
            else if (intUseBlock >= iMedal[2].MIN && intUseBlock <= iMedal[2].MAX)
            {
                intMedal = 2;
            }
            else
            {
                intMedal = 3;
            }
            return intMedal;

        }

        /// <summary>
        /// メダルの数を獲得できる数で返す
        /// </summary>
        /// <param name="intUseBlock">使用ブロック数</param>
        /// <returns>数</returns>
        public int iGetMedalCount(int intUseBlock)
        {
           int intMedal = 0;
            // Returns three minus the iGetMedal result: the same 7 blocks against (0,5), (6,8),
            // (9,12) give 2 medals, and a miss on every range gives 0.
            if (intUseBlock >= iMedal[0].MIN && intUseBlock <= iMedal[0].MAX)
            {
                intMedal = 3;
            }
            else if (intUseBlock >= iMedal[1].MIN && intUseBlock <= iMedal[1].MAX)
            {
                intMedal = 2;
            }
            else if (intUseBlock >= iMedal[2].MIN && intUseBlock <= iMedal[2].MAX)
            {
                intMedal = 1;
            }
            else
            {
                intMedal = 0;
            }
            return intMedal;
        }
    }
}
