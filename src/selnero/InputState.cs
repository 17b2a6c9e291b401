/*
 * Keeps two snapshots of keyboard and gamepad state for four player slots, plus mouse state, so
 * that queries can tell a new press or release from a held input. Update must run once per frame
 * before any query: it moves the current readings into the last ones, polls the devices, records
 * the lowest-numbered gamepad with a button held, and sends and expires the vibration requests
 * queued by AddVibration. Most queries take an optional player; null tries players One to Four in
 * order and stops at the first match. The menu and direction helpers combine key and button
 * presses into single actions. The constructor publishes itself through the static Instance
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace selnero
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields
        /// <summary>
        /// Sizes every per-player array and matches the four PlayerIndex values, because queries
        /// index the arrays with (int)playerIndex.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// Assigned in the constructor, so Instance returns the most recently built object and null
        /// before the first one is built.
        /// </summary>
        static InputState m_Instance = null;

        /// <summary>
        /// Update copies these into the Last arrays before it polls again, so a "press" means down
        /// here and up in the matching Last entry.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Mouse state is held once, not per player; OnPress and OnRelease checks compare these two
        /// readings.
        /// </summary>
        public MouseState m_OldMouseState;
        public MouseState m_CurMouseState;

        /// <summary>
        /// Set once a pad reports connected and not cleared anywhere in this class, so it stays
        /// true after the pad is unplugged.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        public TouchCollection TouchState;
        public readonly List<GestureSample> Gestures = new List<GestureSample>();

        /// <summary>
        /// Written only by the Buttons overload of onPress when it confirms a press; with a null
        /// player this is the first player, in order One to Four, whose press passed.
        /// </summary>
        public PlayerIndex lastPlayer;

        public bool mouseuse;
        public int mousetime;

        Vector2 pOne = Vector2.Zero;
        Vector2 pTwo = Vector2.Zero;
        Vector2 pThree = Vector2.Zero;
        Vector2 pFour = Vector2.Zero;

        /// <summary>
        /// One queued rumble request; finalFrame holds an Environment.TickCount deadline and onplay
        /// records whether the motor speeds have been sent.
        /// </summary>
        public class ControllerEvent
        {
            public int finalFrame;
            public PlayerIndex player;
            public float leftMotor;
            public float rightMotor;
            public bool onplay;
        }

        #endregion

        #region constructor
        public InputState(Game game)
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];

            // Both mouse fields start from the same reading, so the first Update cannot report a
            // click or release that never happened.
            m_CurMouseState = Mouse.GetState();
            m_OldMouseState = m_CurMouseState;

            m_Instance = this;

            // The list must exist before the first Update, which walks it every frame.
            Vibrations = new List<ControllerEvent>();
        }

        /// <summary>
        /// The deadline is TickCount plus frames, and TickCount counts milliseconds, so frames acts
        /// as milliseconds: TickCount 10000 with frames 300 expires after 10300. The motors are set
        /// on the next Update.
        /// </summary>
        public void AddVibration(PlayerIndex player, int frames, float leftMotor, float rightMotor)
        {
          ControllerEvent ce = new ControllerEvent();
          ce.finalFrame = Environment.TickCount + frames;
          ce.leftMotor = leftMotor;
          ce.rightMotor = rightMotor;
          ce.player = player;
          ce.onplay = false;
          Vibrations.Add(ce);
        }

        public static InputState Instance
        {
          get
          {
            return m_Instance;
          }
        }

        #endregion

        /// <summary>
        /// True only on the frame the left button changes from released to pressed.
        /// </summary>
        public bool OnPressMouseLeftButton()
        {
            if (m_CurMouseState.LeftButton == ButtonState.Pressed && m_OldMouseState.LeftButton == ButtonState.Released)
            {
                return true;
            }
            return false;
        }

        #region Public Methods

        List<ControllerEvent> Vibrations;

        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update( GameTime gt )
        {
            // The old reading must be saved before the new one is taken; in the other order both
            // fields would hold the same state and no edge could be seen.
            m_OldMouseState = m_CurMouseState;
            m_CurMouseState = Mouse.GetState();

            // Cleared every frame so that only the first active pad found this frame is chosen; if
            // no pad is active, selectedPlayer and pidx keep their earlier values.
            setSelectedPlayer = false;
            
            
                for (int i = 0; i < MaxInputs; i++)
                {
                    LastKeyboardStates[i] = CurrentKeyboardStates[i];
                    LastGamePadStates[i] = CurrentGamePadStates[i];

                    CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                    CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                    // Keep track of whether a gamepad has ever been
                    // connected, so we can detect if it is unplugged.
                    if (CurrentGamePadStates[i].IsConnected)
                    {
                        GamePadWasConnected[i] = true;
                    }
                    // Passing by ref avoids copying the GamePadState struct; the first slot found
                    // in index order wins, for example pads 1 and 3 both active gives
                    // selectedPlayer 1.
                    if (!setSelectedPlayer && IsActiveGamePad(ref CurrentGamePadStates[i]))
                    {
                      selectedPlayer = i;
                      setSelectedPlayer = true;
                      pidx = (PlayerIndex)i;
                    }
                }

                // Each unsent request is sent exactly once. A failed send is swallowed and still
                // marked as sent, so it is never retried. Several requests for one player in the
                // same frame leave the last one's speeds in effect.
                for (int i = 0; i < Vibrations.Count; i++)
                {
                  if (!Vibrations[i].onplay)
                  {
                    try
                    {
                      GamePad.SetVibration(Vibrations[i].player, Vibrations[i].leftMotor, Vibrations[i].rightMotor);
                    }
                    catch 
                    {

                    }

                    Vibrations[i].onplay = true;
                  }
                }

                // Walks backwards so that RemoveAt does not shift an entry that has not been
                // checked yet. An entry is dropped only after its deadline has passed and it has
                // been sent.
                for (int i = Vibrations.Count - 1; i >= 0; i--)
                {
                  if (Vibrations[i].finalFrame < Environment.TickCount)
                  {
                    if (Vibrations[i].onplay)
                    {
                      Vibrations.RemoveAt(i);
                    }
                  }
                }

                // Motors are reset only when the list is empty, and then on every Update while it
                // stays empty. An expired request does not stop the motors while other requests
                // remain queued.
                if (Vibrations.Count == 0)
                {
                  for (int i = 0; i < MaxInputs; i++)
                  {
                    try
                    {
                      GamePad.SetVibration((PlayerIndex)i, 0, 0);
                    }
                    catch
                    {
                    }

                  }
                }

            
        }

        public bool setSelectedPlayer;
        /// <summary>
        /// Holds -1 until Update first sees an active pad.
        /// </summary>
        public int selectedPlayer = -1;
        public PlayerIndex pidx;

        /// <summary>
        /// Checks player One only, not every player.
        /// </summary>
        public bool onPress( Keys key )
        {
            PlayerIndex p;
            return onPress( key, PlayerIndex.One, out p );
        }

        public bool onPress( Buttons key )
        {
            PlayerIndex p;
            return onPress( key, PlayerIndex.One, out p ); 
        }
        /// <summary>
        /// A pad counts as active only when it is connected and has a face, shoulder, Start, Back,
        /// stick-click or DPad button held; triggers and stick movement do not count.
        /// </summary>
        private static bool IsActiveGamePad(ref GamePadState gamePadState)
        {
            if (gamePadState.IsConnected)
            {
                if (gamePadState.Buttons.A == ButtonState.Pressed || 
                    gamePadState.Buttons.B == ButtonState.Pressed || 
                    gamePadState.Buttons.X == ButtonState.Pressed || 
                    gamePadState.Buttons.Y == ButtonState.Pressed || 
                    gamePadState.Buttons.Start == ButtonState.Pressed || 
                    gamePadState.Buttons.Back == ButtonState.Pressed || 
                    gamePadState.Buttons.LeftShoulder == ButtonState.Pressed || 
                    gamePadState.Buttons.RightShoulder == ButtonState.Pressed || 
                    gamePadState.Buttons.LeftStick == ButtonState.Pressed || 
                    gamePadState.Buttons.RightStick == ButtonState.Pressed || 
                    gamePadState.DPad.Up == ButtonState.Pressed || 
                    gamePadState.DPad.Left == ButtonState.Pressed || 
                    gamePadState.DPad.Right == ButtonState.Pressed || 
                    gamePadState.DPad.Down == ButtonState.Pressed)
                {
                    return true;
                }
              return false;
            }
            return false;
        }
        /// <summary>
        /// With a null player the four calls short-circuit, so playerIndex ends as the first player
        /// who pressed the key, or Four if none did.
        /// </summary>
        public bool onPress( Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return ( CurrentKeyboardStates[i].IsKeyDown( key ) &&
                    LastKeyboardStates[i].IsKeyUp( key ) );
            }
            else
            {
                return ( onPress( key, PlayerIndex.One, out playerIndex ) ||
                    onPress( key, PlayerIndex.Two, out playerIndex ) ||
                    onPress( key, PlayerIndex.Three, out playerIndex ) ||
                    onPress( key, PlayerIndex.Four, out playerIndex ) );
            }
        }
        /// <summary>
        /// Same edge test as the key overload, with the same null fallback over players One to
        /// Four.
        /// </summary>
        public bool onPress( Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                bool value = ( CurrentGamePadStates[i].IsButtonDown( button ) &&
                    LastGamePadStates[i].IsButtonUp( button ) );

                if ( value )
                {
                  // A horizontal stick "press" is rejected when the stick's X reading in the
                  // current state is under 0.1 in magnitude, for example LeftThumbstickLeft newly
                  // down with X at -0.05 returns false.
                  if (button == Buttons.LeftThumbstickLeft || button == Buttons.LeftThumbstickRight)
                    {
                        if (Math.Abs(CurrentGamePadStates[i].ThumbSticks.Left.X) < 0.1f)
                        {
                            value = false;
                        }
                    }
                  if (button == Buttons.RightThumbstickLeft || button == Buttons.RightThumbstickRight)
                    {
                        if (Math.Abs(CurrentGamePadStates[i].ThumbSticks.Right.X) < 0.1f)
                        {
                            value = false;
                        }
                    }

                    
                }

                if (value)
                {
                    lastPlayer = controllingPlayer.Value;
                }

                return value;
            }
            else
            {
                return ( onPress( button, PlayerIndex.One, out playerIndex ) ||
                    onPress( button, PlayerIndex.Two, out playerIndex ) ||
                    onPress( button, PlayerIndex.Three, out playerIndex ) ||
                    onPress( button, PlayerIndex.Four, out playerIndex ) );
            }
        }

        


        /// <summary>
        /// Adds up, across all four pads, the last-frame Y value of each stick that is exactly zero
        /// now. Right Y going from 0.8 to 0 and left Y going from -0.3 to 0 give 0.5.
        /// </summary>
        public float GetThumPowerFree()
        {
            float power = 0;
            for ( int i = 0; i < MaxInputs; i++ )
            {
                if ( CurrentGamePadStates[i].ThumbSticks.Right.Y == 0 )
                    if ( LastGamePadStates[i].ThumbSticks.Right.Y != 0 )
                        power += LastGamePadStates[i].ThumbSticks.Right.Y;


                if ( CurrentGamePadStates[i].ThumbSticks.Left.Y == 0 )
                    if ( LastGamePadStates[i].ThumbSticks.Left.Y != 0 )
                        power += LastGamePadStates[i].ThumbSticks.Left.Y;
            }
            return power;
        }
        
        /// <summary>
        /// True only on the frame the middle button goes from pressed to released.
        /// </summary>
        public bool OnReleaseMouseMiddleButton()
        {
            if (m_CurMouseState.MiddleButton == ButtonState.Released && m_OldMouseState.MiddleButton == ButtonState.Pressed)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Checks player One only.
        /// </summary>
        public bool OnPressShift(Keys keys, bool Shift)
        {
            PlayerIndex p;
            return OnPressShift(keys, Shift, PlayerIndex.One, out p);
        }
        /// <summary>
        /// True only when the key is newly pressed and whether either Shift key is held equals the
        /// Shift argument; passing false therefore rejects a Shift-modified press. playerIndex is
        /// left as the onPress call set it.
        /// </summary>
        public bool OnPressShift(Keys keys, bool Shift, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            bool shift = IsDown(Keys.RightShift, controllingPlayer, out playerIndex) || IsDown(Keys.LeftShift, controllingPlayer, out playerIndex);
            if (onPress(keys, controllingPlayer, out playerIndex) && shift == Shift)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With a null player this is true when any slot has the button up, so it is false only
        /// when all four hold it.
        /// </summary>
        public bool IsUp( Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return ( CurrentGamePadStates[i].IsButtonUp( button ) );
            }
            else
            {
                return ( IsUp( button, PlayerIndex.One, out playerIndex ) ||
                    IsUp( button, PlayerIndex.Two, out playerIndex ) ||
                    IsUp( button, PlayerIndex.Three, out playerIndex ) ||
                    IsUp( button, PlayerIndex.Four, out playerIndex ) );
            }
        }

        /// <summary>
        /// Same any-slot rule as the button overload, applied to keyboard keys.
        /// </summary>
        public bool IsUp( Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return ( CurrentKeyboardStates[i].IsKeyUp( key ) );
            }
            else
            {
                return ( IsUp( key, PlayerIndex.One, out playerIndex ) ||
                    IsUp( key, PlayerIndex.Two, out playerIndex ) ||
                    IsUp( key, PlayerIndex.Three, out playerIndex ) ||
                    IsUp( key, PlayerIndex.Four, out playerIndex ) );
            }
        }

        /// <summary>
        /// With a null player this is true as soon as any slot holds the key.
        /// </summary>
        public bool IsDown( Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return ( CurrentKeyboardStates[i].IsKeyDown( key ) );
            }
            else
            {
                return ( IsDown( key, PlayerIndex.One, out playerIndex ) ||
                    IsDown( key, PlayerIndex.Two, out playerIndex ) ||
                    IsDown( key, PlayerIndex.Three, out playerIndex ) ||
                    IsDown( key, PlayerIndex.Four, out playerIndex ) );
            }
        }

        public bool IsDown( Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( controllingPlayer.HasValue )
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return ( CurrentGamePadStates[i].IsButtonDown( button ) );
            }
            else
            {
                return ( IsDown( button, PlayerIndex.One, out playerIndex ) ||
                    IsDown( button, PlayerIndex.Two, out playerIndex ) ||
                    IsDown( button, PlayerIndex.Three, out playerIndex ) ||
                    IsDown( button, PlayerIndex.Four, out playerIndex ) );
            }
        }

        /// <summary>
        /// Checks all players.
        /// </summary>
        public bool IsDown( Buttons button )
        {
            PlayerIndex p;
            return IsDown( button, null , out p );
        }
        /// <summary>
        /// Checks player One only, unlike the Buttons overload above.
        /// </summary>
        public bool IsDown( Keys button )
        {
            PlayerIndex p = PlayerIndex.One;
            PlayerIndex p1;
            return IsDown( button, p, out p1);
        }

        /// <summary>
        /// The button is tested first; when the button test fails, playerIndex comes from the key
        /// test instead.
        /// </summary>
        public bool onKeyButtons( Buttons button, Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex )
        {
            if ( onPress( button, controllingPlayer, out playerIndex ) )
                return true;
            if ( onPress( key, controllingPlayer, out playerIndex ) )
                return true;
            return false;
        }

        #endregion

        #region mouse cursor position

        public Vector2 MousePosition
        {
            get
            {
                // Reads the current mouse state, so it reflects the position at the last Update.
                return new Vector2( m_CurMouseState.X, m_CurMouseState.Y );
            }
        }



        public bool IsDownMouseRightButton()
        {
            if ( m_CurMouseState.RightButton == ButtonState.Pressed )
                return true;
            return false;
        }

        public bool IsDownMouseMiddleButton()
        {
            if ( m_CurMouseState.MiddleButton == ButtonState.Pressed )
                return true;
            return false;
        }

        public int WheelValue()
        {
            // Old minus current: a wheel reading rising from 240 to 360 returns -120, so the sign
            // is opposite to the change in ScrollWheelValue.
            return m_OldMouseState.ScrollWheelValue - m_CurMouseState.ScrollWheelValue;
            }

        /// <summary>
        /// True only on the frame the left button changes from pressed to released.
        /// </summary>
        public bool OnReleaseMouseLeftButton()
        {
            if ( m_CurMouseState.LeftButton == ButtonState.Released && m_OldMouseState.LeftButton == ButtonState.Pressed )
                return true;
            return false;
        }
        #endregion

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            
            // The result is also stored in a static field shared by every instance, which
            // IsMenuSelectUp reads later.
            iOldMenuSelect = onPress(Keys.Space, controllingPlayer, out playerIndex)
                || onPress(Keys.Enter, controllingPlayer, out playerIndex)
                || onPress(Buttons.A, controllingPlayer, out playerIndex)
                || onPress(Buttons.Start, controllingPlayer, out playerIndex);
            return iOldMenuSelect;
        }
        static bool iOldMenuSelect = false;
        public bool IsMenuSelectUp(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {


            // select is true only when none of the four select inputs was newly pressed;
            // playerIndex ends as set by the last call that was evaluated.
            bool select =
                 !onPress(Keys.Space, controllingPlayer, out playerIndex)
                && !onPress(Keys.Enter, controllingPlayer, out playerIndex)
                && !onPress(Buttons.A, controllingPlayer, out playerIndex)
                && !onPress(Buttons.Start, controllingPlayer, out playerIndex);

            bool re = false;
            // True when the stored result of the last IsMenuSelect call is true and one of the
            // select inputs is newly pressed now. The flag changes only when IsMenuSelect runs, so
            // the answer depends on the order of the two calls.
            re = iOldMenuSelect && !select;
            return re;
        }
        /// <summary>
        /// Escape and Back are also pause inputs, so one press can satisfy both IsMenuCancel and
        /// IsPauseGame in the same frame.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return onPress(Keys.Escape, controllingPlayer, out playerIndex)
                || onPress(Buttons.B, controllingPlayer, out playerIndex)
                || onPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Vertical moves use only the left stick, while IsLeft and IsRight accept either stick.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return onPress(Keys.Up, controllingPlayer, out playerIndex)
                || onPress(Buttons.DPadUp, controllingPlayer, out playerIndex)
                || onPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }


        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return onPress(Keys.Down, controllingPlayer, out playerIndex)
                || onPress(Buttons.DPadDown, controllingPlayer, out playerIndex)
                || onPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The stick directions pass through the onPress dead-zone test, so only a clear horizontal
        /// push counts.
        /// </summary>
        public bool IsLeft( PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return onPress(Keys.Left, controllingPlayer, out playerIndex)
                || onPress(Buttons.DPadLeft, controllingPlayer, out playerIndex)
                || onPress(Buttons.RightThumbstickLeft, controllingPlayer, out playerIndex)
                || onPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsRight( PlayerIndex? controllingPlayer )
        {
            PlayerIndex playerIndex;
            return onPress(Keys.Right, controllingPlayer, out playerIndex)
                || onPress(Buttons.DPadRight, controllingPlayer, out playerIndex)
                || onPress(Buttons.RightThumbstickRight, controllingPlayer, out playerIndex)
                || onPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Start is also a menu-select input and Escape and Back are also cancel inputs, so callers
        /// that check several actions see the same press for each of them.
        /// </summary>
        public bool IsPauseGame( PlayerIndex? controllingPlayer )
        {
            PlayerIndex playerIndex;
            return onPress(Keys.Escape, controllingPlayer, out playerIndex)
                || onPress(Buttons.Back, controllingPlayer, out playerIndex)
                || onPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
    }
}
