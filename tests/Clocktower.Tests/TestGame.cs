using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Clocktower.Tests
{
    /// <summary>
    /// The real Game1, started in a window (under Xvfb) and then ticked by hand.
    /// </summary>
    internal class TestGame : Game1
    {
        // Milliseconds of a tick that steps the animation clock exactly once
        public const int ANIMATION_STEP = 80;

        private static readonly MethodInfo SetKeys =
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);

        // The one game of the test run, made and played on one thread: SDL and OpenGL keep their
        // state per thread, and SDL now and then hangs for good in disposing a game's window.
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        private static TestGame _game;

        static TestGame()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in Work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private TestGame()
        {
            RunOneFrame();
        }

        /// <summary>
        /// Runs a test's body on the game's thread with play started anew and one tick run, as
        /// when the program starts, and passes on its failure.
        /// </summary>
        public static void Play(Action<TestGame> body)
        {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try
                    {
                        Hold();
                        if (_game == null)
                            _game = new TestGame();
                        _game.NewGame();
                        _game.Tick();
                        body(_game);
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                failure.Throw();
        }

        /// <summary>
        /// Holds exactly these keys down, as the window's key events would.
        /// </summary>
        public static void Hold(params Keys[] keys)
        {
            SetKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        public void Tick(int milliseconds = 16)
        {
            Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds)));
        }

        /// <summary>
        /// Ticks until the condition holds; fails after a thousand ticks.
        /// </summary>
        public void TickUntil(Func<bool> condition, int milliseconds = 16)
        {
            for (int i = 0; i < 1000 && !condition(); i++)
                Tick(milliseconds);
            Assert.True(condition());
        }

        public void Render()
        {
            Draw(new GameTime());
        }

        /// <summary>
        /// Puts the player standing still at x on a floor whose top is at floor.
        /// </summary>
        public void StandAt(int x, int floor = 640)
        {
            Player.XPos = x;
            Player.YPos = floor - Player.Height;
            Player.XSpeed = 0;
            Player.YSpeed = 0;
            Player.Gravity = false;
            Player._state = Player.States.standing;
            Tick();
        }

        /// <summary>
        /// Goes to the room at (x, y) of the area, as its doors do.
        /// </summary>
        public Room Enter(int area, int x, int y)
        {
            EnterRoom(Areas[area], Areas[area].Rooms[x, y]);
            return CurrentRoom;
        }
    }
}
