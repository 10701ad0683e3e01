using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Diplomatie.Tests
{
    /// <summary>
    /// The game started as Program.Main starts it (new Game1, FirstInit, then frames), played with the
    /// pad stand-in. MonoGame keeps to the first thread that used it, so every session runs on one
    /// thread; each frame reads SDL's events first, as Game.Run does. Saves go to a folder of the test.
    /// </summary>
    sealed class Session : IDisposable
    {
        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_NumJoysticks();

        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Session()
        {
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
        }

        /// <summary>Runs body with a new session on the game's thread; saves is the save folder to use.</summary>
        public static void Play(Action<Session> body, int pads = 1, string saves = null)
        {
            ExceptionDispatchInfo error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { using (Session s = new Session(pads, saves)) body(s); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) error.Throw();
        }

        public readonly Game1 G;
        public readonly string Saves;
        private readonly object platform;
        private readonly MethodInfo readEvents;

        private Session(int pads, string saves)
        {
            Saves = saves ?? Path.Combine(Path.GetTempPath(), "diplomatie-test-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Saves);
            G = new Game1();
            // Each game starts SDL anew (the last one quit it), so its pads are attached again.
            while (SDL_NumJoysticks() < pads)
                VirtualPad.Attach();
            G.FirstInit();
            G.IsFixedTimeStep = false;
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G);
            readEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            Frames(1);
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                readEvents.Invoke(platform, null);
                G.RunOneFrame();
            }
        }

        /// <summary>Presses and releases a pad button (VirtualPad.A, ...), a frame each.</summary>
        public void Press(int button, int pad = 0)
        {
            Hold(button, pad, 1);
            VirtualPad.Press(pad, button, false);
            Frames(1);
        }

        /// <summary>Holds a pad button down for n frames (and leaves it down).</summary>
        public void Hold(int button, int pad, int n)
        {
            VirtualPad.Press(pad, button, true);
            Frames(n);
        }

        /// <summary>The game's data, which Game1 keeps to itself.</summary>
        public Data D { get { return (Data)typeof(Game1).GetField("D", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G); } }

        public Menu M { get { return G.getMenu(); } }

        /// <summary>Moves a pad's cursor to a point of the 800x600 layout with the D-pad.</summary>
        public void Aim(int x, int y, int pad = 0)
        {
            for (int n = 0; n < 400; n++)
            {
                Point p = G.getGameControl().getMousePos(pad);
                bool right = x - p.X > 5, left = p.X - x > 5, down = y - p.Y > 5, up = p.Y - y > 5;
                VirtualPad.Press(pad, VirtualPad.Right, right);
                VirtualPad.Press(pad, VirtualPad.Left, left);
                VirtualPad.Press(pad, VirtualPad.Down, down);
                VirtualPad.Press(pad, VirtualPad.Up, up);
                Frames(1);
                if (!(right || left || down || up))
                    return;
            }
            throw new InvalidOperationException("the cursor did not reach " + x + "," + y);
        }

        /// <summary>Aims at the middle of a button of the pad's page and presses A.</summary>
        public void Click(int button, int pad = 0)
        {
            Vector2 pos = M.getButtonPos(pad, button), size = M.getButtonSize(pad, button);
            Aim((int)(pos.X + size.X / 2), (int)(pos.Y + size.Y / 2), pad);
            Press(VirtualPad.A, pad);
        }

        /// <summary>From the start to the main menu: pad 0 claims the game on the welcome page.</summary>
        public void Claim(int pad = 0)
        {
            Press(VirtualPad.A, pad);
        }

        public void Dispose()
        {
            G.Dispose();
            Guide.IsTrialMode = true;
        }
    }
}
