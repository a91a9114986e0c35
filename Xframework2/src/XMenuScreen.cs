/*
 * Base class for menu screens built from an XMenuEntry list that subclasses fill. HandleEvents
 * reads the active player's pad. Up or down on the DPad or either stick moves the selection with
 * wraparound and plays a sound. A runs the selected entry's OnSelectedEntry, and B or Back calls
 * OnMenuExit. The selected entry then gets the input for its own handling. Update tells each entry
 * whether it is selected, and Draw renders all entries in one immediate-mode batch while DrawMenu
 * is true.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Xframework2
{
    public abstract class XMenuScreen : XGameScreen
    {
        protected List<XMenuEntry> menuEntries = new List<XMenuEntry>();
        protected int selectedEntry;
        public bool DrawMenu=true;

        public XMenuScreen(bool isPopup)
            : base(isPopup)
        {
        }

        public override void HandleEvents(float dT, XInput input)
        {
            // Moves use ButtonPress, so holding a direction steps again only when XInput key
            // repeats force a re-press.
            if(input.ButtonPress(XInput.ActiveIndex,Buttons.DPadUp) ||
                input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickUp) ||
                input.ButtonPress(XInput.ActiveIndex, Buttons.RightThumbstickUp))
            {
                // With three entries, moving up from 0 wraps to 2.
                selectedEntry--;
                if (selectedEntry < 0)
                {
                    selectedEntry = menuEntries.Count - 1;
                }
                XAudioEngine.PlaySoundEffect("MenuMove");
            }

            if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadDown) ||
                input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickDown) ||
                input.ButtonPress(XInput.ActiveIndex, Buttons.RightThumbstickDown))
            {
                // With three entries, moving down from 2 wraps to 0.
                selectedEntry++;
                if (selectedEntry >= menuEntries.Count)
                {
                    selectedEntry = 0;
                }
                XAudioEngine.PlaySoundEffect("MenuMove");
            }

            // The else makes A win over B or Back when both are pressed in the same frame.
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.A))
            {
                OnSelectEntry(selectedEntry);
                XAudioEngine.PlaySoundEffect("MenuAdvance");
            }
            else if (input.ButtonPress(XInput.ActiveIndex, Buttons.B) ||
                input.ButtonPress(XInput.ActiveIndex, Buttons.Back))
            {
                OnMenuExit();
                XAudioEngine.PlaySoundEffect("MenuBack");
            }

            // This runs after any move, so the newly selected entry receives the input. An empty
            // list makes this index throw ArgumentOutOfRangeException.
            menuEntries[selectedEntry].HandleInput(dT, input);
        }

        protected virtual void OnMenuExit()
        {
        }

        protected void OnSelectEntry(int selectedEntry)
        {
            menuEntries[selectedEntry].OnSelectedEntry();
        }

        public override void Update(float dT)
        {
            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Update(dT,i==selectedEntry);
            }
            base.Update(dT);
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            if (DrawMenu)
            {
                // SaveState restores the graphics device state at End, so primitive drawing by
                // other screens is not affected by this batch's settings.
                batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    menuEntries[i].Draw(batch, i == selectedEntry);
                }

                batch.End();
            }
        }
    }
}
