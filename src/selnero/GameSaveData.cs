/*
 * Keeps game progress and settings: stage records indexed by level, grade and map, high scores per
 * level and grade, a current stage position, sound and vibration levels, and a language choice.
 * The constructor sets the three Max bounds first, because StageClearDataInit sizes every array
 * from them. iSetMap and iMapAdd move the current position, clamp it to those bounds and copy the
 * matching record into CurInfo. iSetHighScore caps and stores grade scores. iGetLvHighScore totals
 * them and iGetCupGrade ranks the total.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;


namespace selnero
{
    public class GameSaveData
    {




        /// <summary>
        /// Indexed [level][grade][map]. With the default bounds that is 3 × 5 × 11 records, all
        /// rebuilt by StageClearDataInit.
        /// </summary>
        public GameSaveData.ClearStageInfoS[][][] StData;
        /// <summary>
        /// Indexed [level][grade]. The elements are structs, so each array slot already holds a
        /// value whose fields can be written directly, with no object creation.
        /// </summary>
        public GameSaveData.ScoreDataS[][] HighScores;
        /// <summary>
        /// A copy of one StData record made by iSetMap. ClearStageInfoS is a struct, so changing
        /// CurInfo leaves StData unchanged.
        /// </summary>
        public GameSaveData.ClearStageInfoS CurInfo;



        public GameSaveData()
        {
            Max00Level = 2;     //Lv
            Max01Grade = 4;     //Rank
            Max02Map = 10;       //Map

            Vibration = 0.5f;
            VolumeMusic = 0.5f;
            VolumeSE = 0.5f;

            // Always three entries, regardless of Max00Level.
            ClearedGrade = new int[3];
           
            StageClearDataInit();
            SetLanguage();


        }
        private void SetLanguage() {
            // Exact name match. Only the "ja-JP" culture selects Japanese; any other culture name,
            // including a neutral "ja", gets English.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name == "ja-JP") {
                this.iLanguage = (int)GlobalsGame.EnumLanguage.日本語;
            } else {
                this.iLanguage = (int)GlobalsGame.EnumLanguage.English;
            }
        }

        public void StageClearDataInit()
        {

            // Needs Max01Grade + 1 entries, because sGrade[I1] is read for every grade. A
            // Max01Grade above 4 would index past the end.
            string[] sGrade = { "D", "C", "B", "A", "S" };

            this.HighScores = new ScoreDataS[Max00Level + 1][];
            for (int lv = 0; lv <= Max00Level; lv++) {
                this.HighScores[lv] = new ScoreDataS[Max01Grade + 1];
                for (int i = 0; i <= Max01Grade; i++) {
                    this.HighScores[lv][i].Name   = "---";
                    this.HighScores[lv][i].Score  = 0;
                }
            }



            StData = new ClearStageInfoS[Max00Level + 1][][];

            for (int I0 = 0; I0 <= Max00Level; I0++)
            {
                StData[I0] = new ClearStageInfoS[Max01Grade + 1][];
                for (int I1 = 0; I1 <= Max01Grade; I1++)
                {
                    StData[I0][I1] = new ClearStageInfoS[Max02Map + 1];
                    for (int I2 = 0; I2 <= Max02Map; I2++)
                    {
                        // Example: level 0, grade 2, map 4 gives StageName "B-5", Grade "B" and
                        // Stage "4". The name counts maps from 1, while Stage counts from 0.
                        StData[I0][I1][I2].StageName = sGrade[I1] + "-" + (I2 + 1).ToString();
                        StData[I0][I1][I2].Grade = sGrade[I1];
                        StData[I0][I1][I2].Stage = I2.ToString();
                        StData[I0][I1][I2].ClearQty = 0;
                        StData[I0][I1][I2].UsedBlock = 99;      //好きなブロック数でクリアの数

                    }
                }
            }

        }

        public struct ClearStageInfoS
        {
            public string StageName;
            public bool Cleared;
            public string Grade;
            public string Stage;
            public int UsedBlock;
            public int ClearQty;

            public Rectangle Rect;

        }




        //現在のステージ
        public int LL00 { get; set; }
        public int LG01 { get; set; }
        public int LM02 { get; set; }

        public int Max00Level { get; set; }
        public int Max01Grade { get; set; }
        public int Max02Map { get; set; }
        public int iLanguage { get; set; }

        public void iSetMap(int Lv, string Grade, int Map) {
            string[] sGrade = { "D", "C", "B", "A", "S" };
            // IndexOf returns -1 for a letter not in the list. The int overload clamps that to
            // grade 0, so an unknown grade acts as "D".
            int iGrade = Array.IndexOf(sGrade, Grade);

            iSetMap(Lv, iGrade, Map);
        }
        public string GradeStr {
            get {
                string[] sData = { "D", "C", "B", "A", "S" };
                // Assumes LG01 is in 0–4, which iSetMap ensures. A value set directly through the
                // property outside that range throws.
                return sData[LG01];
            }
        }

        public void iSetMap(int Lv, int Grade, int Map)
        {
            LL00 = Lv;
            LG01 = Grade;
            LM02 = Map;
            // Upper bounds are clamped before lower ones. Example: iSetMap(5, -2, 0) gives LL00 2,
            // LG01 0 and LM02 1, so map index 0 is never selected here.
            if (LL00 > Max00Level)
                LL00 = Max00Level;
            if (LG01 > Max01Grade)
                LG01 = Max01Grade;
            if (LM02 > Max02Map)
                LM02 = Max02Map;
            if (LM02 < 1) LM02 = 1;
            if (LL00 < 0) LL00 = 0;
            if (LG01 < 0) LG01 = 0;

            this.CurInfo = StData[LL00][LG01][LM02];
        }
        public void iMapAdd(int Lv, int Grade, int Map)
        {
            // Moves relative to the current position, and iSetMap stops the move at the edges.
            // Adding 1 to grade 4 leaves grade 4.
            LL00 += Lv;
            LG01 += Grade;
            LM02 += Map;
            iSetMap(LL00, LG01, LM02);
        }
        public void iSetHighScore(int Lv, int Grade, long Scores)
        {

            // Caps each grade score at 30 before comparing, so 45 is stored as 30. Lv and Grade
            // are not clamped and must be valid indices.
            if (Scores > 30) Scores = 30;


            //現在スコアが、そのコースより小さいなら格納
            if (HighScores[Lv][Grade].Score < Scores)
                    HighScores[Lv][Grade].Score = Scores;
        }

        public int iGetLvHighScore(int Lv)
        {
            int iVal = 0;

            //スコアの合計を出す
            for (int i = 0; i < HighScores[Lv].Length; i++)
            {
                // With five grades and the 30 cap from iSetHighScore, this total is at most 150.
                iVal += (int)HighScores[Lv][i].Score;
            }

            //スコアの合計を変えす
            return iVal;

        }
        public int iGetCupGrade(int iHighScore)
        {
            int iGrade = (int)GlobalsGame.EnumCupGrade.無し;

            // Checked from high to low. 150 needs every grade at the cap; 145 gives silver, 120
            // bronze and 99 none.
            if (iHighScore >= 150) {
                iGrade = (int)GlobalsGame.EnumCupGrade.金;
            } else if (iHighScore >= 140) {
                iGrade = (int)GlobalsGame.EnumCupGrade.銀;
            } else if (iHighScore >= 100) {
                iGrade = (int)GlobalsGame.EnumCupGrade.銅;
            }

            return iGrade;
        }




        public struct ScoreDataS
        {
            public string Name;
            public long Score;
        }


        public float VolumeMusic { get; set; }
        public float VolumeSE { get; set; }
        public float Vibration { get; set; }


        public string iGetVolumeMusic(float v) {
            string rtn = "なし";
            if (v <= 0) {
                return rtn;
            }
            // Four bands for v: zero or less, above 0 up to 0.4, above 0.4 up to 0.6, and above
            // 0.6. The constructor's default of 0.5 lands in the third band.
            if (v <= 0.4f) {
                return "小さい";
            } else if (v <= 0.6f) {
                return "普通";
            } else {
                return "大きい";
            }
        }

        public string iGetVolumeSE(float v) {
            string rtn = "なし";
            if (v <= 0) {
                return rtn;
            }
            // Same four bands as iGetVolumeMusic.
            if (v <= 0.4f) {
                return "小さい";
            } else if (v <= 0.6f) {
                return "普通";
            } else {
                return "大きい";
            }
        }
        public string iGetVibration(float v) {
            string rtn = "なし";
            if (v <= 0) {
                return rtn;
            }
            // Same bands as the volume methods, with vibration labels.
            if (v <= 0.4f) {
                return "弱い";
            } else if (v <= 0.6f) {
                return "普通";
            } else {
                return "強い";
            }
        }
        public string iGetLevel(int v) {
            string[] sLevel = new string[] { "簡単", "普通", "難しい" };

            // Clamped to 0–2 so the index stays inside the three labels, matching the default
            // Max00Level of 2.
            if (v < 0) v = 0;
            if (v > 2) v = 2;
            return sLevel[v];
        }


        /// <summary>
        /// Grade CLEARコース数
        /// </summary>
        public int[] ClearedGrade { get; set; }
        /// <summary>
        /// レベル CLEARコース数
        /// </summary>
        public int ClearedLevel { get; set; }

    }
}
