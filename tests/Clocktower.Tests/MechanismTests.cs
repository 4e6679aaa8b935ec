/*
 * Tests the rooms' mechanisms by driving the real Game1 through a TestGame helper that plays
 * ticks, holds keys, places the player and enters rooms. The tests then check the state that
 * Update and Draw leave on platforms, levers, mirrors, beams, boxes, the weight switch and the
 * Hall's wall clock. The beam tests build a bare Room and call FindBeamPath directly, so only the
 * given beam and Things shape the path.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Clocktower.Tests
{
    /// <summary>
    /// One test a job of the rooms' mechanisms, through the real Game1, then the rules they rest on.
    /// </summary>
    public class MechanismTests
    {
        /// <summary>
        /// The top of the Gallery's two raised floors and of its moving platform, which all start
        /// at y 544.
        /// </summary>
        private const int GALLERY_FLOOR = 544;

        [Fact]
        public void PlatformBouncesAndCarriesThePlayerWhoCanDropThroughIt()
        {
            TestGame.Play(game =>
            {
                Room gallery = game.Enter(0, 1, 0);
                Platform platform = gallery.Things.OfType<Platform>().Single();
                int x = platform.XPos;
                // A tick of 80 ms moves the platform by one UpdatePos and gives Animate exactly
                // one 80 ms step.
                game.Tick(80);
                Assert.Equal(x + 2, platform.XPos);
                int frame = platform.SpriteSheetRect.X;
                game.Tick(80);
                // The next animation step shows the other frame: the two frames' X values add to
                // 96.
                Assert.Equal(96 - frame, platform.SpriteSheetRect.X);
                game.TickUntil(() => platform.XSpeed < 0);
                // The platform turns once it passes EndX2, so its edge is at most one 2-pixel step
                // beyond it.
                Assert.True(platform.Size.Right <= platform.EndX2 + 2);

                // Standing on the platform makes Support find it, so Collide copies its XSpeed of
                // -2 into PlatSpeed.
                game.StandAt(platform.XPos, GALLERY_FLOOR);
                Assert.Equal(-2, game.Player.PlatSpeed);
                int playerX = game.Player.XPos;
                for (int i = 0; i < 10; i++)
                    game.Tick();
                // Ten ticks at -2 carry the player 20 pixels left, with the feet kept on the
                // platform top.
                Assert.Equal(playerX - 20, game.Player.XPos);
                Assert.Equal(GALLERY_FLOOR, game.Player.Size.Bottom);

                // On this tick the player starts jumping with a downward speed from the ground, so
                // Collide marks the platform underfoot as _dropThrough. Support then ignores the
                // platform and the player falls.
                TestGame.Hold(Keys.S);
                game.Tick();
                TestGame.Hold();
                Assert.True(game.Player.Gravity);
                game.TickUntil(() => !game.Player.Gravity);
                // The player lands on the Gallery's low floor at 672, a plain solid, so PlatSpeed
                // goes back to 0.
                Assert.Equal(672, game.Player.Size.Bottom);
                Assert.Equal(0, game.Player.PlatSpeed);
            });
        }

        /// <summary>
        /// The two Hall time levers wind the clock by +30 and -15 seconds. The expected times are
        /// 1:00.900 moved by that amount, less the 640 ms that the 40 ticks count down.
        /// </summary>
        [Theory]
        [InlineData(30, "01: 30: 260")]
        [InlineData(-15, "00: 45: 260")]
        public void TimeLeverWindsTheClockOnceAPress(int seconds, string time)
        {
            TestGame.Play(game =>
            {
                Lever lever = game.CurrentRoom.Things.OfType<Lever>().Single(l => l.ChangeValue == seconds);
                game.StandAt(lever.XPos - 40);
                game.Clock.MinutesRemaining = 1;
                game.Clock.SecondsRemaining = 0;
                game.Clock.MillisecondsRemaining = 900;
                TestGame.Hold(Keys.E);
                game.Tick();
                // Activate runs only on the tick the state turns to activating, so holding E pulls
                // the lever once.
                Assert.Equal(Player.States.activating, game.Player._state);
                Assert.True(lever.Pulled);
                for (int i = 1; i < 40; i++)
                    game.Tick();
                Assert.Equal(time, game.Clock.TimeRemaining());
                // By the fortieth tick the lever's animation has run to its end and cleared
                // Pulled.
                Assert.False(lever.Pulled);
            });
        }

        [Fact]
        public void LeverAnimationTurnsAndEndsWhateverTheStep()
        {
            TestGame.Play(game =>
            {
                Lever lever = game.CurrentRoom.Things.OfType<Lever>().First();
                lever.Pulled = true;
                lever.MoveLever(1);
                lever.MoveLever(2);
                // Steps of 1 and then 2 leave the frame at X 64. A further step of 2 goes past the
                // last frame, yet the lever still ends at X 0 and unpulled.
                Assert.Equal(64, lever.SpriteSheetRect.X);
                lever.MoveLever(2);
                Assert.Equal(0, lever.SpriteSheetRect.X);
                Assert.False(lever.Pulled);
            });
        }

        [Fact]
        public void MirrorLeverTurnsTheMirrorAndTheBeam()
        {
            TestGame.Play(game =>
            {
                Mirror mirror = game.CurrentRoom.Things.OfType<Mirror>().Single();
                Lever lever = game.CurrentRoom.Things.OfType<Lever>().Single(l => l.FirstAffected == mirror);
                // At its starting angle of 90 the mirror lets the source beam go on south as one
                // beam.
                Assert.Equal('S', game.CurrentRoom.Beams.Single().BeamChar);
                game.StandAt(lever.XPos - 40);
                TestGame.Hold(Keys.E);
                game.Tick();
                TestGame.Hold();
                game.Tick();
                game.TickUntil(() => !mirror.Changing);
                // The lever's 45 is added to the starting 90. UpdateRoom traces the beams again
                // each tick while the mirror turns.
                Assert.Equal(135, mirror.Angle);
                Assert.Equal('W', game.CurrentRoom.Beams.Single().BeamChar);
                game.Render();
            });
        }

        /// <summary>
        /// Each turn adds to the starting 90, giving angles 90, 135, 180, 225 and 45. Angles 225
        /// and 45 both send the beam east to the room edge at 640 + 640 = 1280, and 180 leaves no
        /// beam past the mirror.
        /// </summary>
        [Theory]
        [InlineData(0, 'S', 576, 384, 32, 256)]
        [InlineData(45, 'W', 0, 320, 544, 32)]
        [InlineData(90, ' ', 0, 0, 0, 0)]
        [InlineData(135, 'E', 640, 320, 640, 32)]
        [InlineData(-45, 'E', 640, 320, 640, 32)]
        public void BeamTurnsAtTheMirrorAndStopsAtAPlainThingOrTheRoomEdge(int turn, char direction, int x, int y, int width, int height)
        {
            TestGame.Play(game =>
            {
                Mirror mirror = game.CurrentRoom.Things.OfType<Mirror>().Single();
                mirror.ChangeAngle(turn);
                // The first tick starts the turn; ticks then go on until the mirror stops turning.
                game.Tick();
                game.TickUntil(() => !mirror.Changing);
                // The source always stops at the mirror's top, y 288, whatever the angle.
                Assert.Equal(288, game.CurrentRoom.Source.Size.Bottom);
                if (direction == ' ')
                {
                    Assert.Empty(game.CurrentRoom.Beams);
                    return;
                }
                Beam beam = game.CurrentRoom.Beams.Single();
                Assert.Equal(direction, beam.BeamChar);
                Assert.Equal(x, beam.XPos);
                Assert.Equal(y, beam.YPos);
                Assert.Equal(width, beam.Width);
                Assert.Equal(height, beam.Height);
            });
        }

        [Theory]
        [InlineData('N', 100, 0, 32, 228)]
        [InlineData('W', 0, 100, 228, 32)]
        public void BeamStoppedByTheRoomsTopOrLeftEdgeStillReachesItsOrigin(char direction, int x, int y, int width, int height)
        {
            TestGame.Play(game =>
            {
                Room room = new Room("Test");
                room.Size = new Vector2(1280, 720);
                Texture2D texture = game.CurrentRoom.Source.Texture;
                Beam beam = new Beam(100, 100, texture, 0, 0, 0, 3, direction);
                room.FindBeamPath(beam, texture, texture);
                // The beam stops at the edge at 0, and its rectangle still reaches back to 228,
                // covering its origin at 100.
                Assert.Equal(new Rectangle(x, y, width, height), beam.Size);
            });
        }

        [Fact]
        public void BeamPathEndsInARingOfMirrors()
        {
            TestGame.Play(game =>
            {
                Room room = new Room("Test");
                room.Size = new Vector2(1280, 720);
                Texture2D mirror = game.CurrentRoom.Things.OfType<Mirror>().Single().Texture;
                // Four mirrors sit at the corners of a rectangle. The beam going south from (232,
                // 250) turns east at the bottom-left mirror, north at the bottom-right, west at
                // the top-right and south at the top-left, back into the first mirror.
                room.Things.Add(new Mirror(200, 400, mirror, 0, 0, 0, 45));
                room.Things.Add(new Mirror(600, 400, mirror, 0, 0, 0, 135));
                room.Things.Add(new Mirror(600, 100, mirror, 0, 0, 0, 45));
                room.Things.Add(new Mirror(200, 100, mirror, 0, 0, 0, 135));
                Texture2D texture = game.CurrentRoom.Source.Texture;
                room.FindBeamPath(new Beam(232, 250, texture, 0, 0, 0, 3, 'S'), texture, texture);
                // The path stops once it closes the ring, so Beams holds exactly one beam for each
                // turn.
                Assert.Equal("ENWS", new string(room.Beams.Select(b => b.BeamChar).ToArray()));
            });
        }

        [Fact]
        public void BoxIsPushedUntilASolidStopsIt()
        {
            TestGame.Play(game =>
            {
                Room gallery = game.Enter(0, 1, 0);
                Thing box = gallery.Things.Single(t => t.Pushable);
                game.StandAt(box.XPos - 120, GALLERY_FLOOR);
                TestGame.Hold(Keys.D);
                game.TickUntil(() => game.Player._state == Player.States.pushing);
                // Push moves the box with the player until the solid block whose left side is at
                // 1696 stops it. The player stays against the box's left side.
                game.TickUntil(() => box.Size.Right == 1696);
                for (int i = 0; i < 10; i++)
                    game.Tick();
                Assert.Equal(1696, box.Size.Right);
                Assert.Equal(box.XPos, game.Player.Size.Right);
            });
        }

        [Fact]
        public void WeightSwitchSlidesTheGateAndBringsItBack()
        {
            TestGame.Play(game =>
            {
                Room gallery = game.Enter(0, 1, 0);
                Switch weightSwitch = gallery.Things.OfType<Switch>().Single();
                Thing box = gallery.Things.Single(t => t.Pushable);
                Thing gate = weightSwitch.FirstAffected;
                game.Tick();
                Assert.Equal(224, gate.YPos);

                // The box's weight of 10 meets the switch's need of 10, so UpdateSwitch
                // deactivates the switch and starts the slide.
                box.XPos = weightSwitch.XPos + 32;
                game.Tick();
                Assert.False(weightSwitch.Active);
                game.TickUntil(() => weightSwitch.TimeActive);
                // The gate has slid up by at least its own height of 320.
                Assert.True(gate.YPos <= 224 - 320);

                box.XPos = 1408;
                game.Tick(1000);
                // With the box moved off, the gate stays up for a while, then returns before the
                // switch becomes active again.
                Assert.True(gate.YPos <= 224 - 320);
                game.TickUntil(() => weightSwitch.Active, 100);
                Assert.Equal(224, gate.YPos);
            });
        }

        [Fact]
        public void ClockAnimationSteps()
        {
            TestGame.Play(game =>
            {
                AnimationObjects clock = game.CurrentRoom.AnimationObjs.Single();
                game.Tick(80);
                int x = clock.SpriteSheetRect.X;
                game.Tick(80);
                // The sheet's frame X steps by the frame width of 64 and wraps at 256, four frames
                // across.
                Assert.Equal((x + 64) % 256, clock.SpriteSheetRect.X);
                Assert.Equal(64, clock.SpriteSheetRect.Width);
            });
        }
    }
}
