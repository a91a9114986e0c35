// Stand-in for a game controller, a device these machines don't have: a virtual controller made with
// SDL2's virtual joystick. SDL maps it as a standard pad, so MonoGame's own GamePad reads it as
// player one. A test's own calls press, hold and release a Buttons value; when XNA_VIRTUAL_PAD is
// set, lines on standard input do it: a Buttons name with an optional hold in ms, "wait N",
// "hold NAME" and "release NAME" around other lines, or "unplug" and "plug" for the cable.
// MonoGame only reads a controller that its own loop saw added, so it works under Game.Run().
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public static class VirtualGamePad
    {
        private const string sdl = "libSDL2-2.0.so.0";
        private const uint initGameController = 0x2000;
        private const ushort joystickTypeGameController = 1;
        private const int defaultHold = 100;

        [StructLayout(LayoutKind.Sequential)]
        private struct VirtualJoystickDesc
        {
            public ushort Version;
            public ushort Type;
            public ushort NAxes;
            public ushort NButtons;
            public ushort NHats;
            public ushort VendorId;
            public ushort ProductId;
            public ushort Padding;
            public uint ButtonMask;
            public uint AxisMask;
            public IntPtr Name;
            public IntPtr UserData;
            public IntPtr Update;
            public IntPtr SetPlayerIndex;
            public IntPtr Rumble;
            public IntPtr RumbleTriggers;
            public IntPtr SetLED;
            public IntPtr SendEffect;
        }

        [DllImport(sdl)] private static extern uint SDL_WasInit(uint flags);
        [DllImport(sdl)] private static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(sdl)] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(sdl)] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(sdl)] private static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(sdl)] private static extern int SDL_NumJoysticks();
        [DllImport(sdl)] private static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
        [DllImport(sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        /// <summary>
        /// SDL's standard controller button numbers.
        /// </summary>
        private static readonly Dictionary<Buttons, int> buttons = new Dictionary<Buttons, int>
        {
            { Buttons.A, 0 }, { Buttons.B, 1 }, { Buttons.X, 2 }, { Buttons.Y, 3 },
            { Buttons.Back, 4 }, { Buttons.BigButton, 5 }, { Buttons.Start, 6 },
            { Buttons.LeftStick, 7 }, { Buttons.RightStick, 8 },
            { Buttons.LeftShoulder, 9 }, { Buttons.RightShoulder, 10 },
            { Buttons.DPadUp, 11 }, { Buttons.DPadDown, 12 }, { Buttons.DPadLeft, 13 }, { Buttons.DPadRight, 14 }
        };

        /// <summary>
        /// SDL's standard controller axes and the value that puts each direction at full; SDL's Y
        /// axes point down.
        /// </summary>
        private static readonly Dictionary<Buttons, KeyValuePair<int, short>> axes = new Dictionary<Buttons, KeyValuePair<int, short>>
        {
            { Buttons.LeftThumbstickLeft, new KeyValuePair<int, short>(0, short.MinValue) },
            { Buttons.LeftThumbstickRight, new KeyValuePair<int, short>(0, short.MaxValue) },
            { Buttons.LeftThumbstickUp, new KeyValuePair<int, short>(1, short.MinValue) },
            { Buttons.LeftThumbstickDown, new KeyValuePair<int, short>(1, short.MaxValue) },
            { Buttons.RightThumbstickLeft, new KeyValuePair<int, short>(2, short.MinValue) },
            { Buttons.RightThumbstickRight, new KeyValuePair<int, short>(2, short.MaxValue) },
            { Buttons.RightThumbstickUp, new KeyValuePair<int, short>(3, short.MinValue) },
            { Buttons.RightThumbstickDown, new KeyValuePair<int, short>(3, short.MaxValue) },
            { Buttons.LeftTrigger, new KeyValuePair<int, short>(4, short.MaxValue) },
            { Buttons.RightTrigger, new KeyValuePair<int, short>(5, short.MaxValue) }
        };

        private static IntPtr joystick;

        public static bool IsAttached
        {
            get { return joystick != IntPtr.Zero; }
        }

        /// <summary>
        /// Plugs the controller in; SDL must be up, as it is once the Game is constructed.
        /// </summary>
        public static void Attach()
        {
            if (IsAttached)
            {
                return;
            }

            VirtualJoystickDesc desc = new VirtualJoystickDesc();
            desc.Version = 1;
            desc.Type = joystickTypeGameController;
            desc.NAxes = 6;
            desc.NButtons = 15;
            desc.Name = Marshal.StringToHGlobalAnsi("Virtual controller");
            int index = SDL_JoystickAttachVirtualEx(ref desc);
            if (index < 0)
            {
                throw new InvalidOperationException("SDL could not attach the virtual controller");
            }
            joystick = SDL_JoystickOpen(index);
        }

        /// <summary>
        /// Unplugs the controller.
        /// </summary>
        public static void Detach()
        {
            if (!IsAttached)
            {
                return;
            }

            int instance = SDL_JoystickInstanceID(joystick);
            SDL_JoystickClose(joystick);
            joystick = IntPtr.Zero;
            for (int i = 0; i < SDL_NumJoysticks(); i++)
            {
                if (SDL_JoystickGetDeviceInstanceID(i) == instance)
                {
                    SDL_JoystickDetachVirtual(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Holds a button down, or puts a stick direction or a trigger at full, until Release.
        /// </summary>
        public static void Hold(Buttons button)
        {
            set(button, true);
        }

        public static void Release(Buttons button)
        {
            set(button, false);
        }

        /// <summary>
        /// Holds a button for the given time, then releases it; it blocks, so it is for another
        /// thread than the game's.
        /// </summary>
        public static void Press(Buttons button, int holdMilliseconds)
        {
            Hold(button);
            Thread.Sleep(holdMilliseconds);
            Release(button);
        }

        private static void set(Buttons button, bool down)
        {
            if (buttons.ContainsKey(button))
            {
                SDL_JoystickSetVirtualButton(joystick, buttons[button], (byte)(down ? 1 : 0));
            }
            else if (axes.ContainsKey(button))
            {
                // A trigger rests at the axis' minimum, as SDL starts it; at 0 it reads half pulled.
                short rest = axes[button].Key >= 4 ? short.MinValue : (short)0;
                SDL_JoystickSetVirtualAxis(joystick, axes[button].Key, down ? axes[button].Value : rest);
            }
        }

        [ModuleInitializer]
        internal static void StartFromEnvironment()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("XNA_VIRTUAL_PAD")))
            {
                return;
            }

            Thread reader = new Thread(readStandardInput);
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Waits for the game to start SDL, attaches, then plays the lines typed on standard input.
        /// </summary>
        private static void readStandardInput()
        {
            while (SDL_WasInit(initGameController) == 0)
            {
                Thread.Sleep(50);
            }
            Attach();

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int time = defaultHold;
                Buttons button;
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "unplug")
                {
                    Detach();
                }
                else if (words[0] == "plug")
                {
                    Attach();
                }
                else if (words[0] == "hold" || words[0] == "release")
                {
                    if (words.Length < 2 || !Enum.TryParse(words[1], true, out button))
                    {
                        Console.Error.WriteLine("Unknown button: " + (words.Length < 2 ? "" : words[1]));
                    }
                    else if (words[0] == "hold")
                    {
                        Hold(button);
                    }
                    else
                    {
                        Release(button);
                    }
                }
                else if (words.Length > 1 && !int.TryParse(words[1], out time))
                {
                    continue;
                }
                else if (words[0] == "wait")
                {
                    Thread.Sleep(time);
                }
                else if (Enum.TryParse(words[0], true, out button))
                {
                    Press(button, time);
                }
                else
                {
                    Console.Error.WriteLine("Unknown button: " + words[0]);
                }
            }
        }
    }
}
