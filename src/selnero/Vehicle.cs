/*
 * Describes one background vehicle or creature: the constructor picks, per type, a sprite
 * rectangle, a base speed and an iViewRnd value. iInit then gives it a random direction and speed
 * factor, and places it just off the side it enters from, at a height band set by its type.
 * Vehicle is a struct, so iInit or field changes made on a copy do not reach the stored element.
 */
using System;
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
    /// 
    /// 
    /// 航空機クラス
    /// 
    /// 
    /// </summary>
    public struct Vehicle
    {
        public enVehicle iType;//乗り物タイプ
        public bool iUse;//使用フラグ
        public Vector2 iPos;//位置
        public Vector2 iAdd;//移動方向
        public Rectangle iSrc;//画像パーツ
        public Rectangle iDst;//使ってない
        public int iViewRnd; //表示確率
        public float iSpeed; //移動速度
        /// <summary>
        /// Defaults cover any type without a branch: empty sprite, speed 1 and iViewRnd 99. The
        /// first sheet column (x 0) holds 128x32 cells stacked every 32 pixels, and the second (x
        /// 256) holds 128x64 cells stacked every 64.
        /// </summary>
        public Vehicle(enVehicle _iType)
        {
            iSpeed = 1.0f;
            iViewRnd = 99;//出ない
            iType = _iType;
            iUse = false;
            iPos = Vector2.Zero;
            iAdd = new Vector2(1, 0);
            iSrc = Rectangle.Empty;
            iDst = Rectangle.Empty;
            if (iType == enVehicle.i01_Hikousen)
            {
                iSrc = new Rectangle(0, 0, 128, 32);
                iSpeed = 4;
                iViewRnd = 2;
            }
            if (iType == enVehicle.i02_Airplain)
            {
                iSrc = new Rectangle(0, 32, 128, 32);
                iSpeed = 8;
                iViewRnd = 3;
            }
            if (iType == enVehicle.i03_Ship)
            {
                iSrc = new Rectangle(0, 64, 128, 32);
                iSpeed = 3;
                iViewRnd = 4;
            }
            if (iType == enVehicle.i04_Whale)
            {
                iSrc = new Rectangle(0, 96, 128, 32);
                iSpeed = 2;
                iViewRnd = 30;
            }
            if (iType == enVehicle.i05_tanker)
            {
                iSrc = new Rectangle(0, 128, 128, 32);
                iSpeed = 4;
                iViewRnd = 3;
            }
            if (iType == enVehicle.i06_bighikosen)
            {
                iSrc = new Rectangle(0, 160, 128, 32);
                iSpeed = 3;
                iViewRnd = 4;
            }
            if (iType == enVehicle.i07_AirJet)
            {
                iSrc = new Rectangle(0, 192, 128, 32);
                iSpeed = 12;
                iViewRnd = 6;
            }
            if (iType == enVehicle.i08_ahiru)
            {
                iSrc = new Rectangle(0, 224, 128, 32);
                iSpeed = 2;
                iViewRnd = 150;
            }
            if (iType == enVehicle.i09_ship2)
            {
                iSrc = new Rectangle(0 + 256, 0, 128, 64);
                iSpeed = 4;
                iViewRnd = 4;
            }
            if (iType == enVehicle.i10_kame)
            {
                iSrc = new Rectangle(0 + 256, 64, 128, 64);
                iSpeed = 1;
                iViewRnd = 60;
            }
            if (iType == enVehicle.i11_airplane2)
            {
                iSrc = new Rectangle(0 + 256, 64 * 2, 128, 64);
                iSpeed = 10;
                iViewRnd = 6;
            }
            if (iType == enVehicle.i12_yacht)
            {
                iSrc = new Rectangle(0 + 256, 64 * 3, 128, 64);
                iSpeed = 3;
                iViewRnd = 2;
            }
        }

        public void iInit(Rectangle iAreaFull)
        {
            System.Random iRnd = new Random(Environment.TickCount);
            int y = 0;
            // The value is cast to float before dividing, so Next(20, 40) gives 2.0 to 3.9, and
            // the second division makes a factor of 0.20 to 0.39.
            float ch_X = (float)iRnd.Next(20, 40) / 10;
            ch_X = ch_X / 10;
            // Next(3) == 2 holds one time in three, so most vehicles move right.
            if (iRnd.Next(3) == 2)
            {
                ch_X = -ch_X;
            }
            // Speed per step is the factor times the type speed. Example: an airplane (speed 8)
            // with factor 0.3 moves 2.4 pixels, negative when heading left.
            iAdd = new Vector2(ch_X * iSpeed, 0);

            // Air types share a random height band, while water types use fixed offsets from the
            // bottom. Types without a case keep their previous iPos.
            switch (iType)
            {
                case enVehicle.i01_Hikousen://0戦
                case  enVehicle.i06_bighikosen://でっかい0戦
                    // The height falls between 200 and 263, since the upper bound of Next is
                    // excluded.
                    y = 200 + iRnd.Next(0, 64);
                    if (ch_X < 0)
                    {
                        // A leftward vehicle starts at the right edge of the area, and a rightward
                        // one starts 300 pixels left of the origin.
                        iPos = new Vector2(iAreaFull.Width, y);
                    }
                    else
                    {
                        iPos = new Vector2(-300, y);
                    }
                    break;
                case enVehicle.i02_Airplain://軍用機
                case enVehicle.i07_AirJet://ジェット
                case enVehicle.i11_airplane2://軍用機2
                    y = 200 + iRnd.Next(0, 64);
                    if (ch_X < 0)
                    {
                        iPos = new Vector2(iAreaFull.Width, y);
                    }
                    else
                    {
                        iPos = new Vector2(-300, y);
                    }
                    break;
                case enVehicle.i03_Ship://ふねー
                case enVehicle.i05_tanker://タンカー
                case enVehicle.i08_ahiru://あひる

                case enVehicle.i10_kame://かめ
                    // The blank line does not end the case group, so the duck and the turtle share
                    // the ship and tanker height, 90 above the bottom.
                    y = iAreaFull.Bottom - 90;
                    if (ch_X < 0)
                    {
                        iPos = new Vector2(iAreaFull.Width, y);
                    }
                    else
                    {
                        iPos = new Vector2(-300, y);
                    }
                    break;
                case enVehicle.i04_Whale://くじら
                    // The whale sits 75 above the bottom, and the large ship and the yacht both
                    // use 120.
                    y = iAreaFull.Bottom - 75;
                    if (ch_X < 0)
                    {
                        iPos = new Vector2(iAreaFull.Width, y);
                    }
                    else
                    {
                        iPos = new Vector2(-300, y);
                    }
                    break;
                case enVehicle.i09_ship2://大船
                    y = iAreaFull.Bottom - 120;
                    if (ch_X < 0)
                    {
                        iPos = new Vector2(iAreaFull.Width, y);
                    }
                    else
                    {
                        iPos = new Vector2(-300, y);
                    }
                    break;
                    
                case enVehicle.i12_yacht://ヨット
                    y = iAreaFull.Bottom - 120;
                    if (ch_X < 0)
                    {
                        iPos = new Vector2(iAreaFull.Width, y);
                    }
                    else
                    {
                        iPos = new Vector2(-300, y);
                    }
                    break;
            }
        }


    }
}
