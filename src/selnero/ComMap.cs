/*
 * Builds a MyLevel for a grade and stage number from text lines returned by CsMap. The level's
 * clear border is computed from difficulty and grade. Each "key=value" line is then parsed: MAPn
 * keys fill numbered map rows, and named keys set wind, crow speed, border line height, the two
 * message texts and the sky. The shared iRnd is created on the first call.
 */
using System;
using Microsoft.Xna.Framework;

namespace selnero
{
    /// <summary>
    /// 自動作成マップ
    /// </summary>
    static class ComMap
    {
        public static Random iRnd;
        /// <summary>
        /// 自動作成マップ取得
        /// </summary>
        /// <param name="iLv">難易度（簡単、普通、極端）</param>
        /// <param name="grade">グレード</param>
        public static  MyLevel iCreateMapSub(int iLv, int grade, int lv,Rectangle iAreas)
        {
            if(iRnd==null)
            {
                iRnd = new Random(Environment.TickCount);
            }

            // The stage number is clamped to 1..10 before it forms the CsMap key, so 0 becomes 1
            // and 15 becomes 10.
            if (lv < 1)
            {
                lv = 1;
            }
            else if (lv > 10)
            {
                lv = 10;
            }

            MyLevel ret = new MyLevel();

            //クリア条件
            ret.iGradeClearBorder = 12 + iLv * 3 + grade * 2;
            // Example: iLv 1 and grade 2 give 12 + 3 + 4 = 19; results above 30 are capped at 30.
            if (ret.iGradeClearBorder > 30) { ret.iGradeClearBorder = 30; }

            string[] iMap = null;
            // The key combines the grade letter and the stage, e.g. "C3"; a grade outside the five
            // cases leaves iMap null, and the loop below throws.
            switch (grade)
            {
                case (int)MyLevel.enGrade.D:
                    iMap = CsMap.getMapD("D" + lv.ToString());
                    break;
                case (int)MyLevel.enGrade.C:
                    iMap = CsMap.getMapC("C" + lv.ToString());
                    break;
                case (int)MyLevel.enGrade.B:
                    iMap = CsMap.getMapB("B" + lv.ToString());
                    break;
                case (int)MyLevel.enGrade.A:
                    iMap = CsMap.getMapA("A" + lv.ToString());
                    break;
                case (int)MyLevel.enGrade.S:
                    iMap = CsMap.getMapS("S" + lv.ToString());
                    break;
            }

            // Holds up to 23 rows; a MAP index outside 0..22 throws when stored.
            ret.iMap = new string[23];

            string[] vals;
            foreach (string str in iMap)
            {
                vals = str.Split('=');
                // Lines without exactly one '=' are skipped.
                if (vals.Length == 2)
                {
                    if (vals[0].Contains("MAP"))
                    {
                        // "MAP07=..." leaves "07", which int.Parse reads as row 7; a non-numeric
                        // remainder throws.
                        vals[0] = vals[0].Replace("MAP", "");
                        //全角文字を半角文字に置換します。
                        vals[1] = vals[1].Replace("０", "0");
                        vals[1] = vals[1].Replace("１", "1");
                        vals[1] = vals[1].Replace("２", "2");
                        vals[1] = vals[1].Replace("３", "3");
                        vals[1] = vals[1].Replace("４", "4");
                        vals[1] = vals[1].Replace("５", "5");
                        vals[1] = vals[1].Replace("６", "6");
                        vals[1] = vals[1].Replace("７", "7");
                        vals[1] = vals[1].Replace("８", "8");
                        vals[1] = vals[1].Replace("９", "9");

                        ret.iMap[int.Parse(vals[0])] = vals[1];
                    }
                    else {

                        // Non-MAP keys are matched by their exact text; unknown keys and "カラス" are
                        // accepted and ignored, and int.Parse throws on a non-numeric value.
                        switch (vals[0])
                        {
                            case "風力":
                                ret.iWindNow = int.Parse(vals[1]);
                                break;
                            case "カラス速度":
                                ret.iCrowAdd = int.Parse(vals[1]);
                                break;
                            case "カラス":
                                break;
                            case "ライン":
                                // The value counts 32-pixel rows up from one row above the area
                                // bottom: with Bottom 480 and value 3, the line sits at 480 - 32 -
                                // 96 = 352.
                                ret.iBorderLine = (iAreas.Bottom - 32) - (int.Parse(vals[1]) * 32);
                                break;
                            case "日本語":
                                // Semicolons in the text become line breaks; index 0 receives the
                                // "日本語" text and index 1 the "英語" text.
                                vals[1] = vals[1].Replace(";", Environment.NewLine);
                                ret.iMsg[0] = vals[1];
                                break;
                            case "英語":
                                vals[1] = vals[1].Replace(";", Environment.NewLine);
                                ret.iMsg[1] = vals[1];
                                break;
                            case "その地A":
                                // An unlisted sky name leaves iSky at its existing value.
                                switch (vals[1])
                                {
                                    case "朝焼":
                                        ret.iSky = enSky.i01asayake;
                                        break;
                                    case "朝":
                                        ret.iSky = enSky.i02asa;
                                        break;
                                    case "昼":
                                        ret.iSky = enSky.i03hiru;
                                        break;
                                    case "夕方":
                                        ret.iSky = enSky.i04yuu;
                                        break;
                                    case "夜":
                                        ret.iSky = enSky.i05yoru;
                                        break;
                                    case "夜中":
                                        ret.iSky = enSky.i06yonaka;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return ret;
        }
    }//class ComMap
}
