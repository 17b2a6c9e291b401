/*
 * Keeps a stack of GameScreen objects, runs game-wide services around them, and acts as the shared
 * hub that screens reach through their Mgr reference. Update walks the screens from top to bottom,
 * gives input to the first active one, renders the refraction strip, and advances the storage
 * request state machine in iFileLoops. Draw paints the screens from bottom to top and then adds
 * dark overlays for exiting screens or pending storage work. LoadContent fills the texture, font,
 * sound, song and effect dictionaries under short keys and builds the medal tables in iStageInit.
 * iStageCreate then draws the selected map into texMask and texMaskChip, fills lstMapItem, and
 * copies texMask into iColHit.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using selnero;
using selnero.GameDebug;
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
using Particles2DPipelineSample;

#endregion
namespace selnero
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Properties

        /// <summary>
        /// デバッグモード
        /// </summary>
        /// <value><c>true</c> if [debug command use]; otherwise, <c>false</c>.</value>
        public bool DebugCmdUse { get; set; }

        /// <summary>
        /// 学年コード取得
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public int iGradeGet(string s)
        {
            // Returns the grade's position in strGrade, so "D" gives 0 and "S" gives 4; a letter
            // that is not in the array gives -1.
            return Array.IndexOf(strGrade, s);
        }
        public string iGradeGet(int num)
        {
            // The inverse lookup: num must be 0 to 4, because indexing outside strGrade throws
            // IndexOutOfRangeException.
            return strGrade[num];
        }
        public string iLvGet(int num)
        {
            string strLevel = null;
            // Only 0, 1 and 2 map to labels; any other number falls through the switch and returns
            // null.
            switch (num)
            {
                case 0: strLevel = "EASY"; break;
                case 1: strLevel = "NORMAL"; break;
                case 2: strLevel = "HARD"; break;
            }
            return strLevel;
        }
        /// <summary>
        /// Gets the rectangle which bounds the entire screen, using
        /// screen-space coordinates. This is useful for creating fullscreen
        /// overlay effects such as fades and flashes.
        /// </summary>
        public Rectangle iAreaFull
        {
            get
            {
                // Rebuilt on every read from the current viewport, so it follows any change of
                // back-buffer size; UpdateWind, Draw overlays and iStageCreate's render-target
                // sizes all depend on it.
                return new Rectangle(0, 0,
                    GraphicsDevice.Viewport.Width,
                    GraphicsDevice.Viewport.Height);
            }
        }

        public float iCenter
        {
            get
            {
                // The division is done on ints before the float conversion, so an odd width rounds
                // down: a width of 1281 gives 640, not 640.5.
                return GraphicsDevice.Viewport.Width / 2;
            }
        }

        /// <summary>
        /// Shared progress and settings object. CallbackLoadGameData and CallbackDeleteData assign
        /// a new instance here, so other code should read it through this field rather than keep
        /// its own reference.
        /// </summary>
        public GameSaveData gData = new GameSaveData();

        #region メッセージ表示
        /// <summary>
        /// メッセージ出力
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="jpnMsg"></param>
        /// <param name="iCenterPos"></param>
        /// <param name="alpha"></param>
        public void iDrawMsg(SpriteBatch sb, string jpnMsg, Vector2 iCenterPos, float alpha)
        {
            // The source cell comes from iMsgGet and the destination is the same size, centred on
            // iCenterPos; for an unknown message the source is empty, so nothing visible is drawn.
            Rectangle SrcRct = iMsgGet(jpnMsg);
            Rectangle DstRct = new Rectangle(
            (int)iCenterPos.X - SrcRct.Width / 2
            , (int)iCenterPos.Y - SrcRct.Height / 2
            , SrcRct.Width
            , SrcRct.Height
            );
            // The "completed" key exists because LoadContent stores parts_completed under the text
            // after its last underscore; alpha scales Color.White, so 0 is invisible and 1 is
            // opaque.
            sb.Draw(iTex["completed"], DstRct, SrcRct, Color.White * alpha);
        }

        public Rectangle iMsgGet(string jpnMsg)
        {
            // The message's position in this array picks the 128-pixel row of the sheet, for
            // example "制覇" has index 3 and starts at Y 384.
            string[] s = new string[] { "ゲームオーバー", "クリア", "やったね", "制覇", "ギブアップ" };
            int ofX = 0;
            int Num = Array.IndexOf(s, jpnMsg);
            Rectangle SrcRct = default(Rectangle);
            // Japanese text lives in the right-hand 256-pixel column and every other language uses
            // the left column at X 0.
            if (gData.iLanguage == (int)GlobalsGame.EnumLanguage.日本語)
            {
                ofX = 256;
            }
            // A message that is not in the list leaves SrcRct as the default all-zero rectangle.
            if(Num>=0)
            SrcRct = new Rectangle(ofX,Num*128,256,128);
            return SrcRct;
        }
        #endregion

        public int iMiddle
        {
            get
            {
                // Integer division as in iCenter; iCenter and iMiddle together give the screen
                // centre used for storage messages in Draw.
                return GraphicsDevice.Viewport.Height / 2;
            }
        }

        /// <summary>
        /// One shared generator for stars, clouds, fireworks, wind and rndPerBun, seeded from the
        /// tick count so each run differs.
        /// </summary>
        public Random iRnd = new Random(Environment.TickCount);

        /// <summary>
        /// iResetMenu switches this to title or main when it rebuilds the screen stack.
        /// </summary>
        public ScreenMode iScreenMode = ScreenMode.open;
        /// <summary>
        /// 画面モード
        /// </summary>
        public enum ScreenMode
        {
            title,
            open,
            main,
            rank,
            close
        }

        /// <summary>
        /// ロードフラグ
        /// </summary>
        public enum eFlug
        {
            None,
            Try,
            Finish
        }

        /// <summary>
        /// Filled by LoadContent. Textures, fonts, effects and songs are keyed by the text after
        /// the last underscore of their asset name, and sounds by the name with its first three
        /// characters removed, e.g. "fire_3" or "ocean".
        /// </summary>
        public Dictionary<string, Snd> iSound = new Dictionary<string, Snd>();
        public Dictionary<string, Texture2D> iTex = new Dictionary<string, Texture2D>();
        public Dictionary<string, Song> iSong = new Dictionary<string, Song>();
        public Dictionary<string, Effect> iEffect = new Dictionary<string, Effect>();
        public Dictionary<string, SpriteFont> iFont = new Dictionary<string, SpriteFont>();
        public Mydata iData = new Mydata();

        /// <summary>
        /// Returns the Area (XNA.Rectangle)
        /// </summary>
        public Rectangle iAreaGame
        {
            get
            {
                // Fixed play-field rectangle, independent of the viewport; iStageInit passes it to
                // ComMap.iCreateMapSub for every map.
                return new Rectangle(330, 33, 679, 654);
            }
        }

        #endregion

        /// <summary>
        /// Order matters: a letter's index here is the grade index used in lstLevel and in the
        /// iStageInit medal table.
        /// </summary>
        internal string[] strGrade = new string[] { "D", "C", "B", "A", "S" };
        internal int MaxMap = 10;

        /// <summary>
        /// Container and file names opened by the load, save and delete callbacks.
        /// </summary>
        public string iSaveFilePath = "SelneRo_Beyond";
        public string iSaveFileName = "GameData.xml";

        #region Fields

        // Initialized when ScreenManager is added to the game object.
        public InputState input;
        public SpriteBatch spriteBatch;
        public Texture2D blankTexture;

        /// <summary>
        /// The last element is the topmost screen. screensToUpdate is a scratch copy rebuilt on
        /// each Update, so screens may add or remove others while being updated.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        public iMode iNowMode = iMode.iNone;
        public MyCloud[] iCloudPos;
        public List<iStars> iStar;
        bool blnFirstLoad = true;
        /// <summary>
        /// Indexed [level][grade][map]. The constructor sizes it from gData's Max values, and
        /// iStageInit fills map slots 1 to 10.
        /// </summary>
        public MyLevel[][][] lstLevel;
        public MyLevel iCurLevel;
        public Vehicle[] iVehicle;

        public RenderTarget2D texMask;
        public RenderTarget2D texMaskChip;

        public List<CSParts> lstMapItem;
        public CSParts iActiveAction;
        private Vector2 oldMouse = Vector2.Zero;
        private int oldMouseCnt;

        public GameStateManagementGame gsm;
        public GameComponent gcm;

        /// <summary>
        /// Set in Initialize; AddScreen and RemoveScreen only load or unload screen content once
        /// this is true.
        /// </summary>
        bool isInitialized;
        bool traceEnabled;

        #endregion

        #region Properties

        public Color[] NowBlockColor = new Color[1024];
        public Vector4 NowBlockSize = Vector4.Zero;

        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// Initialize resets this to false.
        /// </summary>
        public bool TraningMode = false;

        #endregion

        #region Initialization
        /// <summary>
        /// Eleven burst systems (indices 0 to 10) created in the constructor; evLostEvent picks one
        /// by index.
        /// </summary>
        public ParticleSystem[] PsFireWorks;
        public ParticleSystem PSFireSmoke;
        public ParticleSystem PSFireBall;
        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            // Registers the particle systems as separate game components, so the game updates and
            // draws them itself, outside this manager's Draw.
            DebugCmdUse = false;
            // No gestures are read until AddScreen copies the gestures of the first added screen.
            TouchPanel.EnabledGestures = GestureType.None;
            input = new InputState(game);

            // Bounds are inclusive, hence the +1 on each dimension. iStageInit writes map indices
            // 1 to 10 for grades 0 to 4, so this sizing relies on Max02Map being at least 10 and
            // Max01Grade at least 4.
            lstLevel = new MyLevel[gData.Max00Level + 1][][];
            for (int c1 = 0; c1 <= gData.Max00Level; c1++)
            {
                lstLevel[c1] = new MyLevel[gData.Max01Grade + 1][];
                for (int c2 = 0; c2 <= gData.Max01Grade; c2++)
                {
                    lstLevel[c1][c2] = new MyLevel[gData.Max02Map + 1];
                }
            }

            iStar = new List<iStars>();
            iStar.Clear();

            // sw = 10 gives systems 0 to 10, and the "00" format yields asset names from
            // fireworks/xml_fireworks00 to fireworks/xml_fireworks10.
            int sw = 10;
            PsFireWorks = new ParticleSystem[sw + 1];
            for (int c1 = 0; c1 <= sw; c1++)
            {
                PsFireWorks[c1] = new ParticleSystem(game, "fireworks/xml_fireworks" + c1.ToString("00"));
                // Components with a higher DrawOrder are drawn later, so bursts at 200 appear over
                // the smoke and fireballs at 100.
                PsFireWorks[c1].DrawOrder = 200;
                game.Components.Add(PsFireWorks[c1]);
            }
            
            PSFireSmoke = new ParticleSystem(game, "fireworks/xml_firesmoke");
            PSFireSmoke.DrawOrder = 100;
            game.Components.Add(PSFireSmoke);

            PSFireBall = new ParticleSystem(game, "fireworks/xml_fireball");
            PSFireBall.DrawOrder = 100;
            // When the fireball system raises this event, evLostEvent gets the particle's tag and
            // position; SetFireworks tags one particle per column with "f-" and a pattern number.
            PSFireBall.evLostEvent += new iEventParticle(evLostEvent);
            game.Components.Add(PSFireBall);


        }
        /// <summary>
        /// Adds cnt stars, each using one of 16 7×7 cells laid out 4 across with an 8-pixel stride
        /// and a 1-pixel border. Example: 6 gives column 2, row 1, so the source is (17, 9, 7, 7).
        /// Positions are random within 1280 by 740.
        /// </summary>
        public void iStarAdd(int cnt)
        {
            for (int c1 = 0; c1 < cnt; c1++)
            {
                int iStarNow = iRnd.Next(0, 16);
                int maxX = 4;
                int couX = 0;
                int couY = 0;
                couX = iStarNow % maxX;
                couY = iStarNow / maxX;
                Rectangle iSrc = new Rectangle(1 + couX * 8, 1 + couY * 8, 7, 7);
                iStar.Add(new iStars
                {
                    iColor = Color.White,
                    iAlpha = .9f,
                    iAlphaMin = 0.7f,
                    iSrc = iSrc,
                    iPos = new Vector2(RandomBetween(0f, 1280f), RandomBetween(0, 740f)),
                });
            }
        }

        /// <summary>
        /// Only tags containing "f" start a burst. A tag with no dash, or a second part of 99,
        /// picks a random system. Next(0, Length + 1) yields 0 to 11 and 11 is clamped to 10, so
        /// system 10 gets two of the twelve outcomes. "f-3" uses system 3.
        /// </summary>
        private void evLostEvent(string Tag, Vector2 Pos)
        {
            if (Tag.Contains("f"))
            {

                string[] tags = Tag.Split('-');
                int j;
                if (tags.Length == 1)
                {
                    j = iRnd.Next(0, PsFireWorks.Length + 1);
                }
                else
                {
                    j = int.Parse(tags[1]);
                    if (j == 99) j = iRnd.Next(0, PsFireWorks.Length + 1);
                }
                if (j >= PsFireWorks.Length) j = PsFireWorks.Length - 1;
                // The base palette is White and RosyBrown. Each else-if branch is a separate
                // 1-in-3 roll, taken only if the ones before it failed, so about 1/3, 2/9, 4/27
                // and 8/81 of bursts get the four alternative palettes.
                Color[] cols = new Color[] { Color.White, Color.RosyBrown };
                if (rndPerBun(3))
                {
                    cols = new Color[] { Color.White, new Color(255, 200, 200), new Color(200, 255, 120) };
                }
                else if (rndPerBun(3))
                {
                    cols = new Color[] { Color.White, new Color(255, 255, 200), new Color(200, 200, 255) };
                }
                else if (rndPerBun(3))
                {
                    cols = new Color[] { new Color(iRnd.Next(100, 200), iRnd.Next(100, 200), iRnd.Next(100, 200)), new Color(255, 255, iRnd.Next(100, 200)) };
                }
                else if (rndPerBun(3))
                {
                    cols = new Color[] { new Color(iRnd.Next(200, 255), iRnd.Next(100, 200), iRnd.Next(100, 200)), new Color(255, 255, iRnd.Next(100, 255)) };
                }
                // These rolls are independent and each overwrites only the last colour, so the
                // latest successful roll wins; for example, if both Yellow and Black hit, the
                // burst ends with Black.
                if (rndPerBun(5))
                {
                    cols[cols.Length - 1] = Color.Yellow;
                }
                if (rndPerBun(5))
                {
                    cols[cols.Length - 1] = Color.Blue;
                }
                if (rndPerBun(5))
                {
                    cols[cols.Length - 1] = Color.Cyan;
                }
                if (rndPerBun(8))
                {
                    cols[cols.Length - 1] = Color.Orange;
                }
                if (rndPerBun(5))
                {
                    cols[cols.Length - 1] = Color.Red;
                }
                if (rndPerBun(6))
                {
                    cols[cols.Length - 1] = Color.DarkRed;
                }
                if (rndPerBun(8))
                {
                    cols[cols.Length - 1] = Color.Black;
                }
                // The burst and a white smoke puff start at the lost particle's position with no
                // velocity, each with a random scale between 0.6 and 1.
                PsFireWorks[j].AddParticles("", Pos, Vector2.Zero, RandomBetween(.6f, 1f), 1, 1.0f, cols);
                PSFireSmoke.AddParticles("", Pos, Vector2.Zero, RandomBetween(.6f, 1f), 1, 1.0f, new Color[] { Color.White });

                // The system index picks the sound family: 0–1 use fire_, 2–3 firew_, 4 and above
                // fireb_. These names match the sound keys built in LoadContent.
                if (j == 0 || j == 1)
                {
                    //花火
                    curNumf++;
                    // Each family has its own counter that cycles 1 to 5. The counters start at 0,
                    // so the first call plays variant 1 and the sixth plays variant 1 again.
                    if (curNumf > 5) curNumf = 1;
                    iPlay("fire_" + curNumf.ToString("0"));

                }
                else if (j == 2 || j == 3)
                {
                    //線香花火
                    curNumw++;
                    if (curNumw > 5) curNumw = 1;
                    iPlay("firew_" + curNumw.ToString("0"));
                }
                else if (j >= 4)
                {
                    //爆弾
                    curNumb++;
                    if (curNumb > 5) curNumb = 1;
                    iPlay("fireb_" + curNumb.ToString("0"));
                }
            }
        }
        /// <summary>
        /// 番号からパレットの色（パレットの長さで一周する）
        /// </summary>
        public Color iColorPalleteFromInt(int num)
        {
            // Wraps with the palette length of 7, so 9 gives index 2 (Yellow). C# % keeps the sign
            // of num, so num must not be negative.
            Color[] pallete = { Color.Red, Color.Orange, Color.Yellow, Color.GreenYellow, Color.Cyan, Color.SkyBlue, Color.Violet };
            return pallete[num % pallete.Length];
        }

        public float RandomBetween(float min, float max)
        {
            // Linear interpolation, giving a value from min up to but not including max; if min is
            // greater than max, the result lies between them the other way round.
            return min + (float)iRnd.NextDouble() * (max - min);
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            // In XNA, DrawableGameComponent.Initialize calls LoadContent, so LoadContent runs
            // before isInitialized is true. Screens added before that point get their content from
            // LoadContent's own loop.
            base.Initialize();


            isInitialized = true;
            TraningMode = false;
        }
        /// <summary>
        /// Round-robin counters for the three burst sound families used in evLostEvent.
        /// </summary>
        private int curNumf = 0;
        private int curNumb = 0;
        private int curNumw = 0;

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // The order here matters. Dictionaries must be filled before the screens load and
            // before iStageInit, and vehicles and language setup come before iNowMode reaches
            // iGameInit.
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            // A 1×1 white texture that FadeBackBufferToBlack stretches and tints.
            blankTexture = new Texture2D(GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
            Color[] colorArray = new Color[1];
            for (int i = 0; i < colorArray.Length; i++) colorArray[i] = Color.White;

            // 1pixel Data Create
            blankTexture.SetData(colorArray);

            // Entries below are added with Dictionary.Add, which throws on a repeated key, so
            // names in each list must stay unique after their prefix is stripped.
            iSong.Clear();
            iSound.Clear();
            iTex.Clear();

            // 25 cloud slots; ResetCloud and CloudVolumeSet overwrite their contents for each
            // stage.
            iCloudPos = new MyCloud[4 * 6 + 1];
            ResetCloud();

            #region フォントコンテンツ
            // Stored under "MSG" and "ARIAL", the keys that the drawing helpers read.
            string[] fntName = { "Font_MSG", "Font_ARIAL" };
            for (int c1 = 0; c1 < fntName.Length; c1++)
            {
                SpriteFont tmpFont;
                tmpFont = content.Load<SpriteFont>("Fonts/" + fntName[c1]);
                string[] tmp2 = fntName[c1].Split('_');
                iFont.Add(tmp2[tmp2.Length - 1], tmpFont);
            }
            #endregion
            #region Textureコンテンツ
            // Each texture is keyed by the text after its last underscore, e.g. parts_landscape
            // becomes "landscape", which is how iTex["chip"], iTex["font"] and similar lookups
            // resolve.
            string[] texName = { "parts_landscape", "parts_star01", "parts_yajirusi", "parts_font"
                               , "parts_score", "parts_wave", "parts_help01", "parts_paper01" 
                               , "parts_moon", "parts_pochan", "parts_baobabu", "parts_help02"
                               , "parts_help03", "parts_Description", "parts_clear", "parts_controller"
                               , "parts_column", "parts_kiwaku", "parts_kanban", "parts_bomb","parts_luckyfooter"
                               ,"parts_luckymark","parts_blank","parts_chara","parts_board","parts_block01"
                               ,"parts_block02","parts_block03","parts_block04","parts_line","parts_chip"
                               ,"parts_grade","parts_vehicle","parts_completed","parts_title","parts_kumo"
                               ,"parts_sea","parts_sky","parts_waku","parts_stars","parts_cup"
                               };
            foreach (string s in texName)
            {
                Texture2D tmpTex;
                tmpTex = content.Load<Texture2D>("Textures/" + s);
                string[] tmp2 = s.Split('_');
                iTex.Add(tmp2[tmp2.Length - 1], tmpTex);
            }
            #endregion
            #region エフェクトコンテンツ
            // Stored as "refraction" for DrawRefractGlacier.
            string[] effName = { "fx_refraction" };
            foreach (string s in effName)
            {
                Effect tmpEff;
                tmpEff = content.Load<Effect>("Effects/" + s);
                string[] tmp2 = s.Split('_');
                iEffect.Add(tmp2[tmp2.Length - 1], tmpEff);
            }
            #endregion
            #region サウンドコンテンツ

            // The content asset loaded is named from only the first two underscore parts, so
            // se_fire_1 to se_fire_5 all load Sounds/se_fire. The dictionary key keeps the suffix
            // (fire_1 … fire_5), and each entry gets its own playback instance.
            string[] sndName = { "se_fire_1","se_fire_2","se_fire_3","se_fire_4","se_fire_5"
            ,"se_firew_1","se_firew_2","se_firew_3","se_firew_4","se_firew_5"
            ,"se_fireb_1","se_fireb_2","se_fireb_3","se_fireb_4","se_fireb_5"
            ,"se_firepyu_1","se_firepyu_2","se_firepyu_3","se_firepyu_4","se_firepyu_5"
            ,"se_fireball_1","se_fireball_2","se_fireball_3","se_fireball_4","se_fireball_5"
                               , "se_clear2", "se_piyon", "se_kiteki", "se_tree", "se_kamome", "se_bomb"
                               , "se_mejiro", "se_slide", "se_fan", "se_push", "se_updw", "se_clear"
                               , "se_ka", "se_dosun", "se_pi", "se_wind", "se_broke", "se_bocha", "se_hyuu"
                               , "se_ocean","se_plus","se_pointup" };
            foreach (string s in sndName)
            {
                Snd tmpSnd = new Snd();
                string[] tmp2 = s.Split('_');
                string tmp3 = s.Substring(3);
                tmpSnd.iName = tmp2[0] + "_" + tmp2[1];
                tmpSnd.soundeffect = content.Load<SoundEffect>("Sounds/" + tmpSnd.iName);
                tmpSnd.seIns = tmpSnd.soundeffect.CreateInstance();
                // Only the "ocean" instance loops; iResetMenu starts it with iPlayLoop.
                if (tmp3 == "ocean")
                {
                    tmpSnd.seIns.IsLooped = true;
                }
                else
                {
                    tmpSnd.seIns.IsLooped = false;
                }
                tmpSnd.listener = new AudioListener();
                // Starting volume only; iPlay, iPlayLoop and iPlayPitch set it to gData.VolumeSE
                // before each play.
                tmpSnd.seIns.Volume = .3f;
                tmpSnd.emitter = new AudioEmitter();
                iSound.Add(tmp3, tmpSnd);
            }
            #endregion

            #region 音楽コンテンツ
            string[] msName = { "ms_stage", "ms_ending", "ms_end01", "ms_end02", "ms_end03", "ms_over" };
            foreach (string s in msName)
            {
                Song song = content.Load<Song>("Songs/" + s);
                string[] tmp2 = s.Split('_');
                iSong.Add(tmp2[tmp2.Length - 1], song);
            }
            #endregion

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                // Gives screens added before the device existed their content now.
                screen.LoadContent();
            }

            // The list starts with the enum's default value, followed by the named vehicles, so
            // iVehicle has one entry per element here.
            enVehicle[] eVal = { default(enVehicle), enVehicle.i02_Airplain
                                   , enVehicle.i03_Ship, enVehicle.i04_Whale
                                   , enVehicle.i05_tanker, enVehicle.i06_bighikosen,
                                   enVehicle.i07_AirJet,enVehicle.i08_ahiru,
                                   enVehicle.i09_ship2,enVehicle.i10_kame,
                                   enVehicle.i11_airplane2,enVehicle.i12_yacht   
                                    };

            iVehicle = new Vehicle[eVal.Length];
            for (int c1 = 0; c1 < eVal.Length; c1++)
            {
                iVehicle[c1] = new Vehicle(eVal[c1]);
            }

            // The mode reads iLoading while the language dictionary and the medal tables are
            // built, then iGameInit once both are done.
            iNowMode = iMode.iLoading;

            iLanguageInit();

            iStageInit();

            iNowMode = iMode.iGameInit;

        }

        public void ResetCloud()
        {
            // Rebuilds every cloud slot with random values. About one cloud in three is top-most
            // and uses patterns 8–15 instead of 0–7; the source rectangle that counts is the one
            // from iGetCloudParts. Speed starts at zero and is set later by UpdateWind.
            Random r = iRnd;
            for (int c1 = 0; c1 < iCloudPos.Length; c1++)
            {
                iCloudPos[c1] = new MyCloud();
                iCloudPos[c1].iNum = 0;
                iCloudPos[c1].iSrc = new Rectangle(r.Next(0, 4) * 513, 1, 512, 255);
                if (r.Next(0, 3) == 2)
                {
                    iCloudPos[c1].iSrc = new Rectangle(r.Next(0, 2) * 513, 256, 512, 255);
                }
                int iPtn = r.Next(0, 8);
                float fAdd = ((float)r.Next(-10, 10)) / 100;
                float xPos = r.Next(-512, 1280);
                float yPos = r.Next(-200, 500);
                if (r.Next(0, 3) == 1)
                {
                    iCloudPos[c1].iTopMost = true;
                }
                else
                {
                    iCloudPos[c1].iTopMost = false;
                }
                if (iCloudPos[c1].iTopMost)
                {
                    iPtn = r.Next(8, 16);
                }
                // With 4 columns of 512×256 cells, pattern 9 gives column 1, row 2, i.e. (512,
                // 512, 512, 256).
                iCloudPos[c1].iSrc = iGetCloudParts(iPtn, 4, 512, 256);
                iCloudPos[c1].iPos = new Vector2(xPos, yPos);
                iCloudPos[c1].iSpeed = new Vector2(0, 0);
            }
        }

        public Rectangle iGetCloudParts(int num, int xMax, int w, int h)
        {
            // Grid lookup with no border: a cell's column is num modulo xMax and its row is num
            // divided by xMax.
            Rectangle rtn;
            int maxX = xMax;
            int couX = 0;
            int couY = 0;
            couX = num % maxX;
            couY = num / maxX;
            rtn = new Rectangle(couX * (w), couY * (h), w, h);
            return rtn;
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content. A copy is walked, because the
            // logo's unload resets the screens.
            foreach (GameScreen screen in GetScreens())
            {
                screen.UnloadContent();
            }
        }

        /// <summary>
        /// 確率処理関数
        /// </summary>
        /// <param name="KakuritsuBun">分子</param>
        /// <returns>true:発生false:発生せず</returns>
        public bool rndPerBun(int KakuritsuBun)
        {
            // Returns true with a 1-in-KakuritsuBun chance: with 3, Next(0, 3) yields 0, 1 or 2,
            // and only 0 succeeds. A value of 1 always succeeds, and 0 or a negative value never
            // does.
            if (KakuritsuBun <= 0)
            {
                return false;
            }
            int iNum = iRnd.Next(0, KakuritsuBun);
            return ((iNum == 0));
        }

        #endregion
        public void iTimeClear()
        {
            // Clears the paused total, so TTM_Total again equals the game's full running time.
            isPauseTimes = 0;
        }
        public double TTM_Total()
        {
            // Running time in milliseconds with paused time subtracted. FinalGameTime is only set
            // in Update, so this must not be called before the first Update.
            return FinalGameTime.TotalGameTime.TotalMilliseconds - isPauseTimes;
        }
        public float TTM_One()
        {
            if (isPause) return 0;
            // Returns the Milliseconds component of the frame time (an int from 0 to 999), not
            // TotalMilliseconds; a 16.67 ms frame gives 16. It returns 0 while paused.
            return FinalGameTime.ElapsedGameTime.Milliseconds;
        }
        private GameTime FinalGameTime;
        public RenderTarget2D texBack;

        public bool isPause;
        public double isPauseTimes;
        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {


            // Both branches store the frame time; only a paused frame also adds its length to
            // isPauseTimes, which TTM_Total subtracts.
            if (!isPause)
            {

                FinalGameTime = gameTime;
            }
            else
            {
                FinalGameTime = gameTime;
                isPauseTimes += gameTime.ElapsedGameTime.TotalMilliseconds;
            }


            // Read the keyboard and gamepad.
            input.Update(gameTime);

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // When the game window is inactive, this starts true, so no screen receives input this
            // frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Taking screens from the end of the copy visits them from topmost to bottommost,
                // so focus and covering pass downward.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
            // Print debug trace?
            if (traceEnabled)
                TraceScreens();



            // The refraction strip is rendered during Update, not Draw, so texBack is ready before
            // screens draw it.
            DrawRefractGlacier(gameTime);


            // Advances the pending load, save or delete request by at most one state per frame.
            iFileLoops();

        }

        /// <summary>
        /// Counters for upcoming stages: iNxtWindZero forces calm wind in iStageWindChange, and
        /// iNxtCrowHighSpeed doubles speed in iStageCrowSpeedChange; each use decrements its
        /// counter.
        /// </summary>
        public int iNxtWindZero = 0;
        public int iNxtCrowHighSpeed = 0;
        public void UpdateWind()
        {
            // Moves each cloud by the stage wind times its own iSpeedAdd factor. A cloud that
            // would pass more than 512 pixels beyond the left edge jumps to the right edge, and
            // one passing the right edge jumps to 512 pixels left of the screen, so the 512-wide
            // cloud re-enters from off-screen. On a wrap frame the cloud does not move.
            if (iCurLevel == null) return;
            for (int c1 = 0; c1 < iCloudPos.Length; c1++)
            {
                iCloudPos[c1].iSpeed = new Vector2(iCurLevel.iWinds, 0);
                if ((iCloudPos[c1].iPos + iCloudPos[c1].iSpeed).X < iAreaFull.Left - 512)
                {
                    iCloudPos[c1].iPos.X = iAreaFull.Right + 0;
                }
                else if ((iCloudPos[c1].iPos + iCloudPos[c1].iSpeed).X > (iAreaFull.Right))
                {
                    iCloudPos[c1].iPos.X = iAreaFull.Left - 512;
                }
                else
                {
                    iCloudPos[c1].iPos += iCloudPos[c1].iSpeed * new Vector2(iCloudPos[c1].iSpeedAdd, 1);
                }
            }
        }
        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            // Collects the type name of each screen in stack order.
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }



        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Screens are drawn bottom to top. If any non-hidden screen is exiting, a 0.9 black
            // veil is drawn over everything once all screens are done.
            bool isCovered = false;
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    if (screen.IsExiting)
                    {
                        isCovered = true;
                    }

                    screen.Draw(gameTime);
                }
            }
            // The overlays use the shared spriteBatch in their own Begin/End, after every screen
            // has finished drawing.
            spriteBatch.Begin();
            if (isCovered)
            {
                spriteBatch.Draw(iTex["blank"], iAreaFull, Color.Black * 0.9f);
            }

            // Any pending storage request adds a 0.8 black veil on top, which stacks with the
            // exiting-screen veil, plus a status message.
            if (iRequest != eRequest.iNone)
            {
                spriteBatch.Draw(iTex["blank"], iAreaFull, Color.Black * 0.8f);
                if (iRequest == eRequest.iLoadBegin || iRequest == eRequest.iLoad)
                {
                    // Each text starts with "_", so its button code is empty, no icon is drawn,
                    // and only the translated lines are stacked at the screen centre.
                    iDrawButtonNavi(spriteBatch
                        , new Vector2(iCenter, iMiddle)
                        , new string[] { "_ロード中・・・", "_(デバイスを抜かないで下さい)" }
                        , new float[] { 1f, 1f }, iNaviViewStyle.Tate);
                }
                else if (iRequest == eRequest.iSave || iRequest == eRequest.iSaveBegin)
                {
                    iDrawButtonNavi(spriteBatch
                        , new Vector2(iCenter, iMiddle)
                        , new string[] { "_セーブ中・・・", "_(デバイスを抜かないで下さい)" }
                        , new float[] { 1f, 1f }, iNaviViewStyle.Tate);
                }
                else
                {
                    iDrawButtonNavi(spriteBatch
                        , new Vector2(iCenter, iMiddle)
                        , new string[] { "_お待ち下さい・・・", "_(デバイスを抜かないで下さい)" }
                        , new float[] { 1f, 1f }, iNaviViewStyle.Tate);
                }


            }
            spriteBatch.End();
        }
        #endregion




        public enum iNaviViewStyle
        {
            Yoko,
            Tate,
        }
        /// <summary>
        /// Defaults to the horizontal layout.
        /// </summary>
        public void iDrawButtonNavi(SpriteBatch sb, Vector2 iPos, string[] iText, float[] iAlpha)
        {
            iDrawButtonNavi(sb, iPos, iText, iAlpha, iNaviViewStyle.Yoko);
        }
        /// <summary>
        /// Each entry is "code_key": the code selects a controller icon and the key is translated
        /// through CsLanguage.getLanguage. Entries that do not split into exactly two parts are
        /// skipped for both sizing and drawing. iAlpha must have at least as many elements as
        /// iText.
        /// </summary>
        public void iDrawButtonNavi(SpriteBatch sb, Vector2 iPos, string[] iText, float[] iAlpha, iNaviViewStyle istyle)
        {
            Vector2 iXY = iPos;
            int iSpaceX = 30;
            int iSpaceY = 4;
            // The total width is 48 pixels of icon per entry plus each translated text width; Tate
            // uses only the widest text.
            float iTextLen = iText.Length * 48;
            float maxLen = 0;
            for (int c1 = 0; c1 < iText.Length; c1++)
            {
                string[] tmp = iText[c1].Split('_');
                if (tmp.Length == 2)
                {
                    string tX = CsLanguage.getLanguage(tmp[1]);
                    float tLen = iFont["MSG"].MeasureString(tX).X;
                    iTextLen += tLen;
                    if (tLen > maxLen) maxLen = tLen;
                }
            }
            if (istyle == iNaviViewStyle.Yoko)
            {
                // Moves left by half the total width plus half of the gaps between entries, so the
                // row is centred on iPos.X.
                iXY.X = iXY.X - iTextLen / 2 - (iSpaceX) * (iText.Length - 1) / 2 - (iSpaceY) * (iText.Length - 1) / 2;
            }
            if (istyle == iNaviViewStyle.Tate)
            {
                // Vertical layout: text starts 32 pixels right of the centre minus half the widest
                // line, and icons sit 64 pixels left of the text.
                iXY.X = iXY.X - maxLen / 2 + 32;
            }
            for (int c1 = 0; c1 < iText.Length; c1++)
            {
                string[] tmp = iText[c1].Split('_');
                if (tmp.Length == 2)
                {
                    string iTxt = CsLanguage.getLanguage(tmp[1]);

                    string iTexCode = "ABXYRL+rl12bs";
                    // Position in the code string selects a 64-pixel icon on a 65-pixel stride,
                    // e.g. "Y" is 3 and starts at X 196. string.IndexOf("") returns 0, which is
                    // why an empty code is ruled out separately.
                    int iNum = iTexCode.IndexOf(tmp[0]);
                    if (iNum >= 0 && tmp[0] != "")
                    {
                        Rectangle tmpRct = default(Rectangle);
                        if (istyle == iNaviViewStyle.Yoko)
                        {
                            tmpRct = new Rectangle((int)iXY.X, (int)iXY.Y, 48, 48);
                        }
                        if (istyle == iNaviViewStyle.Tate)
                        {
                            tmpRct = new Rectangle((int)iXY.X - 64, (int)iXY.Y, 48, 48);
                        }
                        sb.Draw(iTex["controller"], tmpRct, new Rectangle(1 + 65 * iNum, (0 + 1), 64, 64), Color.White * iAlpha[c1]);
                    }

                    if (istyle == iNaviViewStyle.Yoko)
                    {
                        iXY.X = iXY.X + 48 + iSpaceY;
                    }
                    // A black copy 1 pixel right and 1 down acts as a drop shadow under the tinted
                    // text.
                    sb.DrawString(iFont["MSG"], iTxt, (iXY) + new Vector2(1, 7), Color.Black);
                    sb.DrawString(iFont["MSG"], iTxt, (iXY) + new Vector2(0, 6), Color.White * iAlpha[c1]);
                    if (istyle == iNaviViewStyle.Yoko)
                    {
                        // Advances past the text and a 30-pixel gap; the icon's 48 + 4 pixels were
                        // already added before the text was drawn.
                        iXY.X = iXY.X + iFont["MSG"].MeasureString(iTxt).X + iSpaceX;
                    }
                    if (istyle == iNaviViewStyle.Tate)
                    {
                        // Each entry gets a 48-pixel row.
                        iXY.Y = iXY.Y + 48;
                    }
                }
            }
        }

        public enum iAlignStyle
        {
            Left,
            Center,
            Right
        }
        public void iDrawHelpExplan(SpriteBatch sb, Vector2 iPos, string[] iText, float[] iAlpha)
        {
            // Defaults to centre alignment.
            iDrawHelpExplan(sb, iPos, iText, iAlpha, iAlignStyle.Center);
        }
        /// <summary>
        /// Draws help lines at 0.8 scale, with an optional icon to the left of each line. Alignment
        /// uses only the widest line, so shorter lines share its left edge. iAlpha must match iText
        /// in length.
        /// </summary>
        public void iDrawHelpExplan(SpriteBatch sb, Vector2 iPos, string[] iText, float[] iAlpha, iAlignStyle iAlign)
        {
            Vector2 iXY = iPos;
            float iMinusScale = 0.8f;
            float iTextLen = iText.Length * 48;
            float maxLen = 0;
            for (int c1 = 0; c1 < iText.Length; c1++)
            {
                string[] tmp = iText[c1].Split('_');
                if (tmp.Length == 2)
                {
                    string tX = CsLanguage.getLanguage(tmp[1]);
                    float tLen = iFont["MSG"].MeasureString(tX).X * iMinusScale;
                    iTextLen += tLen;
                    if (tLen > maxLen) maxLen = tLen;
                }
            }
            switch (iAlign)
            {
                case iAlignStyle.Center:
                    iXY.X = iXY.X - maxLen / 2;
                    break;
                case iAlignStyle.Right:
                    iXY.X = iXY.X - maxLen;
                    break;
                case iAlignStyle.Left:
                    break;
            }

            for (int c1 = 0; c1 < iText.Length; c1++)
            {
                string iTexType = null;
                string[] tmp = iText[c1].Split('_');
                int iBlkNum = 0;
                int iCtlNum = 0;
                Rectangle tmpRct = default(Rectangle);
                if (tmp.Length == 2)
                {
                    //ブロック内のチップを抽出
                    string iTxt = CsLanguage.getLanguage(tmp[1]);
                    // The substring starts at (length − 1) − position of "chip", which picks the
                    // final character when the code starts with "chip": "chip3" gives start 4 and
                    // block 3.
                    if (tmp[0].IndexOf("chip") > -1)
                    {
                        iTexType = "chip";
                        iBlkNum = int.Parse(tmp[0].Substring((tmp[0].Length - 1) - tmp[0].IndexOf("chip")));
                    }
                    else if (tmp[0].IndexOf("controller") > -1)
                    {
                        iTexType = "controller";
                        // Same rule as for chips: "controllerA" has length 11 and starts at index
                        // 10, giving "A", which the code string maps to icon 0.
                        string iBtnName = tmp[0].Substring((tmp[0].Length - 1) - tmp[0].IndexOf("controller"));
                        string iTexCode = "ABXYRL+rl12bs";
                        iCtlNum = iTexCode.IndexOf(iBtnName);
                    }
                    else
                    {
                        // Any other code is used as the texture key itself; of those, only
                        // "baobabu" draws an icon, and the rest show text only.
                        iTexType = tmp[0];
                    }
                    switch (iTexType)
                    {
                        case "baobabu":
                            tmpRct = new Rectangle((int)iXY.X - (int)(42 * iMinusScale), (int)iXY.Y + 8, (int)(32 * iMinusScale), (int)(32 * iMinusScale));
                            sb.Draw(iTex[iTexType], tmpRct, new Rectangle(0, 0, 32, 32), Color.White * iAlpha[c1]);
                            break;
                        case "chip":
                            tmpRct = new Rectangle((int)iXY.X - (int)(42 * iMinusScale), (int)iXY.Y + 8, (int)(32 * iMinusScale), (int)(32 * iMinusScale));
                            // Chip rows use a 33-pixel stride with a 1-pixel border, so block 3
                            // starts at Y 100.
                            sb.Draw(iTex[iTexType], tmpRct, new Rectangle(0, (0 + 1) + iBlkNum * 33, 32, 32), Color.White * iAlpha[c1]);
                            break;
                        case "controller":
                            tmpRct = new Rectangle((int)iXY.X - (int)(42 * iMinusScale), (int)iXY.Y + 6, (int)(38 * iMinusScale), (int)(38 * iMinusScale));
                            sb.Draw(iTex[iTexType], tmpRct, new Rectangle(1 + 65 * iCtlNum, (0 + 1), 64, 64), Color.White * iAlpha[c1]);
                            break;
                    }
                    sb.DrawString(iFont["MSG"], iTxt, (iXY) + new Vector2(00, 6), Color.SaddleBrown * iAlpha[c1], 0, new Vector2(0, 0), iMinusScale, SpriteEffects.None, 0);
                    // The line height is 36 × 0.8 = 28.8, truncated to 28 pixels.
                    iXY.Y = iXY.Y + (int)(36 * iMinusScale);
                }
            }
        }
        private void DrawRefractGlacier(GameTime gameTime)
        {
            // The 1024×64 target is created on the first call, and that frame always renders.
            // Later frames skip when the Milliseconds part of the total game time is even.
            if (texBack == null)
            {
                texBack = new RenderTarget2D(GraphicsDevice, 1024, 64);
            }
            else
            {
                if (gameTime.TotalGameTime.Milliseconds % 2 == 0)
                {
                    return;
                }
            }
            // The current targets are saved and restored afterwards, so this off-screen pass does
            // not disturb whatever the frame had bound.
            RenderTargetBinding[] SetTgts = GraphicsDevice.GetRenderTargets();
            GraphicsDevice.SetRenderTarget(texBack);
            // The scroll offset follows MoveInCircle, so the displacement drifts around a circle
            // instead of moving one way.
            iEffect["refraction"].Parameters["DisplacementScroll"].SetValue(MoveInCircle(gameTime, 0.01f));
            // The wave texture goes into slot 1, beside the sprite texture that SpriteBatch places
            // in slot 0, for the custom effect passed to Begin.
            GraphicsDevice.Textures[1] = iTex["wave"];
            // A new SpriteBatch is created on each call, separate from the shared spriteBatch, and
            // disposed once drawn.
            SpriteBatch sb = new SpriteBatch(GraphicsDevice);
            sb.Begin(SpriteSortMode.Deferred, null, null, null, null, iEffect["refraction"]);
            // Stretches the 1008×48 interior of the sea texture, skipping an 8-pixel margin, over
            // the whole 1024×64 target with an aquamarine tint.
            sb.Draw(iTex["sea"], new Rectangle(0, 0, 1024, 64),new Rectangle(8, 8, 1008, 48), Color.Aquamarine);
            sb.End();
            sb.Dispose();

            GraphicsDevice.SetRenderTargets(SetTgts);

        }


        private static Vector2 MoveInCircle(GameTime gameTime, float speed)
        {
            // Point on the unit circle at an angle of seconds × speed; at 0.01 a full turn takes
            // about 628 seconds.
            double time = gameTime.TotalGameTime.TotalSeconds * speed;

            float x = (float)Math.Cos(time);
            float y = (float)Math.Sin(time);

            return new Vector2(x, y);
        }
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            // The screen is wired to this manager and marked as not exiting before anything else,
            // so a screen object can be reused after it has exited.
            screen.ControllingPlayer = controllingPlayer;
            screen.Mgr = this;
            screen.IsExiting = false;
            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
            // The topmost screen's gestures become the active touch gestures.
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
                screen.UnloadContent();

            // Also removing it from the update copy prevents a screen removed during Update from
            // being updated later in that same frame.
            screens.Remove(screen);
            screensToUpdate.Remove(screen);

            // if there is a screen still in the manager, update TouchPanel
            // to respond to gestures that screen is interested in.
            if (screens.Count > 0)
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            // Callers get a snapshot, so UnloadContent and iResetMenu can loop over it while
            // screens remove themselves from the live list.
            return screens.ToArray();
        }

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            // Begins its own batch on the shared spriteBatch, so it must not be called while that
            // batch is already between Begin and End.
            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture, iAreaFull,
                             Color.Black * alpha);

            spriteBatch.End();
        }
        /// <summary>
        /// 英字フォント描画
        /// </summary>
        /// <param name="iPos">XY</param>
        /// <param name="iText">対象文字列</param>
        public void iDrawFontArial(Vector2 iPos, string iText)
        {
            // Defaults to right alignment at scale 1.
            iDrawFontArial(iPos, iText, Alignment.CenterRight, 1);
        }
        /// <summary>
        /// Draws bitmap glyphs from the "font" texture with the shared spriteBatch, which the
        /// caller must already have begun. The table has a space, digits, some punctuation and
        /// capital letters, but no lowercase. CenterRight moves left by the whole advance width, so
        /// "12" at scale 1 moves 38 pixels left and ends at iPos; Center moves half that and 14
        /// pixels up.
        /// </summary>
        public void iDrawFontArial(Vector2 iPos, string iText, Alignment al, float fRate)
        {
            string iTexType = null;
            string iFontTable = " 0123456789,.:+-=/ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            Rectangle tmpRct = new Rectangle(0, 0, 21, 29);
            float ofX = 19 * fRate;
            if (al == Alignment.CenterRight)
            {
                iPos += new Vector2(-ofX * (iText.Length), 0);
            }
            if (al == Alignment.Center)
            {
                iPos += new Vector2(-ofX * (iText.Length) / 2, -14);
            }
            Rectangle dstRct = new Rectangle((int)iPos.X, (int)iPos.Y, (int)(21 * fRate), (int)(29 * fRate));
            for (int c1 = 0; c1 < iText.Length; c1++)
            {
                iTexType = iText.Substring(c1, 1);
                int iNum = iFontTable.IndexOf(iTexType);
                // Glyph cells are 21×29 on a 22-pixel stride from X 1, so "A" (index 18) starts at
                // X 397.
                tmpRct.X = iNum * 22 + 1;
                spriteBatch.Draw(iTex["font"], dstRct, tmpRct, Color.White);
                // The advance is 19 × fRate, narrower than the 21-pixel cell, so neighbouring
                // glyphs overlap slightly.
                dstRct.X = dstRct.X + (int)(ofX);
            }
        }

        /// <summary>
        /// Draws one large glyph from the "grade" texture; the whole string is looked up at once,
        /// so it must be a single table character or "10". Cells are 59×90 on a 60-pixel stride.
        /// CenterRight moves left by one cell width.
        /// </summary>
        public void iDrawScoreArial(Vector2 iPos, string iText, Alignment al, float fRate)
        {
            string iTexType = null;
            string iFontTable = "1234567890DCBAS";
            Rectangle tmpRct = new Rectangle(0, 0, 59, 90);
            float ofX = 60 * fRate;
            if (al == Alignment.CenterRight)
            {
                iPos += new Vector2(-ofX, 0);
            }
            if (al == Alignment.Center)
            {
                iPos += new Vector2(-ofX * (iText.Length) / 2, -15);
            }
            Rectangle dstRct = new Rectangle((int)iPos.X, (int)iPos.Y, (int)(60 * fRate), (int)(90 * fRate));
            // "10" is mapped to "0", which sits tenth in the table after 9, so ten gets its own
            // glyph at index 9; "A" is index 13 at X 781.
            iTexType = iText == "10" ? "0" : iText;
            int iNum = iFontTable.IndexOf(iTexType);
            tmpRct.X = 1 + iNum * 60;
            spriteBatch.Draw(iTex["grade"], dstRct, tmpRct, Color.White);
            dstRct.X = dstRct.X + (int)(ofX);
        }

        /// <summary>
        /// フォント描画
        /// シェーダー描画
        /// </summary>
        /// <param name="iPos">XY</param>
        /// <param name="iText">テキスト</param>
        public void iDrawFont(Vector2 iPos, string iText)
        {

            Color cFnt0 = Color.Gray * 0.5f;
            Color cFnt1 = Color.GhostWhite * 0.7f;
            Color cFnt2 = Color.Blue;
            Color cFnt3 = Color.White;
            Vector2 iFnt0 = new Vector2(-2, -2.5f);
            Vector2 iFnt1 = new Vector2(2, 2f);
            Vector2 iFntHaba = new Vector2(0, 0);
            iText = CsLanguage.getLanguage(iText);
            if (iText.IndexOf(";") > -1)
            {
                // Semicolons separate lines. The block width is the widest line, and its height is
                // that line's measured height times the line count, e.g. three lines of height 30
                // give 90.
                string[] tmp = iText.Split(';');
                for (int c1 = 0; c1 < tmp.Length; c1++)
                {
                    if (iFont["MSG"].MeasureString(tmp[c1]).X > iFntHaba.X)
                        iFntHaba = iFont["MSG"].MeasureString(tmp[c1]);
                }
                iFntHaba.Y = iFntHaba.Y * tmp.Length;
                // Semicolons become line breaks only after measuring, so the measurements cover
                // each line on its own.
                iText = iText.Replace(";", Environment.NewLine);
            }
            else
            {
                iFntHaba = iFont["MSG"].MeasureString(iText);
            }
            // The frame size does not depend on the text, so long text extends past it.
            spriteBatch.Draw(iTex["kiwaku"], new Rectangle((int)iPos.X + -160, (int)iPos.Y - 24, 320, 64), new Rectangle(0, 0, 512, 64), Color.White);
            iPos += new Vector2(-iFntHaba.X / 2, -iFntHaba.Y / 2 + 6);
            cFnt3 = Color.White;
            cFnt2 = Color.Gray * 0.5f;
            float iBorderFont = 1.2f;
            spriteBatch.DrawString(iFont["MSG"], iText, iPos + iFnt0, cFnt0);
            spriteBatch.DrawString(iFont["MSG"], iText, iPos + iFnt1, cFnt1);

            spriteBatch.DrawString(iFont["MSG"], iText, (iPos) + new Vector2(-iBorderFont, -iBorderFont), cFnt2);
            spriteBatch.DrawString(iFont["MSG"], iText, (iPos) + new Vector2(iBorderFont, iBorderFont), cFnt2);
            spriteBatch.DrawString(iFont["MSG"], iText, (iPos) + new Vector2(-iBorderFont, 0), cFnt2);
            spriteBatch.DrawString(iFont["MSG"], iText, (iPos) + new Vector2(iBorderFont, 0), cFnt2);
            spriteBatch.DrawString(iFont["MSG"], iText, (iPos) + new Vector2(0, -iBorderFont), cFnt2);
            spriteBatch.DrawString(iFont["MSG"], iText, (iPos) + new Vector2(0, iBorderFont), cFnt2);
            spriteBatch.DrawString(iFont["MSG"], iText, (iPos), cFnt3);

        }

        public Vector2 iGetWind(Vector2 iPos)
        {
            Vector2 rtn = Vector2.Zero;
            // Clouds are checked in array order and the first whose 256-pixel-tall band contains
            // the Y value decides; its speed times 0.005 is the push, so a wind of 3 gives 0.015.
            // No matching cloud gives zero.
            foreach (MyCloud cl in iCloudPos)
            {
                if (iPos.Y > cl.iPos.Y && iPos.Y < cl.iPos.Y + 256)
                {
                    rtn = new Vector2((cl.iSpeed.X * 0.005f), 0);
                    break;
                }
            }
            return rtn;
        }
        /// <summary>
        /// First asks ComMap to build each map for every level, grade and map number 1 to 10, then
        /// sets each map's three medal bands from the table below. Map slot 0 is not filled here.
        /// </summary>
        public void iStageInit()
        {
            string[] strGrades = { "D", "C", "B", "A", "S" };
            //学年分岐
            for (int c1 = 0; c1 <= gData.Max00Level; c1++)
            {
                for (int gr = 0; gr < strGrades.Length; gr++)
                {
                    for (int c3 = 1; c3 <= 10; c3++)
                    {
                        lstLevel[c1][gr][c3] = ComMap.iCreateMapSub(c1, gr, c3, iAreaGame);
                    }
                }
            }

            // Each entry is "grade-map", a tab, then a base value from which the medal bands are
            // derived.
            string[] s = {
 "D-1\t4","D-2\t4","D-3\t5","D-4\t4","D-5\t4","D-6\t5","D-7\t5","D-8\t5","D-9\t6","D-10\t6"
,"C-1\t4","C-2\t4","C-3\t4","C-4\t6","C-5\t5","C-6\t5","C-7\t7","C-8\t6","C-9\t5","C-10\t7"
,"B-1\t6","B-2\t6","B-3\t5","B-4\t5","B-5\t6","B-6\t7","B-7\t6","B-8\t6","B-9\t5","B-10\t7"
, "A-1\t7", "A-2\t7", "A-3\t7", "A-4\t7", "A-5\t6", "A-6\t8", "A-7\t7", "A-8\t7", "A-9\t6", "A-10\t8"
, "S-1\t5", "S-2\t7", "S-3\t8", "S-4\t7", "S-5\t9", "S-6\t8", "S-7\t9", "S-8\t11", "S-9\t8", "S-10\t12"
            };
            foreach (string w in s)
            {
                string[] tmp2 = w.Split('\t');
                string[] tmp = tmp2[0].Split('-');
                // The grade letter is turned into its strGrade index, e.g. "B-7" becomes grade 2,
                // map 7, base value 6 from the text after the tab.
                int iGrade = iGradeGet(tmp[0]);
                int iNum = int.Parse(tmp[1]);
                int iLv = int.Parse(tmp2[1]);
                int ix = 0;
                for (int c1 = 0; c1 <= gData.Max00Level; c1++)
                {
                    for (int c2 = 0; c2 <= gData.Max01Grade; c2++)
                    {
                        for (int c3 = 0; c3 <= gData.Max02Map; c3++)
                        {
                            // Each table row sets its own grade's [c1][iGrade][iNum] entry; the
                            // c2 and c3 loops only repeat the same writes. Example: lv 4 at level 0
                            // gives bands 0–6, 7–9, 10–12.
                            ix = 0; lstLevel[c1][iGrade][iNum].iMedal[ix] = new MyLevel.MedalS(0, iLv + (2 - c1));
                            ix = 1; lstLevel[c1][iGrade][iNum].iMedal[ix] = new MyLevel.MedalS(iLv + (2 - c1) + 1, iLv + (2 - c1) + 3);
                            // At level 2 the offset 2 − c1 is zero, so lv 4 gives bands 0–4, 5–7
                            // and 8–10; each higher level raises every bound by one less.
                            ix = 2; lstLevel[c1][iGrade][iNum].iMedal[ix] = new MyLevel.MedalS(iLv + (2 - c1) + 3 + 1, iLv + (2 - c1) + 3 + 3);

                        }
                    }
                }

            }


        }
        /// <summary>
        /// 葦桶変更
        /// </summary>
        /// <returns>変更状態</returns>
        public int iStageBlockChange()
        {
            // Three independent rolls where the later one wins: a hit on the third returns 3 no
            // matter what came before. Example: map 5 and grade 2 give odds of 1 in 11, 1 in 17
            // and 1 in 23. Any denominator that reaches 0 or below never hits.
            int stgpt = 0;
            if (rndPerBun(18 - gData.LM02 - gData.LG01))
            {
                stgpt = 1;
            }
            if (rndPerBun(24 - gData.LM02 - gData.LG01))
            {
                stgpt = 2;
            }
            if (rndPerBun(30 - gData.LM02 - gData.LG01))
            {
                stgpt = 3;
            }
            return stgpt;
        }
        public void iStageWindChange()
        {
            if (iCurLevel == null) return;
            bool iDir = (iRnd.Next(0, 3) == 2);
            // Wind strength grows with level, grade and map: level 1, grade 2, map 5 gives 10 + 10
            // + 10 = 30.
            iCurLevel.iWindNow = gData.LL00 * 10 + gData.LG01 * 5 + gData.LM02 * 2;
            // The draw runs from 20% of the strength to the strength capped at 45, then divided by
            // 10: a strength of 30 gives a wind from 0.6 to 3.0.
            int range2 = (int)(iCurLevel.iWindNow * (.2f));
            int range = (int)iCurLevel.iWindNow;
            if (range > 45) range = 45;
            if (rndPerBun(20 + gData.LL00 * 20))
            {
                // With a 1 in (20 + 20 × level) chance the upper bound becomes 0. RandomBetween
                // then runs from range2 down to 0, so strength 30 gives a wind between 0 and 0.6.
                range = 0;
            }
            float ix = RandomBetween(range2, range);
            iCurLevel.iWinds = ix / 10;
            // A pending calm overrides the drawn wind and uses up one count.
            if (iNxtWindZero > 0)
            {
                iCurLevel.iWinds = 0;
                iNxtWindZero--;
            }
            // Next(0, 3) equals 2 one time in three, so the wind blows left about a third of the
            // time.
            if (iDir)
            {
                iCurLevel.iWinds = -iCurLevel.iWinds;
            }
            for (int c1 = 0; c1 < iCloudPos.Length; c1++)
            {
                // Next(8, 12) gives 8 to 11, so each cloud's factor is 0.8 to 1.1, making clouds
                // drift at slightly different speeds.
                iCloudPos[c1].iSpeedAdd = iRnd.Next(8, 12) / 10f;
            }
        }
        public void iStageCrowSpeedChange()
        {
            // Reads iCurLevel without a null check, so iStageCreate must have run first. While the
            // counter is positive, the crow gets double the level's speed.
            if (iNxtCrowHighSpeed > 0)
            {
                iData.iAdd = new Vector2(iCurLevel.iCrowAdd * 2, 0);
                iNxtCrowHighSpeed--;
            }
            else
            {
                iData.iAdd = new Vector2(iCurLevel.iCrowAdd, 0);
            }
        }

        /// <summary>
        /// マップを作成する
        /// </summary>
        public void iStageCreate()
        {
            if (lstMapItem == null)
            {
                lstMapItem = new List<CSParts>();
            }
            ResetCloud();
            CloudVolumeSet(gData.LG01, gData.LM02);
            lstMapItem.Clear();

            // The old targets are disposed before new ones are created, because each call replaces
            // both.
            if (texMask != null)
            {
                texMask.Dispose();
            }
            if (texMaskChip != null)
            {
                texMaskChip.Dispose();
            }
            texMask = new RenderTarget2D(GraphicsDevice, iAreaFull.Width, iAreaFull.Height);
            texMaskChip = new RenderTarget2D(GraphicsDevice, iAreaFull.Width, iAreaFull.Height);

            // The level, grade and map indices from gData pick the entry; iStageInit fills map
            // numbers 1 to 10.
            MyLevel iLevel = lstLevel[gData.LL00][gData.LG01][gData.LM02];

            string[] strMstateType = { "MAP", "ITEM" };
            int iYPos = 0;
            foreach (string mpe in strMstateType)
            {

                if (mpe == "MAP")
                {
                    // Binding the target and calling iRenderTex with a null texture clears it to
                    // transparent before the pass draws.
                    GraphicsDevice.SetRenderTarget(texMask);
                    iRenderTex(texMask,
                        Rectangle.Empty,
                        null,
                        Rectangle.Empty);
                }
                else if (mpe == "ITEM")
                {
                    GraphicsDevice.SetRenderTarget(texMaskChip);
                    iRenderTex(texMaskChip,
                        Rectangle.Empty,
                        null,
                        Rectangle.Empty);
                }
                // The map has 18 rows with row 0 at the bottom: yPos = height − 64 − row × 32, so
                // a 720-pixel screen puts row 0 at 656 and row 17 at 112. Rows are centred
                // horizontally: on a 1280 width, a 20-character row starts at X 320.
                for (int iY = 0; iY < 18; iY++)
                {
                    for (int iX = 0; iX < iLevel.iMap[iY].Length; iX++)
                    {
                        int xPos = iAreaFull.Width / 2 - iLevel.iMap[iY].Length * 32 / 2 + iX * 32;
                        int yPos = iAreaFull.Height - 32 - iY * 32 - 32;
                        string iChip = iLevel.iMap[iY].Substring(iX, 1);
                        int iChipNumHalf = 0;

                        // Digit characters are terrain. They are drawn only in the MAP pass, using
                        // the digit as the chip index, and they raise iYPos to the highest row
                        // that holds terrain.
                        if (int.TryParse(iChip, out iChipNumHalf))
                        {
                            if (mpe == "MAP")
                            {
                                iRenderTex(texMask,
                                    new Rectangle(xPos, yPos, 32, 32),
                                    iTex["chip"], iGetTexParts(int.Parse(iChip)));
                                if (iY > iYPos) iYPos = iY;
                            }
                        }
                        else
                        {
                            int loCount = 0;
                            // Higher level numbers downgrade medals: at level 1 gold becomes
                            // silver and silver becomes bronze; at level 2 both become bronze.
                            if (gData.LL00 == 1)
                            {
                                if (iChip == "金") { iChip = "銀"; }
                                else if (iChip == "銀") { iChip = "銅"; }
                            }
                            if (gData.LL00 == 2)
                            {
                                if (iChip == "金") { iChip = "銅"; }
                                else if (iChip == "銀") { iChip = "銅"; }
                            }
                            switch (iChip)
                            {
                                // Trees raise iYPos like terrain, draw in both passes, and add an
                                // item with a random value from 16 to 96 in the ITEM pass.
                                case "木":
                                    if (iY > iYPos) iYPos = iY;
                                    loCount = 30;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["baobabu"], new Rectangle(0, 0, 32, 32));
                                    if (mpe == "ITEM") { lstMapItem.Add(new CSParts(iChip, new Rectangle(xPos, yPos, 32, 32), iRnd.Next(16, 97), loCount)); }
                                    break;
                                case "柱":
                                    if (iY > iYPos) iYPos = iY;
                                    loCount = 30;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["column"], new Rectangle(0, 0, 32, 32));
                                    {
                                        // Column height is 32 half the time, 64 a quarter of the
                                        // time and 96 a quarter of the time; the value is drawn on
                                        // both passes but only the ITEM pass records it.
                                        int iHeight = 32;
                                        if (iRnd.Next(0, 2) == 1)
                                        {
                                            iHeight = 64;
                                            if (iRnd.Next(0, 2) == 1)
                                            {
                                                iHeight = 96;
                                            }
                                        }
                                        if (mpe == "ITEM") { lstMapItem.Add(new CSParts(iChip, new Rectangle(xPos, yPos, 32, 32), iHeight, loCount)); }
                                    }
                                    break;
                                case "亀":
                                    {
                                        loCount = 150;
                                        int iVal = 50;
                                        // Chip 150 lies in column 0, row 10 of the 15-wide sheet,
                                        // so its source is (1, 331).
                                        iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));

                                        if (mpe == "ITEM") { lstMapItem.Add(new CSParts(iChip, new Rectangle(xPos, yPos, 32, 32), iVal, loCount)); }
                                    }
                                    break;
                                case "箱":
                                    {
                                        loCount = 120;
                                        int iVault = 5;
                                        iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));

                                        if (mpe == "ITEM") { lstMapItem.Add(new CSParts(iChip, new Rectangle(xPos, yPos, 32, 32), iVault, loCount)); }
                                    }
                                    break;
                                case "霊":
                                    {
                                        loCount = 105;
                                        int iVault = 5;
                                        iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                        if (mpe == "ITEM") { lstMapItem.Add(new CSParts(iChip, new Rectangle(xPos, yPos, 32, 32), iVault, loCount)); }
                                    }
                                    break;
                                case "金":
                                case "銀":
                                case "銅":
                                case "宝":
                                    {
                                        int iNum = 2;
                                        if (iChip == "銀") iNum = 3;
                                        if (iChip == "銅") iNum = 4;
                                        if (iChip == "宝")
                                        {
                                            iNum = 6;
                                        }
                                        // The chip index is 15 × iNum: gold 30, silver 45, bronze
                                        // 60, treasure 90.
                                        loCount = 15 * iNum;
                                        iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                        int iVault = 5;
                                        if (mpe == "ITEM") { lstMapItem.Add(new CSParts(iChip, new Rectangle(xPos, yPos, 32, 32), iVault, loCount)); }
                                    }
                                    break;
                                // The full-width letters Ａ to Ｅ are multi-chip shapes that spread
                                // right and upward from the cell. They are drawn in both passes,
                                // but they add no lstMapItem entry and do not change iYPos.
                                case "Ａ":
                                    loCount = 15;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    break;
                                case "Ｂ":
                                    loCount = 16;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 18;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 15;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    break;
                                case "Ｃ":
                                    loCount = 19;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 20;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 21;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 16;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 18;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 15;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    break;
                                case "Ｄ":
                                    loCount = 16; iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17; iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17; iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17; iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 18; iRenderTexTgt(mpe, new Rectangle(xPos + 128, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 19; iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 20; iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 21; iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 16; iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17; iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 18; iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 15; iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 96, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    break;
                                case "Ｅ":
                                    loCount = 19;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 21;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 128, yPos, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 16;
                                    iRenderTexTgt(mpe, new Rectangle(xPos, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 18;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 128, yPos - 32, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 19;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 20;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 21;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos - 64, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 16;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 32, yPos - 96, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 17;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 96, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 18;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 96, yPos - 96, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    loCount = 15;
                                    iRenderTexTgt(mpe, new Rectangle(xPos + 64, yPos - 128, 32, 32), iTex["chip"], iGetTexParts(loCount));
                                    break;

                            }
                        }
                    }

                }
                // Top border from the highest terrain row: with iYPos 5, the value is 640 − 160 +
                // 16 = 496.
                iLevel.iBorderTopLine = 640 - iYPos * 32 + 16;
                // Example at level 0, grade 2, map 5: 270 − 32 − 0 − 40 + 128 + 16 = 342.
                iLevel.iBorderLine = 270 - gData.LG01 * 16 - gData.LL00 * 8 - gData.LM02 * 8 + 128 + 16;


                iData.iBlockMinY = 9999;

                int kyu = 0;
                int b = 3;
                int c = 5;
                // The first medal band ends at the number of 32-pixel rows between the two borders
                // plus (3 − level) / 2. With the values above, 186 / 32 = 5 and 3 / 2 = 1, so d =
                // 6.
                int d = (iLevel.iBorderTopLine + 32 - iLevel.iBorderLine) / 32 + (3 - gData.LL00) / 2;
                if (gData.LL00 == 1)
                {
                    b = 2;
                    c = 3;
                }
                if (gData.LL00 == 2)
                {
                    b = 1;
                    c = 3;
                }

                kyu = 0;
                // These bands replace the ones from iStageInit for this map. At level 0 with d = 6
                // they are 0–6, 7–10 and 11–16; levels 1 and 2 use narrower second and third
                // bands.
                lstLevel[gData.LL00][gData.LG01][gData.LM02].iMedal[kyu] = new MyLevel.MedalS(0, d);
                kyu = 1;
                lstLevel[gData.LL00][gData.LG01][gData.LM02].iMedal[kyu] = new MyLevel.MedalS(d + 1, d + 1 + b);
                kyu = 2;
                lstLevel[gData.LL00][gData.LG01][gData.LM02].iMedal[kyu] = new MyLevel.MedalS(((d + 1 + b) + 1), (((d + 1 + b) + 1) + c));
                // Rebinds the back buffer so later drawing goes to the screen again.
                GraphicsDevice.SetRenderTarget(null);

                iCurLevel = iLevel;
            }
            // The collision copy is taken only once both passes are done, so it matches the
            // finished terrain texture.
            iMaskRefresh();
        }

        public void CloudVolumeSet(int intGrade, int intMap)
        {
            bool fstChk = false;
            foreach (MyCloud c1 in iCloudPos)
            {
                // Each cloud starts hidden and then gets map + 2 × grade rolls, e.g. grade 2, map
                // 5 gives 9. A 1-in-20 hit makes it opaque, a 1-in-30 hit half-visible, and a
                // 1-in-40 hit top-most; a later roll can change an earlier result.
                c1.iAlpha = 0;
                c1.iTopMost = false;
                for (int clm = intMap + intGrade * 2, c2 = 0; c2 < clm; c2++)
                {
                    if (rndPerBun(30))
                    {
                        c1.iAlpha = 0.5f;
                    }
                    if (rndPerBun(20))
                    {
                        c1.iAlpha = 1f;
                    }
                    if (rndPerBun(40))
                    {
                        c1.iTopMost = true;
                    }
                }
                // The first cloud is always shown at 0.7 and never top-most, so every stage has at
                // least one visible cloud.
                if (!fstChk)
                {
                    c1.iAlpha = 0.7f;
                    c1.iTopMost = false;
                    fstChk = true;
                }
            }
        }
        /// <summary>
        /// 言語
        /// </summary>
        public void iLanguageInit()
        {
            CsLanguage.SetDictionary();
        }
        public void iRenderTexTgt(string s, Rectangle dstRct, Texture2D iSrcTex, Rectangle srcRct)
        {
            // Only "MAP" and "ITEM" go anywhere; any other pass name draws nothing.
            if (s == "MAP")
            {
                iRenderTex(texMask, dstRct, iSrcTex, srcRct);
            }
            else if (s == "ITEM")
            {
                iRenderTex(texMaskChip, dstRct, iSrcTex, srcRct);
            }
        }

        public void iRenderTex(RenderTarget2D rend, Rectangle dstRct, Texture2D iSrcTex, Rectangle srcRct)
        {
            // Draws on whichever render target the caller has bound, which iStageCreate sets
            // before each pass. A null texture clears that target, and any other draw uses its own
            // short-lived SpriteBatch.
            if (iSrcTex == null)
            {
                GraphicsDevice.Clear(Color.Transparent);
            }
            else
            {

                SpriteBatch sb = new SpriteBatch(GraphicsDevice);
                sb.Begin();
                Rectangle dst = dstRct;
                sb.Draw(iSrcTex, dst, srcRct, Color.White);
                sb.End();
                sb.Dispose();
            }

        }

        public Color[] iColHit;
        public void iMaskRefresh()
        {
            // The buffer is created on the first call at texMask's size and reused afterwards, so
            // texMask keeps full-screen size on every stage.
            if (iColHit == null)
            {
                iColHit = new Color[texMask.Width * texMask.Height];
            }
            texMask.GetData(iColHit);

        }
        public Rectangle iGetTexParts(int num)
        {
            Rectangle rtn;
            // The chip sheet has 15 columns of 32-pixel cells on a 33-pixel stride with a 1-pixel
            // border, so 45 gives column 0, row 3, i.e. (1, 100).
            int maxX = 15;
            int couX = 0;
            int couY = 0;
            couX = num % maxX;
            couY = num / maxX;
            rtn = new Rectangle(1 + couX * 33, 1 + couY * 33, 32, 32);
            return rtn;
        }

        public Rectangle iGetChip(int num, int MaxXCnt, int BlkWidth, int BlkHeight)
        {
            // Same grid rule as iGetCloudParts, with any column count and cell size and no border.
            Rectangle rtn;
            int maxX = MaxXCnt;
            int couX = 0;
            int couY = 0;
            couX = num % maxX;
            couY = num / maxX;
            rtn = new Rectangle(couX * (BlkWidth), couY * (BlkHeight), BlkWidth, BlkHeight);
            return rtn;
        }

        public RenderTarget2D iSetTextureColor(RenderTarget2D tex, int x, int y, Texture2D texSrc, Rectangle rctSrc, Color iColor)
        {
            // Paints iColor wherever the source rectangle is not transparent, placed at (x, y) in
            // the target, using the shape of the source. The result is a new render target and the
            // passed one is disposed, so callers must swap their reference to the return value.
            int w = tex.Width;
            int h = tex.Height;
            Color[] BaseTexColor = new Color[w * h];
            tex.GetData(BaseTexColor);
            int w2 = texSrc.Width;
            int h2 = texSrc.Height;
            Color[] GetColor = new Color[w2 * h2];
            texSrc.GetData(GetColor);

            int nX = 0;
            int nY = 0;
            for (int clmx = rctSrc.X; clmx < rctSrc.X + rctSrc.Width; clmx++)
            {
                nX = clmx - (rctSrc.X);
                for (int clmy = rctSrc.Y; clmy < rctSrc.Y + rctSrc.Height; clmy++)
                {
                    nY = clmy - (rctSrc.Y);

                    if ((GetColor[clmx + clmy * w2] != Color.Transparent) && (x + y * w) + (nX + (nY * w)) < BaseTexColor.Length)
                    {
                        {
                            BaseTexColor[(x + y * w) + (nX + (nY * w))] = iColor;
                        }
                    }
                }
            }
            RenderTarget2D rtn = new RenderTarget2D(tex.GraphicsDevice, w, h);
            rtn.SetData(BaseTexColor);
            tex.Dispose();
            return rtn;
        }
        public RenderTarget2D iSetTexTex(RenderTarget2D tex, int x, int y, Texture2D texSrc, Rectangle rctSrc)
        {
            // Like the colour version, but copies every source pixel as it is, including
            // transparent ones; it also returns a new target and disposes the old one.
            int w = tex.Width;
            int h = tex.Height;
            Color[] BaseTexColor = new Color[w * h];
            tex.GetData(BaseTexColor);
            int w2 = texSrc.Width;
            int h2 = texSrc.Height;
            Color[] GetColor = new Color[w2 * h2];
            texSrc.GetData(GetColor);

            int nX = 0;
            int nY = 0;
            for (int clmx = rctSrc.X; clmx < rctSrc.X + rctSrc.Width; clmx++)
            {
                nX = clmx - (rctSrc.X);
                for (int clmy = rctSrc.Y; clmy < rctSrc.Y + rctSrc.Height; clmy++)
                {
                    nY = clmy - (rctSrc.Y);
                    BaseTexColor[(x + y * w) + (nX + (nY * w))] = GetColor[clmx + clmy * w2];
                }
            }
            RenderTarget2D rtn = new RenderTarget2D(tex.GraphicsDevice, w, h);
            rtn.SetData(BaseTexColor);
            tex.Dispose();
            return rtn;
        }

        public void iSetTextureColor(Rectangle rctDst, Color iColor)
        {
            // Fills the rectangle in texMask in place. iColHit is not updated here, so collision
            // data only matches after iMaskRefresh.
            int w = texMask.Width;
            int h = texMask.Height;
            Color[] BaseTexColor = new Color[w * h];
            texMask.GetData(BaseTexColor);

            for (int clmx = rctDst.X; clmx < rctDst.Right; clmx++)
            {
                for (int clmy = rctDst.Y; clmy < rctDst.Bottom; clmy++)
                {
                    if (clmx + clmy * w < BaseTexColor.Length)
                    {
                        BaseTexColor[clmx + clmy * w] = iColor;
                    }
                }
            }
            texMask.SetData(BaseTexColor);
        }
        public Texture2D iSetTextureColor(Texture2D tex, Rectangle rctDst, Color iColor)
        {
            // Texture2D variant: it returns a new texture with the rectangle filled and disposes
            // the one passed in.
            int w = tex.Width;
            int h = tex.Height;
            Color[] BaseTexColor = new Color[w * h];
            tex.GetData(BaseTexColor);

            for (int clmx = rctDst.X; clmx < rctDst.Right; clmx++)
            {
                for (int clmy = rctDst.Y; clmy < rctDst.Bottom; clmy++)
                {
                    if (clmx + clmy * w < BaseTexColor.Length)
                    {
                        BaseTexColor[clmx + clmy * w] = iColor;
                    }
                }
            }
            Texture2D rtn = new Texture2D(tex.GraphicsDevice, w, h);
            rtn.SetData(BaseTexColor);
            tex.Dispose();
            return rtn;
        }
        public RenderTarget2D iSetTexture(RenderTarget2D tex, int x, int y, Texture2D texSrc, Rectangle rctSrc)
        {
            // Defaults to overwrite mode.
            return iSetTexture(tex, x, y, texSrc, rctSrc, false);
        }
        /// <summary>
        /// テクスチャ書込
        /// </summary>
        /// <param name="tex">書込元texture</param>
        /// <param name="x">書込X</param>
        /// <param name="y">書込Y</param>
        /// <param name="texSrc">書込texture</param>
        /// <param name="rctSrc">書込texSrc sub</param>
        /// <returns></returns>
        public RenderTarget2D iSetTexture(RenderTarget2D tex, int x, int y, Texture2D texSrc, Rectangle rctSrc, bool iMix)
        {


            // Copies the non-transparent pixels of the source rectangle to (x, y). With iMix true,
            // only target pixels that are still transparent are written, so existing content is
            // kept; with iMix false, every copied pixel overwrites. Source indices past the source
            // array are skipped.
            int w = tex.Width;
            int h = tex.Height;
            Color[] BaseTexColor = new Color[w * h];
            tex.GetData(BaseTexColor);
            int w2 = texSrc.Width;
            int h2 = texSrc.Height;
            Color[] GetColor = new Color[w2 * h2];
            texSrc.GetData(GetColor);

            int nX = 0;
            int nY = 0;
            for (int clmx = rctSrc.X; clmx < rctSrc.X + rctSrc.Width; clmx++)
            {
                nX = clmx - (rctSrc.X);
                for (int clmy = rctSrc.Y; clmy < rctSrc.Y + rctSrc.Height; clmy++)
                {
                    nY = clmy - (rctSrc.Y);
                    if (GetColor.Length <= clmx + clmy * w2) continue;
                    if (GetColor[clmx + clmy * w2] != Color.Transparent && (x + y * w) + (nX + (nY * w)) < BaseTexColor.Length)
                    {
                        if (BaseTexColor[(x + y * w) + (nX + (nY * w))] == Color.Transparent && iMix || (!iMix))
                        {
                            BaseTexColor[(x + y * w) + (nX + (nY * w))] = GetColor[clmx + clmy * w2];
                        }
                    }
                }
            }
            RenderTarget2D rtn = new RenderTarget2D(tex.GraphicsDevice, w, h);
            rtn.SetData(BaseTexColor);
            tex.Dispose();
            return rtn;
        }

        /// <summary>
        /// 曲名（曲の無い名前は音楽を止める）
        /// </summary>
        public enum iMusicName
        {
            無音,
        }

        public void iMusic(string iName)
        {
            // A name with no loaded song, such as the 無音 enum name, stops the music instead. Songs
            // play once, at the saved music volume.
            if (iSong.ContainsKey(iName))
            {
                MediaPlayer.Volume = gData.VolumeMusic;
                MediaPlayer.IsRepeating = false;
                MediaPlayer.Play(iSong[iName]);
            }
            else
            {
                MediaPlayer.Stop();
            }
        }
        public void iMusicVolume(string iName, float iVolume)
        {
            // Restarts the named song at the given volume; an unknown name leaves the current
            // music playing.
            if (iSong.ContainsKey(iName))
            {
                MediaPlayer.Stop();
                MediaPlayer.Volume = iVolume;
                MediaPlayer.IsRepeating = false;
                MediaPlayer.Play(iSong[iName]);
            }
        }

        /// <summary>
        /// ループで再生
        /// </summary>
        /// <param name="iName"></param>
        public void iPlayLoop(string iName)
        {
            // Starts only an instance that is not already playing, so calling this every frame is
            // harmless. It loops only if its IsLooped was set, which LoadContent does just for
            // "ocean".
            if (iSound.ContainsKey(iName))
            {
                if (iSound[iName].seIns.State != SoundState.Playing)
                {
                    iSound[iName].seIns.Volume = gData.VolumeSE;
                    iSound[iName].seIns.Play();
                }
            }
        }

        /// <summary>
        /// ループ解除
        /// </summary>
        /// <param name="iName"></param>
        public void iStop(string iName)
        {
            // Pauses rather than stops. In XNA, Play resumes a paused instance, so the next
            // iPlayLoop or iPlay continues from where it paused. Exceptions are swallowed.
            try
            {
                if (iSound.ContainsKey(iName))
                {
                    if (iSound[iName].seIns.State == SoundState.Playing)
                    {
                        iSound[iName].seIns.Pause();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pauses every playing instance in the same way.
        /// </summary>
        public void iStopAll()
        {
            try
            {
                foreach (Snd iSnd in iSound.Values)
                {
                    if (iSnd.seIns.State == SoundState.Playing)
                    {
                        iSnd.seIns.Pause();
                    }
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// 発音
        /// </summary>
        /// <param name="iName"></param>
        public void iPlay(string iName)
        {
            // A playing instance is stopped then played, so it restarts from the start.
            try
            {
                if (iSound.ContainsKey(iName))
                {
                    if (iSound[iName].seIns.State == SoundState.Playing)
                    {
                        iSound[iName].seIns.Stop();
                    }
                    iSound[iName].seIns.Volume = gData.VolumeSE;
                    iSound[iName].seIns.Play();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Pitch is clamped to XNA's −1 to 1 range. The pitch stays on the instance, so later iPlay
        /// calls of the same sound keep it, and an instance that is already playing is not
        /// restarted.
        /// </summary>
        public void iPlayPitch(string iName, float pit)
        {
            try
            {
                if (pit < -1) pit = -1;
                if (pit > 1) pit = 1;

                if (iSound.ContainsKey(iName))
                {
                    iSound[iName].seIns.Pitch = pit;
                    iSound[iName].seIns.Volume = gData.VolumeSE;
                    iSound[iName].seIns.Play();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Uses the given volume instead of gData.VolumeSE, and starts the sound without restarting
        /// it if it is already playing.
        /// </summary>
        public void iSeVolume(string iName, float iVolume)
        {
            try
            {
                if (iSound.ContainsKey(iName))
                {
                    iSound[iName].seIns.Volume = iVolume;
                    iSound[iName].seIns.Play();
                }
            }
            catch
            {
            }
        }
        public enum iVib
        {
            PtnOff,
            PtnOne,
            PtnMini,
            PtnGuri
        }

        public void iVibration(iVib ptn)
        {
            // Does nothing when vibration is off or no player is selected. Otherwise every
            // pattern's values scale with the Vibration setting, e.g. 1 gives PtnOne the values
            // 100, 0.2 and 0.3.
            if (gData.Vibration == 0) return;
            if (input == null) return;
            if (input.selectedPlayer == -1) { return; }

            float iSeiryoku = gData.Vibration;
            PlayerIndex iPlayer = (PlayerIndex)input.selectedPlayer;
            switch (ptn)
            {
                case iVib.PtnOne:
                    input.AddVibration(iPlayer, 100, 0.2f * iSeiryoku, 0.3f * iSeiryoku);
                    break;
                case iVib.PtnMini:
                    input.AddVibration(iPlayer, 10, 0.2f * iSeiryoku, 0.2f * iSeiryoku);
                    break;
                case iVib.PtnGuri:
                    input.AddVibration(iPlayer, 40, 0.3f * iSeiryoku, 0.3f * iSeiryoku);
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// States for storage work. iFileLoops moves a request (load, save or delete) to its Begin
        /// state. The callbacks then set Complete or Cancel, and iFileLoops returns everything to
        /// iNone.
        /// </summary>
        public enum eRequest
        {
            iNone,
            iLoadMae,
            iLoad,
            iLoadBegin,
            iLoadComplete,
            iLoadCancel,
            iLoadCancelMsg,
            iSave,
            iSaveBegin,
            iSaveComplete,
            iSaveCancel,
            iSaveCancelMsg,
            iDelete,
            iDeleteBegin,
            iDeleteComplete,
            iDeleteCancel
        }
        public string[] status = new string[] { "load?", "save?", "select?" };
        /// <summary>
        /// Button captions for the device prompt; the first button (index 0) retries the request
        /// and the second returns to the title.
        /// </summary>
        public string[] btnSvDvSel_J = new string[] { "保存機器を選択する", "タイトルに戻る" };
        public string[] btnSvDvSel_E = new string[] { "Select the device", "Back to Title" };
        public string msgDevReSelect = "ゲームを続けるには機器を選択してください。";

        public bool OneTime { get; set; }
        /// <summary>
        /// Kept across requests, so once a connected device is chosen, later requests skip the
        /// selector.
        /// </summary>
        public StorageDevice m_StorageDv = null;
        public IAsyncResult IAsyncRslt = null;
        public bool iOpened = false;
        public bool iLoaded = false;
        public double iLoadMaeNext = 100;
        public int DeviceCancelFlug = 0;
        public bool iDeleteGameDataFlug = false;
        public eRequest iRequest = eRequest.iNone;
        public eFlug iOpeningFlug = eFlug.None;
        /// <summary>
        /// Called either by the device selector or directly with null when a device is already
        /// held. It opens the container and waits for it, which blocks the calling thread. The file
        /// is read if present; a missing or unreadable file is replaced by freshly written
        /// defaults. Any exception ends in iLoadCancel.
        /// </summary>
        public void CallbackLoadGameData(IAsyncResult result)
        {
            try
            {
                if (result != null)
                {
                    //作成したコールバックメソッドの引数に「result」が渡されている場合は、
                    //デバイスを取得するメソッド「EndShowSelector」 の引数に
                    //コールバックメソッドの引数「result」から取得した値を渡し、
                    //デバイスを取得します。
                    m_StorageDv = StorageDevice.EndShowSelector(result);
                }

                if (m_StorageDv == null)
                {
                    // Also marks the load as cancelled in CsLanguage before the retry prompt
                    // appears.
                    CsLanguage.iLoadTest = CsLanguage.iLoadStatus.iCancel;
                    iRequest = eRequest.iLoadCancel;
                    return;
                }

                //デバイスが選択されてるか確認
                if (m_StorageDv != null && m_StorageDv.IsConnected == true)
                {
                    //保存場所コンテナを開く準備をします。
                    //「iSaveFilePath」は先ほど代入したコンテナの名前です。
                    IAsyncResult asyncResult = m_StorageDv.BeginOpenContainer(iSaveFilePath, null, null);
                    // Blocks until the container is open, turning the async open into a
                    // synchronous step.
                    asyncResult.AsyncWaitHandle.WaitOne();

                    //開く場所を指定（保存場所コンテナ）
                    StorageContainer container = m_StorageDv.EndOpenContainer(asyncResult);
                    asyncResult.AsyncWaitHandle.Close();

                    bool iFileError = false;
                    if (container.FileExists(iSaveFileName))
                    {
                        //XMLファイル用のヘルパー件デシリアライザー

                        XmlSerializer serializer = new XmlSerializer(typeof(GameSaveData));
                        Stream stream = container.OpenFile(iSaveFileName, FileMode.Open);
                        try
                        {
                            gData = (GameSaveData)serializer.Deserialize(stream);
                            // iFileError is true when the file was read successfully, so the reset
                            // below runs only for a missing or unreadable file.
                            iFileError = true;
                        }
                        catch
                        {
                            iFileError = false;
                        }
                        stream.Close();
                        stream.Dispose();
                    }
                    if (!iFileError)
                    {
                        // The defaults are written back at once, so the next load finds a readable
                        // file.
                        gData = new GameSaveData();
                        Stream sm = container.CreateFile(iSaveFileName);
                        XmlSerializer sr = new XmlSerializer(typeof(GameSaveData));
                        sr.Serialize(sm, gData);
                        sm.Close();
                        sm.Dispose();
                    }
                    //storageContainerを解放する
                    container.Dispose();
                    iRequest = eRequest.iLoadComplete;
                }
                else
                {
                    iRequest = eRequest.iLoadCancel;
                }
                // Runs on every path that reaches here, including a disconnected device, so the
                // language is taken from whatever gData currently holds.
                CsLanguage.iLanguage = gData.iLanguage;
            }
            catch
            {
                iRequest = eRequest.iLoadCancel;
            }
        }

        /// <summary>
        /// Save callback; only a written file reports iSaveComplete. A null or disconnected device
        /// and any exception go to iSaveCancel, which asks for the device again.
        /// </summary>
        public void CallbackSaveGameData(IAsyncResult result)
        {
            try
            {
                if (result != null)
                {
                    // A fresh selection replaces the stored device; called with null, it reuses
                    // the device that is already held.
                    m_StorageDv = StorageDevice.EndShowSelector(result);
                }
                if (m_StorageDv == null)
                {
                    iRequest = eRequest.iSaveCancel;
                    return;
                }
                if (m_StorageDv.IsConnected == true)
                {
                    IAsyncResult asyncResult = m_StorageDv.BeginOpenContainer(iSaveFilePath, null, null);
                    asyncResult.AsyncWaitHandle.WaitOne();
                    StorageContainer container = m_StorageDv.EndOpenContainer(asyncResult);
                    asyncResult.AsyncWaitHandle.Close();

                    // The stream is disposed before the container, which commits the write.
                    using (container)
                    using (Stream sm = container.CreateFile(iSaveFileName))
                    {
                        XmlSerializer sr = new XmlSerializer(typeof(GameSaveData));
                        sr.Serialize(sm, gData);
                    }
                    iRequest = eRequest.iSaveComplete;
                    return;
                }
            }
            catch
            {
            }
            iRequest = eRequest.iSaveCancel;
        }

        /// <summary>
        /// Delete resets gData to defaults and overwrites the save file with them; only a written
        /// file reports iDeleteComplete, anything else iDeleteCancel.
        /// </summary>
        public void CallbackDeleteData(IAsyncResult result)
        {
            try
            {
                if (result != null)
                {
                    m_StorageDv = StorageDevice.EndShowSelector(result);
                }

                // Null device: cancel at once. Disconnected device: falls through to iDeleteCancel
                // at the end.
                if (m_StorageDv != null)
                {
                    if (m_StorageDv.IsConnected == true)
                    {
                        IAsyncResult asyncResult = m_StorageDv.BeginOpenContainer(iSaveFilePath, null, null);
                        asyncResult.AsyncWaitHandle.WaitOne();
                        StorageContainer container = m_StorageDv.EndOpenContainer(asyncResult);
                        asyncResult.AsyncWaitHandle.Close();

                        // gData is reset only once the defaults are written.
                        GameSaveData iNewData = new GameSaveData();
                        using (container)
                        using (Stream sm = container.CreateFile(iSaveFileName))
                        {
                            XmlSerializer sr = new XmlSerializer(typeof(GameSaveData));
                            sr.Serialize(sm, iNewData);
                        }
                        // Adopting the defaults only after a successful write keeps memory and
                        // file matching if the write fails.
                        gData = iNewData;
                        iRequest = eRequest.iDeleteComplete;
                        return;
                    }
                }
                else
                {
                    iRequest = eRequest.iDeleteCancel;
                    return;
                }
            }
            catch
            {
            }
            iRequest = eRequest.iDeleteCancel;
        }

        public int? messageBoxResult;
        public void CallbackShowMessageBox(IAsyncResult ar)
        {
            // A dismissed box yields null, which is stored as 0, the first button, so iFileLoops
            // treats dismissal as a retry.
            messageBoxResult = Guide.EndShowMessageBox(ar);
            if (messageBoxResult.HasValue == false)
            {
                messageBoxResult = 0;
            }
        }


        public void iFileLoops()
        {
            // Makes no change while a system dialog is up, so the selector and message boxes never
            // overlap.
            if (Guide.IsVisible)
            {
                return;
            }
            switch (iRequest)
            {
                case eRequest.iLoadMae:
                    // Waits until unpaused running time passes iLoadMaeNext, which defaults to 100
                    // ms, before starting the load.
                    if (TTM_Total() > iLoadMaeNext)
                    {
                        iRequest = eRequest.iLoad;
                    }
                    break;
                case eRequest.iLoad:
                    if (m_StorageDv != null && m_StorageDv.IsConnected)
                    {
                        // The state changes to Begin before the callback runs, so Draw shows the
                        // loading message and later frames do not start the work again; here the
                        // callback runs synchronously.
                        iRequest = eRequest.iLoadBegin;
                        CallbackLoadGameData(null);
                    }
                    else
                    {
                        if (!Guide.IsVisible)
                        {
                            iRequest = eRequest.iLoadBegin;
                            // Here the selector opens asynchronously and its callback later sets
                            // Complete or Cancel.
                            StorageDevice.BeginShowSelector(CallbackLoadGameData, null);
                        }
                    }
                    break;

                case eRequest.iSave:
                    if (m_StorageDv != null && m_StorageDv.IsConnected)
                    {
                        iRequest = eRequest.iSaveBegin;
                        CallbackSaveGameData(null);
                    }
                    else
                    {
                        iRequest = eRequest.iSaveBegin;
                        StorageDevice.BeginShowSelector(CallbackSaveGameData, null);
                    }
                    break;

                case eRequest.iDelete:
                    if (m_StorageDv != null && m_StorageDv.IsConnected)
                    {
                        iRequest = eRequest.iDeleteBegin;
                        CallbackDeleteData(null);
                    }
                    else
                    {
                        iRequest = eRequest.iDeleteBegin;
                        StorageDevice.BeginShowSelector(CallbackDeleteData, null);
                    }
                    break;

                case eRequest.iLoadCancel:
                    this.iRequest = eRequest.iLoadCancelMsg;
                    // ShowSelector clears messageBoxResult to null, so the next state waits until
                    // the box's callback fills it.
                    ShowSelector("Load");
                    break;

                case eRequest.iLoadCancelMsg:
                    if (this.messageBoxResult.HasValue == false)
                    {

                    }
                    else
                    {
                        // Button 0 repeats the load. The other button goes to iDeleteComplete,
                        // which rebuilds the opening screens and so returns to the title.
                        if (this.messageBoxResult.Value == 0)
                        {
                            this.iRequest = eRequest.iLoad;
                        }
                        else
                        {
                            iRequest = eRequest.iDeleteComplete;
                        }
                    }
                    break;

                case eRequest.iSaveCancel:
                    this.iRequest = eRequest.iSaveCancelMsg;
                    ShowSelector("Save");
                    break;

                case eRequest.iSaveCancelMsg:
                    if (this.messageBoxResult.HasValue == false)
                    {

                    }
                    else
                    {
                        if (this.messageBoxResult.Value == 0)
                        {
                            // Same choice for a failed save: retry, or go back to the opening
                            // screens.
                            this.iRequest = eRequest.iSave;
                        }
                        else
                        {
                            iRequest = eRequest.iDeleteComplete;
                        }
                    }
                    break;

                case eRequest.iDeleteCancel:
                    // Shows a notice with no callback and clears the request at once, without
                    // waiting for the OK.
                    if (CsLanguage.iLanguage == (int)GlobalsGame.EnumLanguage.日本語)
                    {
                        Guide.BeginShowMessageBox("操作をキャンセルしました。", "データの削除は行いませんでした。" + Environment.NewLine + "メニュー画面に戻ります。",
                            new string[] { "OK" }, 0, MessageBoxIcon.None, null, null);
                    }
                    else
                    {
                        Guide.BeginShowMessageBox("The operation was canceled", "Did not delete the data." + Environment.NewLine + " Back to Menu",
                            new string[] { "OK" }, 0, MessageBoxIcon.None, null, null);
                    }
                    iRequest = eRequest.iNone;
                    break;
                case eRequest.iDeleteComplete:
                    iRequest = eRequest.iNone;
                    // Also the path for the prompt's title button: every screen exits and the
                    // opening screens are rebuilt.
                    iResetMenu("オープニング");
                    break;
                case eRequest.iLoadComplete:
                    iRequest = eRequest.iNone;
                    // After a successful load, the menu stack is rebuilt and saving is allowed
                    // from then on.
                    iResetMenu("メニュー");
                    //ゲームセーブ可能にする
                    iSaveUse = true;
                    break;
                case eRequest.iSaveComplete:
                    iRequest = eRequest.iNone;
                    break;
                // Begin states wait for their callbacks to move them on.
                case eRequest.iLoadBegin:
                case eRequest.iSaveBegin:
                case eRequest.iDeleteBegin:
                    break;

            }
        }

        private IAsyncResult ShowSelector(string status)
        {
            string s1J = ""; string s2J = "";
            string s1E = ""; string s2E = "";
            string[] btn1 = new string[] { };
            string[] btn2 = new string[] { };
            // Only "Load" and "Save" get a body text and buttons; any other status shows an empty
            // body with no buttons.
            if (status == "Load" || status == "Save")
            {
                s1J = "ゲームを続けるには機器を選択してください。";
                s1E = "Select the device.";
                btn1 = btnSvDvSel_J;
                btn2 = btnSvDvSel_E;
            }
            IAsyncResult result;
            // Cleared before showing the box, so the waiting states in iFileLoops can tell "no
            // answer yet" apart from a button choice.
            messageBoxResult = null;
            if (CsLanguage.iLanguage == (int)GlobalsGame.EnumLanguage.日本語)
            {
                //戻り値に反応するメッセージボックスを表示する
                result = Guide.BeginShowMessageBox
                        ("保存機器が選ばれませんでした。",//title
                        s1J,
                        btn1, 0, MessageBoxIcon.None, CallbackShowMessageBox, null);
            }
            else
            {
                result = Guide.BeginShowMessageBox
                        ("The device was not selected",//title
                        s1E,
                        btn2, 0, MessageBoxIcon.None, CallbackShowMessageBox, null);
            }
            return result;
        }

        public bool iBeginShowselector(string iOpt)
        {
            bool iRtn = false;
            // Refuses a new request while one is still in progress and returns false. An
            // unrecognised option still returns true but leaves iRequest at iNone.
            if (iRequest != eRequest.iNone)
            {
                return iRtn;
            }
            try
            {
                switch (iOpt)
                {
                    case "削除":
                        iRequest = eRequest.iDelete;
                        break;
                    case "保存":
                        iRequest = eRequest.iSave;
                        break;
                    case "読込":
                        iRequest = eRequest.iLoad;
                        break;
                }
                iRtn = true;
            }
            catch
            {

            }
            return iRtn;
        }

        public bool iSaveUse { get; set; }
        internal void iResetMenu(string strScreen)
        {
            // Every current screen is told to exit (through a snapshot of the list), then the
            // ocean loop starts and the new stack is added. An unrecognised name leaves only the
            // exiting screens.
            foreach (GameScreen screen in GetScreens())
            {
                screen.ExitScreen();
            }
            iPlayLoop("ocean");
            switch (strScreen)
            {
                case "オープニング":
                    AddScreen(new BackgroundScreen(), null);
                    AddScreen(new OpeningScreen(), null);
                    iScreenMode = ScreenMode.title;
                    break;
                case "メニュー":
                    AddScreen(new BackgroundScreen(), null);
                    AddScreen(new ScoreScreen(), null);
                    AddScreen(new MainMenuScreen(""), null);
                    iScreenMode = ScreenMode.main;
                    break;
            }
        }

        internal void GameClosing(PlayerIndex e)
        {
            // Adds a confirmation box for the player who asked to quit; its selection handler
            // decides whether to close.
            ExitMenuScreen box = new ExitMenuScreen("ゲームをやめますか?");
            box.Selected += MnuExit_Selected;
            AddScreen(box, e);
        }

        private void MnuExit_Selected(object sender, PlayerIndexEventArgs e)
        {
            MenuButton mbtn = (MenuButton)sender;
            // Matches on the button's text: any of the yes-style labels adds a logo screen in
            // close mode, and "いいえ" does nothing, so the box just goes away.
            switch (mbtn.Text)
            {
                case "はい":
                case "終了する":
                case "終わりにする":
                case "ゲームをやめる":
                    AddScreen(new ScrLogo(1, 0.5f, 1.2f, ScreenMode.close), null);
                    break;
                case "いいえ":
                    break;
            }
        }

        public int pyu;
        public void SetFireworks(int iQty, int iPtn, float iSpeed, float minx, float w)
        {
            // Plays a launch sound first, cycling firepyu_1 to firepyu_5 with a random pitch
            // between −0.2 and 0.2.
            float pitch = RandomBetween(-0.2f, 0.2f);
            RandomBetween(0.5f, 1.4f);
            pyu++;
            if (pyu > 5) pyu = 1;
            iPlayPitch("firepyu_" + pyu.ToString(), pitch);
            PSFireBall.iEventRise = true;
            // Launches iQty columns at X = minx + w × column on the bottom edge, e.g. minx 200 and
            // w 100 give 200, 300 and 400. Each column rises as three particles 15 pixels apart at
            // −4 per step on Y; only the lowest carries "f-" and iPtn, so only it triggers a burst
            // in evLostEvent.
            for (int c1 = 0; c1 < iQty; c1++)
            {
                float xPos = minx + w * c1;
                Vector2 startPos = new Vector2(xPos, iAreaFull.Bottom);
                for (int c2 = 0; c2 < 3; c2++)
                {
                    string tag = "";
                    if (c2 == 0)
                    {
                        tag = "f-" + iPtn.ToString();
                    }
                    Color[] cols = new Color[] { Color.White, Color.Black };
                    PSFireBall.AddParticles(tag, startPos + new Vector2(0, -c2 * 15), new Vector2(0, -4f), RandomBetween(0.2f, 0.2f), 1, iSpeed, cols);
                }
            }
        }

        public bool iBuyView = false;
        public void iBuyGame(PlayerIndex playerindex)
        {

            try
            {
                // Only in trial mode: the marketplace opens if the gamer on that controller is
                // signed in to Live; otherwise a notice is shown in the current language. Errors
                // are swallowed.
                if (Guide.IsTrialMode)
                {
                    bool ifSignedInToLive = false;
                    foreach (SignedInGamer g in Gamer.SignedInGamers)
                    {
                        if (g.IsSignedInToLive && playerindex == g.PlayerIndex)
                        {
                            ifSignedInToLive = true;
                            break;
                        }
                    }

                    if (ifSignedInToLive)
                        Guide.ShowMarketplace(playerindex);
                    else
                    {
                        if (CsLanguage.iLanguage == (int)GlobalsGame.EnumLanguage.日本語)
                        {
                            Guide.BeginShowMessageBox(
                            "アカウントを確認してください。",
                            "購入可能なアカウントのコントローラで選択して下さい。",
                            new string[] { "OK" }, 0, MessageBoxIcon.None,
                            null, null);
                        }
                        else
                        {
                            Guide.BeginShowMessageBox(
                            "Please confirm it.",
                            "Please choose it with a commercially-available controller.",
                            new string[] { "OK" }, 0, MessageBoxIcon.None,
                            null, null);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public enum BtnStates
        {
            Normal,
            Move,
            Down,
        }

        /// <summary>
        /// A plain value holder for an on-screen button's area, state, key, text and selection
        /// flag.
        /// </summary>
        public struct iBtnSets
        {
            public Rectangle iBtnPos;
            public BtnStates iBtnState;
            public string iBtnKey;
            public string iBtnText;
            public bool iSelected;
        }

    }
}
