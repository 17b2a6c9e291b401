/*
 * Plain data holders for screen parts, the player's state and medal record, blur trails, blinking
 * stars and clouds. Beyond setting defaults, they carry only two pieces of behaviour: Mydata.iInit
 * clears the medal record and iStars.iBlink steps a star's blink. Other code reads and writes
 * their public fields directly.
 */
namespace selnero
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// A screen part made of a type string, a destination rectangle and a counter pair; the
    /// parameterless form builds a disabled, empty part.
    /// </summary>
    public class CSParts
    {
        public Rectangle iRct;            //描画位置
        public string iType;           //種類
        public bool iEnabled;     //表示
        public int iActionLevel;
        public int iPlusMax;
        public int iPlusNow;
        /// <summary>
        /// Each instance seeds its own generator from the tick count at the moment it is
        /// constructed.
        /// </summary>
        public Random iRnd = new Random(Environment.TickCount);
        public int iChara;//S
        public int iCharaBk;//S
        public string iCharaStr;
        public CSParts()
        {
            iRct = Rectangle.Empty;            //描画位置
            iType = "";           //種類
            iEnabled = false;     //表示
        }
        /// <summary>
        /// Builds an enabled part whose counter starts at 0 with limit mx; chapos is stored both as
        /// the current value and as its backup, and the type string is copied into iCharaStr.
        /// </summary>
        public CSParts(string _iType, Rectangle _iRct, int mx,int chapos)
        {
            iRct = _iRct;            //描画位置
            iType = _iType;           //種類
            iEnabled = true;
            iPlusNow = 0;
            iPlusMax = mx;
            iChara = chapos;
            iCharaBk = iChara;
            iCharaStr = iType;
        }
    }

    /// <summary>
    /// 自分用のデータ
    /// </summary>
    public class Mydata
    {
        public Vector2 iCrowPos;
        public Vector2 iAdd;
        public Vector2 iAddDown;
        public bool iDown;
        public Vector2 iSize;
        public string iMode;
        public string NowBlockName = "";
        public Vector2 iWindAdd;

        public int NowBlockPattern;

        public Vector2 iPosMap = new Vector2();//インベーダーの実座標
        public Vector2 iPosMapAdd = new Vector2();//インベーダーの増加量
        public Vector2 iBlockPos = new Vector2();

        public float iBlockMinY;
        public int iCrowPtn;
        public bool iCrowRev;
        public bool iCrowFadeOut;
        public double iCrowAlpha = 1.57f;
        public int iDropCount;
        public int iMedalListLast;
        public int iMedalListNow;
        public List<int> iMedalCount = new List<int>();
        /// <summary>
        /// Fixed at 31 slots; the array is allocated here, but its rectangles start empty.
        /// </summary>
        public Rectangle[] iMedalPos = new Rectangle[31];
        public Rectangle iMedalNowRct = new Rectangle();
        public bool iMedalStamp;
        /// <summary>
        /// Resets only the medal count list and the stamp flag; positions, movement and the other
        /// medal fields keep their values.
        /// </summary>
        public void iInit() 
        {
            iMedalCount.Clear();
            iMedalStamp = false;
        }
    }
    /// <summary>
    /// ブラー用
    /// </summary>
    public class iBlurs
    {
        public Vector2 iPos;
        public float iAlpha;
        public float iTimeInit;
        public float iLimit;
        public iBlurs()
        {
            iPos = new Vector2();
            iAlpha = 1f;
        }
    }

    /// <summary>
    /// 星データ
    /// </summary>
    public class iStars
    {
        public Vector2 iPos;
        public Color iColor;
        public Rectangle iSrc;
        public float iAlpha;
        public float iAlphaMin;
        public bool iBlinkNow;
        /// <summary>
        /// Advances a blink that was started by setting iBlinkNow. Each call adds 0.1 to alpha.
        /// Once alpha passes 1 (for example, 0.95 becomes 1.05), it drops back to iAlphaMin and the
        /// blink stops until iBlinkNow is set again.
        /// </summary>
        public void iBlink()
        {
            if (!iBlinkNow) { return; }
            iAlpha += 0.1f;
            if (iAlpha > 1) {
                iAlpha = iAlphaMin;
                iBlinkNow = false;
            }
        }
    }

    /// <summary>
    /// 雲データ
    /// </summary>
    public class MyCloud
    {
        public Vector2 iPos;//表示位置
        public Vector2 iSpeed;//速度
        public float iSpeedAdd;//加算量
        public Rectangle iSrc;
        public string Key;
        public string KeySub;
        public int iNum;
        public bool iTopMost;
        public float iAlpha;
        /// <summary>
        /// Defaults point at the "kumo" texture with a 512-by-512 source at the origin, fully
        /// opaque, not top-most and at rest.
        /// </summary>
        public MyCloud()
        {
            iAlpha = 1f;
            iNum = 0;
            Key = "kumo";
            KeySub = "";
            iPos = new Vector2(0, 0);
            iSpeed = new Vector2(0, 0);
            iSrc = new Rectangle(0, 0, 512, 512);
            iTopMost = false;
        }
    }

}
