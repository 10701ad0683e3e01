// Stand-in for the Xbox 360 pads, a device this machine does not have. It attaches virtual game
// controllers through SDL, the library MonoGame already loads, so that MonoGame's GamePad sees them;
// the keyboard presses the buttons of the first one. Its module initializer attaches that pad before
// Program.Main runs. Keys: Enter Start, Escape Back, arrows the D-pad, S A, D B, F X, G Y, 1 LB, 2 RB,
// 3 the left stick's button (LT), 4 the right stick's button (RT).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Diplomatie
{
    internal static class VirtualPad
    {
        private const string SDL = "libSDL2-2.0.so.0";
        private const int SDL_KEYDOWN = 0x300, SDL_KEYUP = 0x301;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int EventFilter(IntPtr userdata, IntPtr sdlEvent);

        [DllImport(SDL)] private static extern int SDL_InitSubSystem(uint flags);
        [DllImport(SDL)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] private static extern void SDL_AddEventWatch(EventFilter filter, IntPtr userdata);

        // SDL_GameControllerButton numbers, which a virtual controller's buttons follow.
        internal const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftStick = 7, RightStick = 8,
            LeftShoulder = 9, RightShoulder = 10, Up = 11, Down = 12, Left = 13, Right = 14;

        // Scancode -> button, with the keys GameControl.checkKey gives the same names.
        private static readonly Dictionary<int, int> keys = new Dictionary<int, int>
        {
            { 40, Start }, { 41, Back }, { 82, Up }, { 81, Down }, { 80, Left }, { 79, Right },
            { 22, A }, { 7, B }, { 9, X }, { 10, Y },
            { 30, LeftShoulder }, { 31, RightShoulder }, { 32, LeftStick }, { 33, RightStick },
        };

        // SDL device index -> open joystick; SDL numbers its pads anew each time it starts.
        private static readonly Dictionary<int, IntPtr> pads = new Dictionary<int, IntPtr>();
        private static readonly Dictionary<int, long> pressedAt = new Dictionary<int, long>();
        private static readonly EventFilter watch = OnEvent; // kept alive while SDL holds it

        [ModuleInitializer]
        internal static void AttachKeyboardPad()
        {
            // SDL announces a pad only once its joystick and controller parts run; MonoGame adds
            // the pad when its loop reads that announcement.
            SDL_InitSubSystem(0x200 | 0x2000); // SDL_INIT_JOYSTICK | SDL_INIT_GAMECONTROLLER
            Attach();
            SDL_AddEventWatch(watch, IntPtr.Zero);
        }

        // Attaches one more pad; the first is PlayerIndex.One.
        internal static void Attach()
        {
            int index = SDL_JoystickAttachVirtual(1, 6, 15, 0); // 1: SDL_JOYSTICK_TYPE_GAMECONTROLLER
            pads[index] = SDL_JoystickOpen(index);
        }

        internal static void Press(int pad, int button, bool down)
        {
            SDL_JoystickSetVirtualButton(pads[pad], button, (byte)(down ? 1 : 0));
        }

        private static int OnEvent(IntPtr userdata, IntPtr sdlEvent)
        {
            int type = Marshal.ReadInt32(sdlEvent);
            int button;
            if (type == SDL_KEYDOWN && keys.TryGetValue(Marshal.ReadInt32(sdlEvent, 16), out button))
            {
                pressedAt[button] = Environment.TickCount64;
                Press(0, button, true);
            }
            else if (type == SDL_KEYUP && keys.TryGetValue(Marshal.ReadInt32(sdlEvent, 16), out button))
            {
                // The game reads the pad once a frame: a tap shorter than that (xdotool key) is let
                // go a little later, or the game would never see it.
                long held = Environment.TickCount64 - pressedAt[button];
                if (held >= 50)
                    Press(0, button, false);
                else
                    Task.Delay((int)(50 - held)).ContinueWith(t => Press(0, button, false));
            }
            return 1;
        }
    }
}
