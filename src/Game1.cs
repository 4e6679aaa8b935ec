using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Clocktower
{
    /// <summary>
    /// Builds the level, joins the player, rooms, camera and clock, and drives them each tick.
    /// </summary>
    public class Game1 : Game
    {
        // Minutes the clock counts down from, at the start and after each faint
        public const int START_MINUTES = 2;

        // Milliseconds between two steps of the animation clock
        private const int ANIMATION_INTERVAL = 80;

        // How far below the top of the player the hands reach for a ledge
        private const int GRAB_REACH = 32;

        private const int SCREEN_WIDTH = 1280;
        private const int SCREEN_HEIGHT = 720;

        // The camera tint while the light is out; its red channel is 100 or less
        private static readonly Color DARK = new Color(50, 50, 80);

        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private SpriteFont _font;
        private Dictionary<string, Texture2D> _textures;

        private Camera _camera;
        private Player _player;
        private Timer _timer;
        private Area[] _areas;
        private Area _currentArea;
        private Room _currentRoom;

        private bool _paused;
        private bool _showMap;
        private KeyboardState _previousKeys;

        // The part of a millisecond that the ticks so far have run past the clock's whole ones
        private double _clockFraction;

        // The animation clock: milliseconds gathered towards the next step, and steps so far
        private int _animationTime;
        private int _framesElapsed;

        // The player's state at the end of the last update
        private Player.States _lastState;

        // A moving platform the player has dropped through and does not land on again
        private Thing _dropThrough;

        // Seconds that the time levers still have to wind the clock by, one a tick
        private int _timeToWind;

        internal Player Player
        {
            get { return _player; }
        }

        internal Camera Camera
        {
            get { return _camera; }
        }

        internal Timer Clock
        {
            get { return _timer; }
        }

        internal Area[] Areas
        {
            get { return _areas; }
        }

        internal Room CurrentRoom
        {
            get { return _currentRoom; }
        }

        internal bool Paused
        {
            get { return _paused; }
        }

        internal bool ShowMap
        {
            get { return _showMap; }
        }

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = SCREEN_WIDTH;
            _graphics.PreferredBackBufferHeight = SCREEN_HEIGHT;
            Content.RootDirectory = "Content";
            Window.Title = "Clocktower";
        }

        /// <summary>
        /// Loads the art and the font, then starts play.
        /// </summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _font = Content.Load<SpriteFont>("Font");
            _textures = new Dictionary<string, Texture2D>();
            foreach (string name in new[] { "Background", "BeamHorizontal", "BeamVertical", "Box", "Clock",
                "Door", "Gate", "Item", "Lever", "Mirror", "Pixel", "Platform", "Player", "Switch", "Tile" })
                _textures[name] = Content.Load<Texture2D>(name);
            NewGame();
        }

        /// <summary>
        /// Starts play from the beginning: the level as built, unpaused, the clock and the
        /// animation clock at their start and the player falling into the Hall.
        /// </summary>
        internal void NewGame()
        {
            _camera = new Camera();
            _player = new Player(120, 200, true, _textures["Player"], 0, 0, 0, _camera);
            _lastState = _player._state;
            _timer = new Timer(START_MINUTES);
            _timeToWind = 0;
            _clockFraction = 0;
            _dropThrough = null;
            _animationTime = 0;
            _framesElapsed = 0;
            _paused = false;
            _showMap = false;
            BuildLevel();
            EnterRoom(_areas[0], _areas[0].Rooms[0, 0]);
        }

        /// <summary>
        /// Builds the areas and their rooms in code.
        /// </summary>
        private void BuildLevel()
        {
            Room hall = NewRoom("Hall", 1280);
            AddSolid(hall, new Rectangle(0, 640, 1280, 96));
            AddSolid(hall, new Rectangle(0, 0, 32, 640));
            AddSolid(hall, new Rectangle(1248, 0, 32, 640));
            AddSolid(hall, new Rectangle(832, 448, 160, 192));
            hall.Things.Add(new Lever(256, 576, false, _textures["Lever"], 0, 0, 0, true, 'T', (Thing)null, WindClock, 30, 'L'));
            hall.Things.Add(new Lever(416, 576, false, _textures["Lever"], 0, 0, 0, true, 'T', (Thing)null, WindClock, -15, 'L'));
            Mirror mirror = new Mirror(544, 288, _textures["Mirror"], 0, 0, 0, 90);
            hall.Things.Add(mirror);
            hall.Things.Add(new Lever(704, 576, false, _textures["Lever"], 0, 0, 0, true, 'M', mirror, mirror.ChangeAngle, 45, 'L'));
            hall.Source = new Beam(576, 0, _textures["BeamVertical"], 0, 0, 0, 3, 'S');
            hall.AnimationObjs.Add(new AnimationObjects(new Rectangle(160, 96, 64, 64), _textures["Clock"], 0, 0, 64, 4));
            hall.Things.Add(new Item(896, 416, false, _textures["Item"], 'I'));
            AddDoor(hall, new Rectangle(1120, 512, 96, 128), false, 0, new Vector2(1, 0), new Vector2(64, 417));

            Room gallery = NewRoom("Gallery", 2560);
            AddSolid(gallery, new Rectangle(0, 544, 640, 192));
            AddSolid(gallery, new Rectangle(640, 672, 640, 64));
            AddSolid(gallery, new Rectangle(1280, 544, 1280, 192));
            AddSolid(gallery, new Rectangle(0, 0, 32, 544));
            AddSolid(gallery, new Rectangle(2528, 0, 32, 544));
            gallery.Things.Add(new Platform(640, 544, 2, 0, 640, 1280, _textures["Platform"]));
            gallery.Things.Add(new Thing(1408, 480, true, _textures["Box"], true, 10, 0, 0, 0));
            AddSolid(gallery, new Rectangle(1696, 480, 64, 64));
            Thing gate = new Thing(new Rectangle(1920, 224, 32, 320), true, _textures["Gate"], 'G');
            gallery.Things.Add(gate);
            gallery.Things.Add(new Switch(1600, 536, false, _textures["Switch"], 0, 0, 0, 10, true, 'W', gate, 'S', 3, 0));
            AddDoor(gallery, new Rectangle(64, 416, 96, 128), false, 0, new Vector2(0, 0), new Vector2(1120, 513));
            Door belfryDoor = AddDoor(gallery, new Rectangle(2368, 416, 96, 128), true, 1, new Vector2(0, 0), new Vector2(96, 513));
            gallery.Triggers.Add(new Trigger(new Rectangle(2080, 224, 64, 320), new Vector2(1, 0), gallery.Things.IndexOf(belfryDoor), 'U'));

            Room belfry = NewRoom("Belfry", 1280);
            AddSolid(belfry, new Rectangle(0, 640, 1280, 96));
            AddSolid(belfry, new Rectangle(0, 0, 32, 640));
            AddSolid(belfry, new Rectangle(1248, 0, 32, 640));
            AddDoor(belfry, new Rectangle(96, 512, 96, 128), false, 0, new Vector2(1, 0), new Vector2(2368, 417));

            _areas = new Area[2];
            _areas[0] = new Area(0);
            _areas[0].Rooms = new Room[2, 1];
            _areas[0].Rooms[0, 0] = hall;
            _areas[0].Rooms[1, 0] = gallery;
            _areas[1] = new Area(1);
            _areas[1].Rooms = new Room[1, 1];
            _areas[1].Rooms[0, 0] = belfry;
        }

        /// <summary>
        /// Adds a door to the room's Doors and Things, leading to the room at nextRoom of area
        /// nextArea, where the player comes out at exitLoc.
        /// </summary>
        private Door AddDoor(Room room, Rectangle rect, bool locked, int nextArea, Vector2 nextRoom, Vector2 exitLoc)
        {
            Door door = new Door(nextRoom, locked, rect, false, _textures["Door"], 'D', exitLoc, nextArea);
            room.Doors.Add(door);
            room.Things.Add(door);
            return door;
        }

        /// <summary>
        /// A time lever's Adjust: winds the clock by that many seconds, one a tick.
        /// </summary>
        private void WindClock(int seconds)
        {
            _timeToWind += seconds;
        }

        /// <summary>
        /// Traces the room's light beam again from a fresh Source at the same place.
        /// </summary>
        private void TraceBeams(Room room)
        {
            if (room.Source == null)
                return;
            room.Beams.Clear();
            room.Source = new Beam(room.Source.StartingXPos, room.Source.StartingYPos, _textures["BeamVertical"], 0, 0, 0, 3, 'S');
            room.FindBeamPath(room.Source, _textures["BeamHorizontal"], _textures["BeamVertical"]);
        }

        /// <summary>
        /// A room of the given width, as high as the screen, with an empty grid of tiles that
        /// reaches one row below the screen.
        /// </summary>
        private Room NewRoom(string name, int width)
        {
            Room room = new Room(name);
            room.Size = new Vector2(width, SCREEN_HEIGHT);
            room.Background = _textures["Background"];
            room.Tiles = new Tile[width / Tile.TILE_SIZE, SCREEN_HEIGHT / Tile.TILE_SIZE + 1];
            return room;
        }

        /// <summary>
        /// Adds a solid Thing without a texture to the room and lays tiles under it.
        /// </summary>
        private void AddSolid(Room room, Rectangle rect)
        {
            room.Things.Add(new Thing(rect, true, null, 'B'));
            for (int x = rect.Left / Tile.TILE_SIZE; x < rect.Right / Tile.TILE_SIZE; x++)
                for (int y = rect.Top / Tile.TILE_SIZE; y < rect.Bottom / Tile.TILE_SIZE; y++)
                    room.Tiles[x, y] = new Tile(_textures["Tile"], null);
        }

        /// <summary>
        /// Makes the room the current one: it is marked visited, the player collides with its
        /// Things, its beam is traced and the camera follows the player in it.
        /// </summary>
        internal void EnterRoom(Area area, Room room)
        {
            _currentArea = area;
            _currentRoom = room;
            room.Visited = true;
            _player.collisionObj = room.Things;
            TraceBeams(room);
            FollowPlayer();
        }

        /// <summary>
        /// Runs one tick of play unless the game is paused.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            if (keys.IsKeyDown(_player.PauseKey) && _previousKeys.IsKeyUp(_player.PauseKey))
                _paused = !_paused;
            if (keys.IsKeyDown(_player.MapKey) && _previousKeys.IsKeyUp(_player.MapKey))
                _showMap = !_showMap;
            _previousKeys = keys;

            if (!_paused && !_showMap)
            {
                _clockFraction += gameTime.ElapsedGameTime.TotalMilliseconds;
                int milliseconds = (int)_clockFraction;
                _clockFraction -= milliseconds;
                UpdateRoom(gameTime);
                Rectangle before = _player.Size;
                _player.Move();
                Collide(before);
                if (_player._state == Player.States.activating && _lastState != Player.States.activating)
                    Activate();
                Touch();
                FollowPlayer();
                UpdateClock(milliseconds);
                Animate(milliseconds);
                _lastState = _player._state;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Moves the room's platforms, turns its mirrors, works its weight switches and winds the
        /// clock by what the time levers still owe it.
        /// </summary>
        private void UpdateRoom(GameTime gameTime)
        {
            bool turning = false;
            foreach (Thing t in _currentRoom.Things)
            {
                if (t is Platform)
                    t.UpdatePos();
                else if (t is Mirror)
                {
                    ((Mirror)t).AdjustAngle();
                    turning |= ((Mirror)t).Changing;
                }
                else if (t is Switch)
                    UpdateSwitch((Switch)t, gameTime);
            }
            if (turning)
                TraceBeams(_currentRoom);

            if (_timeToWind > 0)
                _timeToWind = _timer.IncreaseTimeFaster(_timeToWind, 1);
            else if (_timeToWind < 0)
                _timeToWind = -_timer.DecreaseTimerFaster(-_timeToWind, 1);
        }

        /// <summary>
        /// Once the weight on an active switch reaches its need, slides its Thing away, then back
        /// after the switch's time.
        /// </summary>
        private void UpdateSwitch(Switch s, GameTime gameTime)
        {
            if (s.Active)
            {
                int weight = 0;
                foreach (Thing t in _currentRoom.Things)
                    if (t != s && t.Size.Intersects(s.Size))
                        weight += t.Weight;
                if (weight >= s.WeightReq)
                {
                    s.Active = false;
                    s.MoveActive = true;
                }
            }
            else if (s.MoveActive)
            {
                if (s.MoveObject(s.DirectionMoving))
                {
                    s.MoveActive = false;
                    s.TimeActive = true;
                }
            }
            else if (s.TimeActive)
                s.TimeTrigger(gameTime);
        }

        /// <summary>
        /// The player has just started using: goes through an unlocked door the player overlaps,
        /// or else pulls each lever the player overlaps.
        /// </summary>
        private void Activate()
        {
            foreach (Door d in _currentRoom.Doors)
            {
                if (!d.Locked && d.Size.Intersects(_player.Size))
                {
                    Area area = _areas[d.NextArea];
                    _player.XPos = (int)d.ExitLoc.X;
                    _player.YPos = (int)d.ExitLoc.Y;
                    EnterRoom(area, area.Rooms[(int)d.NextRoom.X, (int)d.NextRoom.Y]);
                    return;
                }
            }
            foreach (Thing t in _currentRoom.Things)
            {
                if (t is Lever && t.Size.Intersects(_player.Size))
                    ((Lever)t).UpdateAction();
            }
        }

        /// <summary>
        /// Fires the untriggered triggers the player enters, and picks up the items the player
        /// touches into the first free slots of the inventory, shown along the top of the screen.
        /// </summary>
        private void Touch()
        {
            foreach (Trigger t in _currentRoom.Triggers)
            {
                if (!t.Trigged && t.TriggerRect.Intersects(_player.Size))
                {
                    t.Trigged = true;
                    if (t.EffectType == 'U')
                        ((Door)_currentArea.Rooms[(int)t.RoomAffected.X, (int)t.RoomAffected.Y].Things[t.ObjAffected]).Locked = false;
                }
            }
            foreach (Item item in _currentRoom.Things.OfType<Item>().ToList())
            {
                int slot = Array.IndexOf(_player.Inventory, null);
                if (slot >= 0 && item.Size.Intersects(_player.Size))
                {
                    _player.Inventory[slot] = item;
                    _currentRoom.Things.Remove(item);
                    item.XPos = 16 + slot * (item.Width + 8);
                    item.YPos = 16;
                }
            }
        }

        /// <summary>
        /// Sets what the Player class leaves to its caller: landing on a solid's top, stopping,
        /// pushing or grabbing at its side, and falling off an edge. A moving platform is solid
        /// only from above.
        /// </summary>
        private void Collide(Rectangle before)
        {
            if (_player._state == Player.States.jumping && _player.YSpeed > 0 &&
                _lastState != Player.States.jumping && _lastState != Player.States.falling)
            {
                Thing under = Support(before);
                if (under != null && under.ThingType == 'P')
                    _dropThrough = under;
            }
            if (_player.Gravity)
                _player.PlatSpeed = 0;

            foreach (Thing t in _player.collisionObj)
            {
                if (!t.Solid || t == _dropThrough || !_player.Size.Intersects(t.Size))
                    continue;
                if (before.Bottom <= t.Size.Top && _player.YSpeed >= 0)
                {
                    _player.YPos = t.Size.Top - _player.Height;
                    _player.YSpeed = 0;
                    _player.Gravity = false;
                    _player._state = Player.States.landing;
                    _dropThrough = null;
                }
                else if (t.ThingType == 'P')
                    continue;
                else if (t.Pushable && !_player.Gravity)
                    Push(t, before);
                else
                    HitSide(t, before);
            }

            if (!_player.Gravity && _player._state != Player.States.grabbing)
            {
                Thing support = Support(_player.Size);
                if (support == null)
                {
                    _player.Gravity = true;
                    _player._state = Player.States.falling;
                }
                else if (support.ThingType == 'P')
                    _player.PlatSpeed = (int)support.XSpeed;
                else
                    _player.PlatSpeed = 0;
            }
        }

        /// <summary>
        /// Stops the player at the side of a solid; in the air, a ledge at the hands is grabbed.
        /// </summary>
        private void HitSide(Thing t, Rectangle before)
        {
            if (before.Center.X < t.Size.Center.X)
                _player.XPos = t.Size.Left - _player.Width;
            else
                _player.XPos = t.Size.Right;
            _player.XSpeed = 0;
            if (_player.Gravity && _player.YSpeed >= 0 &&
                t.Size.Top >= _player.YPos && t.Size.Top <= _player.YPos + GRAB_REACH)
            {
                _player.YPos = t.Size.Top;
                _player.YSpeed = 0;
                _player.Gravity = false;
                _player._state = Player.States.grabbing;
            }
        }

        /// <summary>
        /// Moves a box the player walks into along with the player, until a solid stops it.
        /// </summary>
        private void Push(Thing box, Rectangle before)
        {
            bool right = before.Center.X < box.Size.Center.X;
            box.XPos = right ? _player.Size.Right : _player.XPos - box.Width;
            foreach (Thing t in _player.collisionObj)
            {
                if (t != box && t.Solid && t.ThingType != 'P' && t.Size.Intersects(box.Size))
                    box.XPos = right ? t.Size.Left - box.Width : t.Size.Right;
            }
            _player.XPos = right ? box.XPos - _player.Width : box.Size.Right;
            _player._state = Player.States.pushing;
        }

        /// <summary>
        /// The solid whose top the given feet stand on, or null.
        /// </summary>
        private Thing Support(Rectangle feet)
        {
            foreach (Thing t in _player.collisionObj)
            {
                if (t.Solid && t != _dropThrough && t.Size.Top == feet.Bottom &&
                    feet.Right > t.Size.Left && feet.Left < t.Size.Right)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Keeps the player in the middle of the screen, with the camera inside the room.
        /// </summary>
        private void FollowPlayer()
        {
            float x = _player.XPos + _player.Width / 2 - SCREEN_WIDTH / 2;
            x = MathHelper.Clamp(x, 0, _currentRoom.Size.X - SCREEN_WIDTH);
            _camera.Translate(new Vector2(x - _camera.CameraPosition.X, 0));
        }

        /// <summary>
        /// Counts the clock down. When it runs out the light goes out and the player faints; once
        /// the faint has played to its last frame the clock starts again and the light returns.
        /// </summary>
        private void UpdateClock(int milliseconds)
        {
            if (!_timer.DecreaseTimer(milliseconds))
                _camera.Colour = DARK;
            if (_camera.Colour.R <= 100)
            {
                if (_player._state == Player.States.fainting && _player.CurrentFrames == _player.NumOfFrames - 1)
                {
                    _timer = new Timer(START_MINUTES);
                    _camera.Colour = Color.White;
                }
                else if (_player._state != Player.States.fainting && !_player.Gravity)
                    _player._state = Player.States.fainting;
            }
        }

        /// <summary>
        /// Steps every animation once per ANIMATION_INTERVAL milliseconds.
        /// </summary>
        private void Animate(int milliseconds)
        {
            _animationTime += milliseconds;
            while (_animationTime >= ANIMATION_INTERVAL)
            {
                _animationTime -= ANIMATION_INTERVAL;
                _framesElapsed++;
                _player.UpdateFrame(1);
                foreach (Thing t in _currentRoom.Things)
                {
                    if (t is Platform)
                        ((Platform)t).UpdateSpriteRect(_framesElapsed);
                    else if (t is Lever && ((Lever)t).Pulled)
                        ((Lever)t).MoveLever(1);
                }
                foreach (AnimationObjects a in _currentRoom.AnimationObjs)
                    a.UpdateFrame(_framesElapsed);
            }
        }

        /// <summary>
        /// Draws the room and the player through the camera, then the clock on top.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin();
            _camera.DrawNode(new Scene2DNode(_currentRoom.Background, Vector2.Zero), _spriteBatch);
            for (int x = 0; x < _currentRoom.Tiles.GetLength(0); x++)
                for (int y = 0; y < _currentRoom.Tiles.GetLength(1); y++)
                    if (_currentRoom.Tiles[x, y] != null)
                        _camera.DrawNode(new Scene2DNode(_currentRoom.Tiles[x, y].CurrentTexture,
                            new Vector2(x * Tile.TILE_SIZE, y * Tile.TILE_SIZE)), _spriteBatch);
            foreach (AnimationObjects a in _currentRoom.AnimationObjs)
                _camera.DrawNode(new Scene2DNode(a.SpriteSheet, new Vector2(a.LocationRectangle.X, a.LocationRectangle.Y)),
                    _spriteBatch, a.SpriteSheetRect);
            if (_currentRoom.Source != null)
                DrawBeam(_currentRoom.Source);
            foreach (Beam b in _currentRoom.Beams)
                DrawBeam(b);
            foreach (Thing t in _currentRoom.Things)
                DrawThing(t);
            _player.Draw(_spriteBatch, _font);

            foreach (Item item in _player.Inventory)
                if (item != null)
                    item.Draw(_spriteBatch, 0);
            string time = _timer.TimeRemaining();
            _spriteBatch.DrawString(_font, time, new Vector2(SCREEN_WIDTH - _font.MeasureString(time).X - 16, 16), Color.White);
            if (_paused)
                _spriteBatch.DrawString(_font, "Paused", new Vector2(SCREEN_WIDTH / 2 - 40, SCREEN_HEIGHT / 2), Color.White);
            if (_showMap)
                DrawMap();
            _spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws a cell for each room of the current area: dark until visited, light once
        /// visited, gold for the current room.
        /// </summary>
        private void DrawMap()
        {
            const int CELL = 96;
            Room[,] rooms = _currentArea.Rooms;
            int left = (SCREEN_WIDTH - rooms.GetLength(0) * CELL) / 2;
            int top = (SCREEN_HEIGHT - rooms.GetLength(1) * CELL) / 2;
            _spriteBatch.Draw(_textures["Pixel"], new Rectangle(left - 16, top - 16, rooms.GetLength(0) * CELL + 24,
                rooms.GetLength(1) * CELL + 24), Color.Black);
            for (int x = 0; x < rooms.GetLength(0); x++)
            {
                for (int y = 0; y < rooms.GetLength(1); y++)
                {
                    Color colour = Color.DimGray;
                    if (rooms[x, y] == _currentRoom)
                        colour = Color.Gold;
                    else if (rooms[x, y].Visited)
                        colour = Color.LightGray;
                    _spriteBatch.Draw(_textures["Pixel"], new Rectangle(left + x * CELL, top + y * CELL, CELL - 8, CELL - 8), colour);
                }
            }
        }

        private void DrawBeam(Beam b)
        {
            b.UpdateSpriteRect();
            _camera.DrawNode(new Scene2DNode(b.Texture, new Vector2(b.XPos, b.YPos)), _spriteBatch, b.SpriteRect);
        }

        /// <summary>
        /// Draws a Thing through the camera: sprite sheets by their frame, a mirror turned by its
        /// angle about its middle.
        /// </summary>
        private void DrawThing(Thing t)
        {
            Vector2 position = new Vector2(t.XPos, t.YPos);
            if (t is Platform)
                _camera.DrawNode(new Scene2DNode(t.Texture, position), _spriteBatch, ((Platform)t).SpriteSheetRect);
            else if (t is Lever)
                _camera.DrawNode(new Scene2DNode(t.Texture, position), _spriteBatch, ((Lever)t).SpriteSheetRect);
            else if (t is Mirror)
            {
                // Scene2DNode turns a sprite about its top-left corner, so that corner is placed
                // where the turn leaves the middle of the sprite on the middle of the mirror.
                float angle = MathHelper.ToRadians(((Mirror)t).Angle);
                Vector2 half = new Vector2(t.Width / 2, t.Height / 2);
                position += half - Vector2.Transform(half, Matrix.CreateRotationZ(angle));
                _camera.DrawNode(new Scene2DNode(t.Texture, position), _spriteBatch, angle);
            }
            else
                _camera.DrawNode(new Scene2DNode(t.Texture, position), _spriteBatch);
        }
    }
}
