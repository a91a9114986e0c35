using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Xframework2
{
    /// <summary>
    /// Keeps a save device selected while started, asking again when the device is missing or
    /// removed.
    /// </summary>
    public class XStorageDeviceHandler:GameComponent
    {
        private static StorageDevice device;
        private bool attemptingToObtainDevice = false;

        private static bool started = false;

        public static StorageDevice Device
        {
            get { return device; }
        }

        public XStorageDeviceHandler(Game game):base(game)
        {
        }

        public static void Start()
        {
            started = true;
        }

        public static void Stop()
        {
            started = false;
            device=null;
        }

        //most important part. asks for a new device everytime the old one is removed
        //until the handler is stopped.
        public override void Update(GameTime gameTime)
        {
            if (started)
            {
                // attemptingToObtainDevice stops the selector from being opened again while an
                // earlier request is still pending.
                if (device == null && !attemptingToObtainDevice && !Guide.IsVisible)
                {
                    attemptingToObtainDevice = true;
                    Guide.BeginShowStorageDeviceSelector(new AsyncCallback(deviceSelected), new object());
                }

                // A removed device is cleared and the player is asked whether to disable saving,
                // once no other guide is showing. The flag stays set until the message box ends.
                if (device != null && !device.IsConnected && !Guide.IsVisible)
                {
                    device = null;
                    attemptingToObtainDevice = true;
                    List<string> response = new List<string>();
                    response.Add("Yes");
                    response.Add("No");
                    while (Guide.IsVisible) { }//wait until the other guide has been closed. this prevents a crash.
                    Guide.BeginShowMessageBox(XInput.ActiveIndex, "Warning!", "Storage device removed, do you wish to disable saving?", response, 0, MessageBoxIcon.Warning, new AsyncCallback(endMessageBox), null);
                }
            }
            base.Update(gameTime);
        }

        void deviceSelected(IAsyncResult result)
        {
            // Runs on the callback's thread, not in Update.
            device = Guide.EndShowStorageDeviceSelector(result);

            // A null result means nothing was chosen; a Yes answer then stops the handler.
            if (device == null)
            {
                List<string> response = new List<string>();
                response.Add("Yes");
                response.Add("No");
                while (Guide.IsVisible) { }//wait until the other guide has been closed. this prevents a crash.
                Guide.BeginShowMessageBox(XInput.ActiveIndex, "Warning!", "No storage device selected, do you wish to disable saving?", response, 0, MessageBoxIcon.Warning, new AsyncCallback(endMessageBox), null);
            }
            else
            {
                attemptingToObtainDevice = false;
            }
        }

        void endMessageBox(IAsyncResult result)
        {
            int? index = Guide.EndShowMessageBox(result);
            // Cleared before the answer is checked, so a No or a dismissed box lets Update show
            // the selector again.
            attemptingToObtainDevice = false;
            if (index == null)
                return;


            // Button 0 is "Yes" in the list passed to BeginShowMessageBox.
            if (index == 0)
            {
                Stop();
            }
        }
    }
}
