/*
 * Drives the real game through TestGame, the test subclass that runs every test body on one shared
 * game thread after a new game and one tick, and checks the core of play from outside. Each test
 * sets keys with Hold, advances time with Tick or TickUntil, and then reads the player's state,
 * position, speed and sprite offsets, the camera and the clock. Tests that step animations tick by
 * ANIMATION_STEP, so that each tick moves the animation clock once. Because the game object is
 * shared, each test depends on Play calling NewGame before its body runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Clocktower.Tests
{
    /// <summary>
    /// One test a job of the core of play, through the real Game1.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// Top of the first room's floor, and so the Size.Bottom of a player standing on it.
        /// </summary>
        private const int HALL_FLOOR = 640;
        /// <summary>
        /// Left side and top of a block in the first room, used for the edge, the ledge and the
        /// side-collision tests.
        /// </summary>
        private const int BLOCK_LEFT = 832;
        private const int BLOCK_TOP = 448;

        [Fact]
        public void StartOpensTheHallWherePlayerFallsAndLands()
        {
            TestGame.Play(game =>
            {
                // The back buffer is 1280 by 720, which the camera and map tests below depend on.
                Assert.Equal(1280, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Same(game.Areas[0].Rooms[0, 0], game.CurrentRoom);
                // The player collides against the same list as the room's things, not a copy, so
                // changing rooms must swap this reference.
                Assert.Same(game.CurrentRoom.Things, game.Player.collisionObj);
                Assert.True(game.Player.Gravity);

                // After one tick the player is still in the air, and TickUntil fails if it does
                // not land within a thousand ticks.
                game.TickUntil(() => !game.Player.Gravity);
                Assert.Equal(Player.States.landing, game.Player._state);
                Assert.Equal(HALL_FLOOR, game.Player.Size.Bottom);
                Assert.Equal(0, game.Player.YSpeed);
                // Drawing a frame checks only that rendering runs without throwing.
                game.Render();
            });
        }

        [Fact]
        public void RunTurnStopAndIdleFollowTheKeys()
        {
            TestGame.Play(game =>
            {
                game.StandAt(200);
                TestGame.Hold(Keys.D);
                // A single tick with D held already moves the player from standing to starting.
                game.Tick();
                Assert.Equal(Player.States.starting, game.Player._state);
                game.TickUntil(() => game.Player._state == Player.States.running, TestGame.ANIMATION_STEP);
                game.Tick(TestGame.ANIMATION_STEP);
                // The sprite offsets (384 here, 2016 below) are the expected source positions in
                // the sheet once running or turned left.
                Assert.Equal(384, game.Player.YOffset);
                Assert.True(game.Player.XPos > 200);

                TestGame.Hold(Keys.A);
                game.Tick();
                Assert.Equal(Player.States.turning, game.Player._state);
                game.TickUntil(() => game.Player._orientation == Player.Orientations.left, TestGame.ANIMATION_STEP);
                Assert.Equal(2016, game.Player.XOffset);

                // With no keys held, the player goes through stopping, then standing, then idling,
                // with each wait measured in animation steps.
                TestGame.Hold();
                game.TickUntil(() => game.Player._state == Player.States.stopping);
                game.TickUntil(() => game.Player._state == Player.States.standing, TestGame.ANIMATION_STEP);
                game.TickUntil(() => game.Player._state == Player.States.idling, TestGame.ANIMATION_STEP);
            });
        }

        [Fact]
        public void JumpLandsAndWalkingOffAnEdgeFalls()
        {
            TestGame.Play(game =>
            {
                game.StandAt(200);
                TestGame.Hold(Keys.W);
                // W is held for one tick only; the jump keeps going on its own upward (negative)
                // speed.
                game.Tick();
                TestGame.Hold();
                Assert.Equal(Player.States.jumping, game.Player._state);
                Assert.True(game.Player.YSpeed < 0);
                game.TickUntil(() => !game.Player.Gravity);
                Assert.Equal(Player.States.landing, game.Player._state);
                Assert.Equal(HALL_FLOOR, game.Player.Size.Bottom);

                // Puts the player standing 60 pixels in from the block's left side, with feet on
                // the block's top, so that running right walks off the far edge.
                game.Player.XPos = BLOCK_LEFT + 60;
                game.Player.YPos = BLOCK_TOP - game.Player.Height;
                game.Player._state = Player.States.standing;
                TestGame.Hold(Keys.D);
                game.TickUntil(() => game.Player.Gravity);
                Assert.Equal(Player.States.falling, game.Player._state);
                game.TickUntil(() => !game.Player.Gravity);
                Assert.Equal(HALL_FLOOR, game.Player.Size.Bottom);
            });
        }

        [Fact]
        public void LedgeIsGrabbedAndClimbed()
        {
            TestGame.Play(game =>
            {
                game.StandAt(BLOCK_LEFT - 300);
                TestGame.Hold(Keys.D);
                // Running starts 300 pixels before the block, and the jump is pressed only after
                // 100 of them, so the player reaches the ledge while in the air.
                game.TickUntil(() => game.Player.XPos > BLOCK_LEFT - 200);
                TestGame.Hold(Keys.D, Keys.W);
                game.TickUntil(() => game.Player._state == Player.States.grabbing);
                // A grab pins the player's right side to the block's left side and its YPos to the
                // block's top.
                Assert.Equal(BLOCK_LEFT, game.Player.Size.Right);
                Assert.Equal(BLOCK_TOP, game.Player.YPos);

                TestGame.Hold();
                // With keys released, the player still hangs at the ledge after the grab animation
                // reaches frame 3.
                game.TickUntil(() => game.Player.CurrentFrames == 3, TestGame.ANIMATION_STEP);
                Assert.Equal(BLOCK_TOP, game.Player.YPos);
                TestGame.Hold(Keys.W);
                game.Tick();
                Assert.Equal(Player.States.jumping, game.Player._state);
                // D is held during the climb jump so that the player moves over the block and
                // lands on its top.
                TestGame.Hold(Keys.D);
                game.TickUntil(() => !game.Player.Gravity);
                Assert.Equal(BLOCK_TOP, game.Player.Size.Bottom);
            });
        }

        [Fact]
        public void CameraFollowsThePlayerInsideTheRoom()
        {
            TestGame.Play(game =>
            {
                // The second room of area 0 is wider than the screen, so the camera has room to
                // scroll.
                game.Enter(0, 1, 0);
                game.StandAt(1300, 544);
                // The expected camera x is the player's x plus 48 minus 640, which is half the
                // 1280-pixel width: 1300 + 48 − 640 = 708.
                Assert.Equal(new Vector2(1300 + 48 - 640, 0), game.Camera.CameraPosition);
                game.StandAt(2400, 544);
                // Far right, the camera stops at the room's width less one screen, 2560 − 1280 =
                // 1280; far left, below, it stops at zero.
                Assert.Equal(new Vector2(2560 - 1280, 0), game.Camera.CameraPosition);
                game.StandAt(64, 544);
                Assert.Equal(Vector2.Zero, game.Camera.CameraPosition);
            });
        }

        [Fact]
        public void ClockCountsDownByTheTicksTime()
        {
            TestGame.Play(game =>
            {
                game.Clock.MinutesRemaining = 1;
                game.Clock.SecondsRemaining = 0;
                game.Clock.MillisecondsRemaining = 500;
                // A 100 ms tick takes 1:00.500 down to 1:00.400, which shows as "01: 00: 400".
                game.Tick(100);
                Assert.Equal("01: 00: 400", game.Clock.TimeRemaining());
                game.Render();
            });
        }

        [Fact]
        public void PauseStopsEverythingUntilPressedAgain()
        {
            TestGame.Play(game =>
            {
                TestGame.Hold(Keys.P);
                game.Tick();
                Assert.True(game.Paused);
                // Keys are released between the two presses of P, because holding P would toggle
                // the pause again on the next tick.
                TestGame.Hold();
                int y = game.Player.YPos;
                string time = game.Clock.TimeRemaining();
                game.Tick(100);
                Assert.Equal(y, game.Player.YPos);
                Assert.Equal(time, game.Clock.TimeRemaining());
                game.Render();

                TestGame.Hold(Keys.P);
                game.Tick();
                Assert.False(game.Paused);
            });
        }

        [Fact]
        public void LightGoesOutPlayerFaintsAndRecoversWhenTheClockStartsAgain()
        {
            TestGame.Play(game =>
            {
                game.StandAt(200);
                game.Clock.MinutesRemaining = 0;
                game.Clock.SecondsRemaining = 0;
                game.Clock.MillisecondsRemaining = 0;
                game.Tick();
                // At zero time the camera colour's red channel drops to 100 or below on the first
                // tick.
                Assert.True(game.Camera.Colour.R <= 100);

                TestGame.Hold(Keys.D);
                game.Tick();
                // While fainting, the player ignores the held D key and its XSpeed stays zero.
                Assert.Equal(0, game.Player.XSpeed);
                Assert.Equal(Player.States.fainting, game.Player._state);

                game.TickUntil(() => game.Camera.Colour.R > 100, TestGame.ANIMATION_STEP);
                // The light coming back coincides with the clock being reset to START_MINUTES; the
                // player recovers on the next tick.
                Assert.Equal(Game1.START_MINUTES, game.Clock.MinutesRemaining);
                game.Tick();
                Assert.Equal(Player.States.recovering, game.Player._state);
                TestGame.Hold();
                game.TickUntil(() => game.Player._state == Player.States.standing, TestGame.ANIMATION_STEP);
            });
        }
    }
}
