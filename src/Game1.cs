using System.Collections.Generic;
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
        private KeyboardState _previousKeys;

        // The animation clock: milliseconds gathered towards the next step, and steps so far
        private int _animationTime;
        private int _framesElapsed;

        // The player's state at the end of the last update
        private Player.States _lastState;

        // A moving platform the player has dropped through and does not land on again
        private Thing _dropThrough;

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

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = SCREEN_WIDTH;
            _graphics.PreferredBackBufferHeight = SCREEN_HEIGHT;
            Content.RootDirectory = "Content";
            Window.Title = "Clocktower";
        }

        /// <summary>
        /// Loads the art and the font, then builds the level and puts the player in the Hall.
        /// </summary>
        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _font = Content.Load<SpriteFont>("Font");
            _textures = new Dictionary<string, Texture2D>();
            foreach (string name in new[] { "Background", "Player", "Tile" })
                _textures[name] = Content.Load<Texture2D>(name);

            _camera = new Camera();
            _player = new Player(120, 200, true, _textures["Player"], 0, 0, 0, _camera);
            _lastState = _player._state;
            _timer = new Timer(START_MINUTES);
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

            _areas = new Area[1];
            _areas[0] = new Area(0);
            _areas[0].Rooms = new Room[1, 1];
            _areas[0].Rooms[0, 0] = hall;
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
        /// Makes the room the current one: the player collides with its Things.
        /// </summary>
        private void EnterRoom(Area area, Room room)
        {
            _currentArea = area;
            _currentRoom = room;
            _player.collisionObj = room.Things;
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
            _previousKeys = keys;

            if (!_paused)
            {
                int milliseconds = gameTime.ElapsedGameTime.Milliseconds;
                Rectangle before = _player.Size;
                _player.Move();
                Collide(before);
                FollowPlayer();
                UpdateClock(milliseconds);
                Animate(milliseconds);
                _lastState = _player._state;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Sets what the Player class leaves to its caller: landing on a solid's top, bumping a
        /// head on its bottom, stopping or grabbing at its side, and falling off an edge.
        /// </summary>
        private void Collide(Rectangle before)
        {
            if (_player._state == Player.States.jumping && _player.YSpeed > 0 &&
                _lastState != Player.States.jumping && _lastState != Player.States.falling)
                _dropThrough = Support(before);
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
                else if (before.Top >= t.Size.Bottom)
                {
                    _player.YPos = t.Size.Bottom;
                    _player.YSpeed = 0;
                }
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
            foreach (Thing t in _currentRoom.Things)
                _camera.DrawNode(new Scene2DNode(t.Texture, new Vector2(t.XPos, t.YPos)), _spriteBatch);
            _player.Draw(_spriteBatch, _font);

            string time = _timer.TimeRemaining();
            _spriteBatch.DrawString(_font, time, new Vector2(SCREEN_WIDTH - _font.MeasureString(time).X - 16, 16), Color.White);
            if (_paused)
                _spriteBatch.DrawString(_font, "Paused", new Vector2(SCREEN_WIDTH / 2 - 40, SCREEN_HEIGHT / 2), Color.White);
            _spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
