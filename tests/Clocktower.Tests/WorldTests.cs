/*
 * Tests the world around the player through the shared game: doors between rooms and areas, a
 * trigger that unlocks a door, the map overlay and picking up items. Then it tests the frame
 * drawing of Item and Thing on a small hand-made texture. Room changes are made either by pressing
 * E through Use or directly with TestGame.Enter, and the checks read CurrentRoom, the camera,
 * Visited flags and the player's collision list. The map test reads the drawn back buffer back,
 * pixel by pixel.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Clocktower.Tests
{
    /// <summary>
    /// One test a job of the doors, trigger, map and items, through the real Game1, then the rules
    /// they rest on.
    /// </summary>
    public class WorldTests
    {
        /// <summary>
        /// Floor top in the gallery room, used with StandAt to stand the player in that room.
        /// </summary>
        private const int GALLERY_FLOOR = 544;

        /// <summary>
        /// Presses E once, the way a player uses a door: it first waits for the standing state,
        /// then holds E for a single tick and releases it, so that the same press is never read on
        /// the next tick.
        /// </summary>
        private static void Use(TestGame game)
        {
            TestGame.Hold();
            game.TickUntil(() => game.Player._state == Player.States.standing, TestGame.ANIMATION_STEP);
            TestGame.Hold(Keys.E);
            game.Tick();
            TestGame.Hold();
        }

        [Fact]
        public void DoorsLeadBetweenRoomsAndALockedDoorStaysShut()
        {
            TestGame.Play(game =>
            {
                Room hall = game.CurrentRoom;
                Room gallery = game.Areas[0].Rooms[1, 0];
                Room belfry = game.Areas[1].Rooms[0, 0];
                Assert.True(hall.Visited);
                Assert.False(gallery.Visited);

                // Standing at x 1120 in the hall puts the player at the door to the gallery.
                game.StandAt(1120);
                Use(game);
                Assert.Same(gallery, game.CurrentRoom);
                Assert.True(gallery.Visited);
                Assert.Same(gallery.Things, game.Player.collisionObj);
                // Entering the gallery puts the player at (64, 417), and its collision list
                // becomes the gallery's things.
                Assert.Equal(new Point(64, 417), game.Player.Size.Location);

                Door belfryDoor = gallery.Doors.Single(d => d.NextArea == 1);
                game.StandAt(belfryDoor.XPos, GALLERY_FLOOR);
                Use(game);
                // While the door is locked, pressing E leaves the player in the gallery.
                Assert.Same(gallery, game.CurrentRoom);

                belfryDoor.Locked = false;
                Use(game);
                Assert.Same(belfry, game.CurrentRoom);
                Assert.Equal(Vector2.Zero, game.Camera.CameraPosition);

                Use(game);
                Assert.Same(gallery, game.CurrentRoom);
                // Coming back from the belfry puts the player at the belfry door, on the right, so
                // the camera is clamped to x 1280.
                Assert.Equal(new Vector2(1280, 0), game.Camera.CameraPosition);

                game.StandAt(64, GALLERY_FLOOR);
                Use(game);
                Assert.Same(hall, game.CurrentRoom);
                // Back in the hall, the test checks that the hall holds a single beam and that its
                // character is 'S'.
                Assert.Equal('S', hall.Beams.Single().BeamChar);
            });
        }

        [Fact]
        public void TriggerUnlocksTheBelfryDoorOnlyOnce()
        {
            TestGame.Play(game =>
            {
                Room gallery = game.Enter(0, 1, 0);
                Trigger trigger = gallery.Triggers.Single();
                // The trigger's ObjAffected is an index into the room's Things, and here it points
                // to the locked door that leads to area 1.
                Door door = (Door)gallery.Things[trigger.ObjAffected];
                Assert.True(door.Locked);
                Assert.Equal(1, door.NextArea);

                // Standing 200 pixels left of the trigger's rectangle does not trip it; each
                // StandAt runs one tick, so the trigger is checked straight away.
                game.StandAt(trigger.TriggerRect.X - 200, GALLERY_FLOOR);
                Assert.False(trigger.Trigged);
                game.StandAt(trigger.TriggerRect.X, GALLERY_FLOOR);
                Assert.True(trigger.Trigged);
                Assert.False(door.Locked);

                // Relocking the door and stepping out of the rectangle and back in leaves it
                // locked, since a trigger fires only once.
                door.Locked = true;
                game.StandAt(trigger.TriggerRect.X - 200, GALLERY_FLOOR);
                game.StandAt(trigger.TriggerRect.X, GALLERY_FLOOR);
                Assert.True(door.Locked);
            });
        }

        [Fact]
        public void MapShowsTheAreasRoomsAndPausesThePlay()
        {
            TestGame.Play(game =>
            {
                TestGame.Hold(Keys.M);
                game.Tick();
                Assert.True(game.ShowMap);
                TestGame.Hold();
                int y = game.Player.YPos;
                game.Tick(100);
                // While the map is shown, play is paused and the player does not fall or move
                // across a 100 ms tick.
                Assert.Equal(y, game.Player.YPos);

                game.Render();
                Color[] screen = new Color[1280 * 720];
                game.GraphicsDevice.GetBackBufferData(screen);
                // Pixels are indexed row × 1280 + column; both are on row 356, at columns 588 and
                // 684, and are expected to be gold and dim gray.
                Assert.Equal(Color.Gold, screen[356 * 1280 + 588]);
                Assert.Equal(Color.DimGray, screen[356 * 1280 + 684]);

                TestGame.Hold(Keys.M);
                game.Tick();
                Assert.False(game.ShowMap);
            });
        }

        [Fact]
        public void ItemAndThingDrawTheirFrameFromOneRow()
        {
            TestGame.Play(game =>
            {
                using (Texture2D sheet = new Texture2D(game.GraphicsDevice, 2, 2))
                using (RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 2, 1))
                using (SpriteBatch batch = new SpriteBatch(game.GraphicsDevice))
                {
                    // The 2×2 sheet is row-major: red and green on row 0, blue and yellow on row
                    // 1.
                    sheet.SetData(new[] { Color.Red, Color.Green, Color.Blue, Color.Yellow });
                    Item item = new Item(0, 0, false, sheet, 0, 0, 0);
                    Thing thing = new Thing(1, 0, false, sheet, 0, 0, 0);
                    // Both are drawn one pixel wide with frame 1, so both should take the pixel at
                    // column 1, row 0, which is green; PointClamp stops neighbouring texels from
                    // blending in.
                    item.Width = item.Height = thing.Width = thing.Height = 1;
                    game.GraphicsDevice.SetRenderTarget(target);
                    batch.Begin(samplerState: SamplerState.PointClamp);
                    item.Draw(batch, 1);
                    thing.Draw(batch, 1);
                    batch.End();
                    // The render target is released before GetData, and the back buffer is set
                    // again for the game's next draw.
                    game.GraphicsDevice.SetRenderTarget(null);
                    Color[] pixels = new Color[2];
                    target.GetData(pixels);
                    Assert.Equal(new[] { Color.Green, Color.Green }, pixels);
                }
            });
        }

        /// <summary>
        /// With one slot filled, the item goes into slot 1. With five filled, the pick-up fails and
        /// the item stays in the room.
        /// </summary>
        [Theory]
        [InlineData(1, 1)]
        [InlineData(5, -1)]
        public void ItemGoesIntoTheFirstFreeSlot(int itemsHeld, int slot)
        {
            TestGame.Play(game =>
            {
                Item item = game.CurrentRoom.Things.OfType<Item>().Single();
                for (int i = 0; i < itemsHeld; i++)
                    game.Player.Inventory[i] = new Item(0, 0, false, item.Texture, 'I');
                // Stands the player 40 pixels left of the item, on the item's bottom, then runs
                // one tick and one draw before the checks.
                game.StandAt(item.XPos - 40, item.Size.Bottom);
                game.Render();
                if (slot < 0)
                {
                    Assert.Contains(item, game.CurrentRoom.Things);
                    return;
                }
                Assert.Same(item, game.Player.Inventory[slot]);
                Assert.DoesNotContain(item, game.CurrentRoom.Things);
            });
        }
    }
}
