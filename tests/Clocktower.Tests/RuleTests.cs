/*
 * Tests single rules that play rests on: a wall stopping a falling player, a solid floor resisting
 * the down key, a Player built by its camera-taking constructor, and the clock's text format. All
 * except the clock test run inside the shared game from TestGame.Play. The clock test builds a
 * Timer on its own and needs no game.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Clocktower.Tests
{
    /// <summary>
    /// The rules that the core of play rests on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void FallingBesideABlockStopsAtItsSideAndLandsOnTheFloor()
        {
            TestGame.Play(game =>
            {
                // Starts the player in mid-fall, its left side 100 pixels left of the block at
                // 832, moving right at 8 per tick.
                game.Player.XPos = 832 - 100;
                game.Player.YPos = 480;
                game.Player.XSpeed = 8;
                game.Player._state = Player.States.falling;
                TestGame.Hold(Keys.D);
                game.Tick();
                // After one tick the right side is clamped to the block's side, and the player
                // keeps falling instead of landing.
                Assert.Equal(832, game.Player.Size.Right);
                Assert.Equal(Player.States.falling, game.Player._state);
                game.TickUntil(() => !game.Player.Gravity);
                Assert.Equal(640, game.Player.Size.Bottom);
                Assert.Equal(Player.States.landing, game.Player._state);
            });
        }

        [Fact]
        public void DownKeyDoesNotDropThroughASolidFloor()
        {
            TestGame.Play(game =>
            {
                // Standing on the hall floor, S is held for one tick only; the player must end
                // with its bottom still on 640.
                game.StandAt(200);
                TestGame.Hold(Keys.S);
                game.Tick();
                TestGame.Hold();
                game.TickUntil(() => !game.Player.Gravity);
                Assert.Equal(640, game.Player.Size.Bottom);
            });
        }

        [Fact]
        public void PlayerFromTheSecondConstructorRunsAndDrawsThroughTheCamera()
        {
            TestGame.Play(game =>
            {
                // Builds a second player through the constructor that takes the camera, reusing
                // the game's player texture.
                Player player = new Player(200, 513, 0, 0, true, game.Player.Texture, 0, 0, 0, game.Camera);
                player.Gravity = false;
                player._state = Player.States.standing;
                TestGame.Hold(Keys.D);
                // Move reads the keyboard set by Hold, so from standing it moves the player to
                // starting, just as Game1's tick does.
                player.Move();
                Assert.Equal(Player.States.starting, player._state);
                using (SpriteBatch batch = new SpriteBatch(game.GraphicsDevice))
                {
                    batch.Begin();
                    // The call draws with a null second argument and checks only that the draw
                    // does not throw.
                    player.Draw(batch, null);
                    batch.End();
                }
            });
        }

        /// <summary>
        /// Minutes pad to at least two digits and stay wider when larger (100), seconds pad to two,
        /// and milliseconds to three, with ": " between the parts.
        /// </summary>
        [Theory]
        [InlineData(1, 5, 7, "01: 05: 007")]
        [InlineData(0, 0, 0, "00: 00: 000")]
        [InlineData(12, 34, 56, "12: 34: 056")]
        [InlineData(100, 59, 999, "100: 59: 999")]
        public void ClockTextPadsEachPart(int minutes, int seconds, int milliseconds, string text)
        {
            Timer timer = new Timer(minutes, seconds);
            timer.MillisecondsRemaining = milliseconds;
            Assert.Equal(text, timer.TimeRemaining());
        }
    }
}
