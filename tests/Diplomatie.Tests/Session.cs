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
        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_PushEvent(byte[] sdlEvent);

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
        private readonly bool ownSaves;
        private readonly object platform;
        private readonly MethodInfo readEvents;

        private Session(int pads, string saves)
        {
            ownSaves = saves == null;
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

        /// <summary>Runs n frames; only the last is drawn (software GL draws slowly), which MonoGame allows.</summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame(i == n - 1);
        }

        private void Frame(bool draw)
        {
            readEvents.Invoke(platform, null);
            if (!draw)
                G.SuppressDraw();
            G.RunOneFrame();
        }

        /// <summary>Presses and releases a pad button (VirtualPad.A, ...), a frame each.</summary>
        public void Press(int button, int pad = 0)
        {
            Hold(button, pad, 1);
            VirtualPad.Press(pad, button, false);
            Frames(1);
        }

        /// <summary>Turns the mouse wheel (SDL_MOUSEWHEEL, its y at byte 20) for one frame.</summary>
        public void Wheel(int clicks)
        {
            byte[] wheel = new byte[56];
            BitConverter.GetBytes(0x403).CopyTo(wheel, 0);
            BitConverter.GetBytes(clicks).CopyTo(wheel, 20);
            SDL_PushEvent(wheel);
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

        /// <summary>The drawing helper, with the loaded textures and the minimap.</summary>
        public DrawSlave DS { get { return (DrawSlave)typeof(Game1).GetField("DS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(G); } }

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
                bool there = !(right || left || down || up);
                Frame(there);
                if (there)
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

        /// <summary>
        /// Moves pad 0's cursor over a case of the map (its middle, as MapDraw draws it) and checks
        /// that the game reads that case under it.
        /// </summary>
        public void AimAt(Point c)
        {
            Vector2 size = G.getCaseSize();
            Point view = D.getWindowManager().getPos(0);
            float shift = c.Y % 2 == 0 ? size.X / 2 : 0;
            Aim((int)(100 + c.X * size.X + shift + size.X / 2 - view.X), (int)(c.Y * size.Y + size.Y * 2 / 3 - view.Y));
            Assert.Equal(c, D.getCursorCase(0));
        }

        /// <summary>From the welcome page to a free game of one player: Play, free game, Start, Go.</summary>
        public void FreeGame()
        {
            Claim();
            Click(0);
            Click(3);
            Click(1);
            Click(0);
            Assert.False(G.inMenu);
        }

        /// <summary>
        /// Clears the world to land, 18 cases a side, with no camp, then places a city for camp 0, 1, ...
        /// at each point given, through the game's own Data.setCity. The page and the players stay.
        /// </summary>
        public void BlankWorld(params Point[] cities)
        {
            G.mapSize = new Point(18, 18);
            D.reset();
            for (int x = 0; x < 18; x++)
                for (int y = 0; y < 18; y++)
                    D.getMap().setGround(new Point(x, y), 1);
            for (int camp = 0; camp < cities.Length; camp++)
                D.setCity(cities[camp], camp);
        }

        /// <summary>The case of a tower of the camp.</summary>
        public Point Tower(int camp)
        {
            for (int x = 0; x < G.mapSize.X; x++)
                for (int y = 0; y < G.mapSize.Y; y++)
                    if (D.getMap().getDeco(new Point(x, y)) == 5 && D.getMap().getCamp(new Point(x, y)) == camp)
                        return new Point(x, y);
            throw new InvalidOperationException("camp " + camp + " has no tower");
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
            if (ownSaves && Directory.Exists(Saves))
                Directory.Delete(Saves, true);
        }
    }
}
