/*
 * Menu entry holding an integer that the player changes in place: single presses step it by one,
 * while holding the right stick sideways adds an amount that grows with hold time. Optional
 * limits, set by SetBottomLimit and SetTopLimit, are applied once per HandleInput after all
 * changes.
 */
using System;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XNAMinesweeper
{
    class NumberMenuItem:XMenuEntry
    {
        private string text;
        private int value;
        /// <summary>
        /// Accumulated dT while the right stick's X is non-zero; reset to 0 as soon as it returns
        /// to exactly 0.
        /// </summary>
        private float timeHeldDown;
        private bool bottomLimited;
        private int minValue;
        private bool topLimited;
        private int maxValue;

        /// <summary>
        /// Gets the current value
        /// NOTE: Do not set the value directly (using NumbersItem.Value = x) this may cause
        /// inconsistent behaviour
        /// </summary>
        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

        float scale = 1;
        public bool IsActive=true;
        public NumberMenuItem(string text, int startingValue)
        {
            this.text = text;
            value = startingValue;
        }

        /// <summary>
        /// Sets the minimum value for this item
        /// </summary>
        /// <param name="value"></param>
        public void SetBottomLimit(int value)
        {
            bottomLimited = true;
            minValue = value;
        }

        /// <summary>
        /// Sets the maximum value for this item
        /// </summary>
        /// <param name="value"></param>
        public void SetTopLimit(int value)
        {
            topLimited = true;
            maxValue = value;
        }

        public override void HandleInput(float dT, XInput input)
        {
           float mod=input.RightThumbstick(XInput.ActiveIndex).X;
           if (mod == 0)
           {
               timeHeldDown = 0;
           }
           else
           {
               timeHeldDown += dT;
           }

           // Step = floor(|x| * held * 0.005). At full deflection it is 0 until held reaches 200,
           // 1 from 200 and 2 from 400; at half deflection it first reaches 1 at 400.
           int nMod=(int)Math.Floor(Math.Abs(mod) * (timeHeldDown * 0.005));
           if(mod>0)
           {
               value+=nMod;
           }
           else if(mod<0)
           {
               value-=nMod;
           }

           if (input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickRight) || input.ButtonPress(XInput.ActiveIndex, Buttons.DPadRight))
           {
               value++;
           }
           if (input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickLeft) || input.ButtonPress(XInput.ActiveIndex, Buttons.DPadLeft))
           {
               value--;
           }

           // Clamping happens here, after stick and button changes, so a limit set past the
           // current value takes effect on the next input pass, not when it is set.
           if (bottomLimited && value < minValue)
               value = minValue;
           if (topLimited && value > maxValue)
               value = maxValue;

            base.HandleInput(dT, input);
        }
        public override void Update(float dT, bool isSelected)
        {
            // Eases scale 3% of the way to 1 each call; selection pins it at 1.5, so after
            // deselection it shrinks gradually, for example from 1.5 to 1.485 on the first call.
            scale = MathHelper.Lerp(scale, 1, 0.03f);
            if (isSelected)
            {
                scale = 1.5f;
            }
        }

        public override void Draw(SpriteBatch batch, bool isSelected)
        {
            string textToPrint = text + ": " + value;
            if (isSelected)
            {
                textToPrint = "< " + textToPrint + " >";
            }
            XFontManager.GetXFont("StandardFont").Print(batch, textToPrint,Position,IsActive?Color.Black:new Color(Color.Black,0.5f), 0, scale);
        }
    }
}
