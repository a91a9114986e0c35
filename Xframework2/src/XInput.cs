/*
 * Polls gamepads for up to four players and keeps each pad's current and previous state, so
 * callers can tell a fresh press from a hold. Update must run once per frame before any query. It
 * copies the current states into LastGamePadStates, reads new ones, counts down vibration timers,
 * and stops motors whose time has run out. When key repeats are enabled, an expired repeat timer
 * sets ignoreThisOne for one frame. During that frame OldButtonState reports false, so a held
 * button reads as a new press again. The vibration timers are static and shared by every instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Xframework2
{
    public class XInput
    {
        public const int MaxInputs = 4;
        public static PlayerIndex ActiveIndex = PlayerIndex.One;
        /// <summary>
        /// This value is added to noToIgnore each time the repeat timer expires.
        /// </summary>
        private const int ignore = -1;

        private float keyRepeatTimer;
        private float keyRepeatReset;
        private bool keyRepeatsEnabled;
        private bool ignoreThisOne;
        static float[] controlVibrationTimer = new float[MaxInputs];
        /// <summary>
        /// It starts at -1 and only ever has ignore added to it, so it goes -2, -3 and so on. The
        /// test in Update therefore holds on every expiry.
        /// </summary>
        private int noToIgnore=-1;

        public readonly GamePadState[] CurrentGamePadStates;
        public readonly GamePadState[] LastGamePadStates;

        public XInput()
        {
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            for (int i = 0; i < MaxInputs; i++)
            {
                XInput.controlVibrationTimer[i] = 0.0f;
            }
        }

        public void EnableKeyRepeats(float timer)
        {
            keyRepeatsEnabled = true;
            // Both the countdown and the reload value take the same period, in the units of dT.
            // The manager passes milliseconds, so 200 means a repeat every 200 ms.
            keyRepeatReset = keyRepeatTimer = timer;
        }

        public void DisableKeyRepeats()
        {
            keyRepeatsEnabled = false;
        }

        public void Update()
        {
            // Passing zero leaves the vibration and repeat timers where they are. Pads whose timer
            // is already at or below zero still get their motors set to off.
            Update(0);
        }

        public void Update(float dT)
        {
            // The flag is cleared at the start of every Update, so a forced re-press lasts exactly
            // one frame.
            ignoreThisOne = false;
            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);


                // The timer is decremented before the comparison and keeps falling below zero once
                // it expires. Idle pads are therefore sent a zero vibration on every Update.
                if ((XInput.controlVibrationTimer[i] -= dT) <= 0)
                {
                    GamePad.SetVibration((PlayerIndex)i, 0.0f, 0.0f);
                }
            }

            if (keyRepeatsEnabled)
            {
                // With a reload of 200 and dT of 16, the timer reaches -8 on the 13th frame. It is
                // then reloaded to a full 200; the overshoot is not carried over.
                if ((keyRepeatTimer -= dT) <= 0)
                {
                    if ((noToIgnore += ignore) <= 0)
                    {
                        ignoreThisOne = true;
                    }

                    keyRepeatTimer = keyRepeatReset;
                }
            }
        }

        public bool ControlIsConnected(PlayerIndex p)
        {
            return CurrentGamePadStates[(int)p].IsConnected;
        }

        #region key/button states
        public bool OldButtonState(PlayerIndex p, Buttons b)
        {
            // While the flag is set, every edge query treats the button as previously up.
            // ButtonPress is true for a held button, ButtonDown and ButtonRelease are false, and
            // ButtonUp depends only on the current state.
            if (ignoreThisOne)
            {
                return false;
            }
            return LastGamePadStates[(int)p].IsButtonDown(b);
        }

        public bool CurrentButtonState(PlayerIndex p, Buttons b)
        {
            return CurrentGamePadStates[(int)p].IsButtonDown(b);
        }

        public bool ButtonPress(PlayerIndex p, Buttons b)
        {
            return (CurrentButtonState(p, b) && !OldButtonState(p, b));
        }

        public bool ButtonDown(PlayerIndex p, Buttons b)
        {
            return (CurrentButtonState(p, b) && OldButtonState(p, b));
        }

        public bool ButtonUp(PlayerIndex p, Buttons b)
        {
            return (!CurrentButtonState(p, b) && !OldButtonState(p, b));
        }

        public bool ButtonRelease(PlayerIndex p, Buttons b)
        {
            return (!CurrentButtonState(p, b) && OldButtonState(p, b));
        }
        #endregion key/button states

        #region right stick
        public Vector2 RightThumbstick(PlayerIndex p)
        {
            return CurrentGamePadStates[(int)p].ThumbSticks.Right;
        }

        public Vector2 OldRightThumbstick(PlayerIndex p)
        {
            return LastGamePadStates[(int)p].ThumbSticks.Right;
        }

        public Vector2 RightThumbstickChange(PlayerIndex p)
        {
            // The sign is old minus current. Moving the stick from 0.2 to 0.5 on X gives -0.3, the
            // opposite order from the trigger change methods.
            return (OldRightThumbstick(p) - RightThumbstick(p));
        }
        #endregion right stick

        #region left stick
        public Vector2 LeftThumbstick(PlayerIndex p)
        {
            return CurrentGamePadStates[(int)p].ThumbSticks.Left;
        }

        public Vector2 OldLeftThumbstick(PlayerIndex p)
        {
            return LastGamePadStates[(int)p].ThumbSticks.Left;
        }

        public Vector2 LeftThumbstickChange(PlayerIndex p)
        {
            return (OldLeftThumbstick(p) - LeftThumbstick(p));
        }
        #endregion left stick

        #region right trigger
        public float RightTrigger(PlayerIndex p)
        {
            return CurrentGamePadStates[(int)p].Triggers.Right;
        }

        public float OldRightTrigger(PlayerIndex p)
        {
            return LastGamePadStates[(int)p].Triggers.Right;
        }

        public float RightTriggerChange(PlayerIndex p)
        {
            // The sign is current minus old. Squeezing the trigger from 0.2 to 0.7 gives +0.5.
            return (RightTrigger(p) - OldRightTrigger(p));
        }
        #endregion right trigger

        #region left trigger
        public float LeftTrigger(PlayerIndex p)
        {
            return CurrentGamePadStates[(int)p].Triggers.Left;
        }

        public float OldLeftTrigger(PlayerIndex p)
        {
            return LastGamePadStates[(int)p].Triggers.Left;
        }

        public float LeftTriggerChange(PlayerIndex p)
        {
            return (LeftTrigger(p) - OldLeftTrigger(p));
        }
        #endregion left trigger

        #region controller interaction
        public bool DetectAndSetActivePlayer()
        {
            // Pads are scanned from One to Four, so if several players press A in the same frame,
            // the lowest index wins.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (ButtonPress(i, Buttons.A))
                {
                    XInput.ActiveIndex = i;
                    return true;
                }
            }
            return false;
        }

        public static void VibrateController(PlayerIndex p, float time, float leftMotor, float rightMotor)
        {
            // An expired timer can be far below zero. Resetting it to zero means new time is not
            // swallowed: without this, -500 plus 300 would stop the motors at once, while with it
            // the pad runs for 300.
            if(controlVibrationTimer[(int)p] < 0)
                controlVibrationTimer[(int)p] = 0;

            // Calls made while a pad is vibrating extend it: 100 left plus 300 gives 400. The
            // motor speeds come from the latest call.
            XInput.controlVibrationTimer[(int)p] += time;
            GamePad.SetVibration(p, leftMotor, rightMotor);
        }
        #endregion controller interaction
    }
}
