/*
 * A keyboard-driven state machine with simple per-tick physics for the player sprite. Each tick
 * Move calls UpdateState, which reads the keys and the camera tint and returns the next state,
 * possibly changing speeds, position and Gravity. Move then applies friction and gravity and calls
 * UpdatePos. UpdateFrame advances the animation separately. Both UpdateFrame and UpdateState call
 * selectSprite, which resets the frame when the state changes and picks the sheet row and frame
 * count. Many transitions wait for the current frame to reach the last frame, so UpdateFrame must
 * keep running for those animations to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Clocktower
{
    public class Player : Thing
    {

        /// <summary>
        /// A fixed array of INVENTORY_SIZE slots, created by both constructors; every slot starts
        /// null.
        /// </summary>
        private Item[] _inventory;
        private int INVENTORY_SIZE = 5;
        private bool _vision, _strength;


        public States _state;
        /// <summary>
        /// The last state selectSprite saw. A difference from _state resets the frame to 0. The
        /// stopping branches also set it, so that reset happens only once.
        /// </summary>
        private States _previousState;

        /// <summary>
        /// Each state except standing has its own row and frame count in selectSprite. Standing
        /// falls to the 50-frame default there.
        /// </summary>
        public enum States
        {
            starting, // first frame of running
            running,
            standing,
            jumping,
            falling, // going down
            landing,
            grabbing,
            stopping,
            fainting, // seeing from low luminence
            activating,
            pushing,
            recovering, // just ended the fainting states
            idling,
            turning
        }

        public enum Orientations
        {
            left,
            right
        }

        /// <summary>
        /// Counts ticks spent falling. It is cleared in any grounded state, and it is left alone
        /// while jumping, fainting or recovering.
        /// </summary>
        private int _fallCounter;

        public Orientations _orientation;

        private bool _gravity;


        private Camera _camera;
        /// <summary>
        /// Speeds are in pixels per tick. With a key held on the ground, ACEL adds 1 and friction
        /// removes 0.6, a net gain of 0.4, so reaching MXSPD from rest takes about 23 ticks.
        /// </summary>
        private float MXSPD = 9;
        /// <summary>
        /// A jump subtracts this from YSpeed. With GRAV 0.4 added each tick, the rise lasts about
        /// 27 ticks.
        /// </summary>
        private float MXJMP = 11;
        private float ACEL = 1;
        private float FRICT = 0.6f;
        private float GRAV = 0.4f;
        private float MAXFALL = 20;

        /// <summary>
        /// Horizontal speed that UpdatePos forces on the player while standing or landing. When it
        /// is nonzero, using, idling and friction-based facing are all blocked.
        /// </summary>
        private int _platSpeed;

        public List<Thing> collisionObj;

        private Keys _leftKey;
        private Keys _rightKey;
        private Keys _jumpKey;
        private Keys _useKey;
        private Keys _downKey;
        private Keys _mapKey;
        private Keys _pauseKey;
        /// <summary>
        /// Latch so that holding UseKey starts activating only once. Releasing the key re-arms it.
        /// </summary>
        private bool _activatable;
        /// <summary>
        /// Index of the cell within the current sprite row, advanced by UpdateFrame.
        /// </summary>
        private int _currentFrame;
        private int _numOfFrames;
        
        
        public Item[] Inventory
        {
            get { return _inventory; }
            set { _inventory = value; }
        }

        public bool Vision
        {
            get { return _vision; }
            set { _vision = value; }
        }

        public bool Strength
        {
            get { return _strength; }
            set { _strength = value; }
        }

        public bool Gravity
        {
            get { return _gravity; }
            set { _gravity = value; }
        }
        public float MaxSpeed
        {
            get { return MXSPD; }
        }

        public float MaxFall
        {
            get { return MAXFALL; }
        }

        public float MaxJump
        {
            get { return MXJMP; }
        }

        public float Grav
        {
            get { return GRAV; }
        }
        public int PlatSpeed
        {
            get { return _platSpeed; }
            set { _platSpeed = value; }
        }

        public Keys LeftKey
        {
            get { return _leftKey; }
            set { _leftKey = value; }
        }
        public Keys RightKey
        {
            get { return _rightKey; }
            set { _rightKey = value; }
        }
        public Keys JumpKey
        {
            get { return _jumpKey; }
            set { _jumpKey = value; }
        }
        public Keys UseKey
        {
            get { return _useKey; }
            set { _useKey = value; }
        }

        public Keys DownKey
        {
            get { return _downKey; }
            set { _downKey = value; }
        }
        
        public Keys MapKey
        {
            get { return _mapKey; }
            set { _mapKey = value; }
        }
        public Keys PauseKey
        {
            get { return _pauseKey; }
            set { _pauseKey = value; }
        }
        public bool Activatable
        {
            get { return _activatable; }
            set { _activatable = value; }
        }
        public int CurrentFrames
        {
            get { return _currentFrame; }
            set{ _currentFrame = value; }
        }
        public int NumOfFrames
        {
            get { return _numOfFrames; }
            set { _numOfFrames = value; }
        }

        public int FallCounter
        {
            get{ return _fallCounter; }
            set{ _fallCounter = value; }
        }

        /// <summary>
        /// Width and Height override the base values. The player starts in jumping with Gravity on,
        /// so it keeps falling until outside code changes that. Default keys are A, D, W, E, S, M
        /// and P.
        /// </summary>
        public Player(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval,Camera camera) :
            base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval)
        {
            _inventory = new Item[INVENTORY_SIZE];
            Width = 96;
            Height = 127;
            Vision = false;
            Strength = false;
            _state = States.jumping;
            Gravity = true;
            _numOfFrames = 5;
            _orientation = Orientations.right;

            LeftKey = Keys.A;
            JumpKey = Keys.W;
            RightKey = Keys.D;
            UseKey = Keys.E;
            DownKey = Keys.S;
            MapKey = Keys.M;
            PauseKey = Keys.P;
            _camera = camera;
            
        }

        /// <summary>
        /// Starts with the given speeds; Draw and the light checks in UpdateState use the camera.
        /// </summary>
        public Player(int nxPos, int nyPos, int nxSpeed, int nySpeed, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, Camera camera) :
            base(nxPos, nyPos, nxSpeed, nySpeed, nSolid,nText,nXOffset,nYOffset,nInterval)
        {
            Width = 96;
            Height = 127;
            _inventory = new Item[INVENTORY_SIZE];
            Vision = false;
            _state = States.jumping;
            Gravity = true;
            _numOfFrames = 5;
            _orientation = Orientations.right;

            LeftKey = Keys.A;
            JumpKey = Keys.W;
            RightKey = Keys.D;
            UseKey = Keys.E;
            DownKey = Keys.S;
            MapKey = Keys.M;
            PauseKey = Keys.P;
            _camera = camera;
        }
        /// <summary>
        /// For any state but standing, the source cell is XOffset plus frame times Width, with no
        /// gap between cells. Example: facing left, running, frame 3 gives x = 2016 + 288 = 2304
        /// and y = 384. Standing always draws the first cell of its row.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteFont debug)
        {
            Rectangle source;

            if (_state != States.standing)
                source = new Rectangle(XOffset + (_currentFrame * Width), YOffset, Width, Height);
            else
                source = new Rectangle(XOffset, YOffset, Width, Height);
            _camera.DrawNode(new Scene2DNode(this.Texture, new Vector2(this.XPos,this.YPos)),spriteBatch,source);

        }

        /// <summary>
        /// In landing, both branches set XSpeed to PlatSpeed unconditionally. In standing, XSpeed
        /// is only raised or lowered toward a moving PlatSpeed. After Round, the int cast
        /// truncates: 0.97 moves nothing, 1.5 moves 1 and -2.8 moves -2. Any speed under 1 in size
        /// leaves the position unchanged.
        /// </summary>
        public override void UpdatePos() 
        {
            if ((XSpeed < PlatSpeed && PlatSpeed > 0 && _state == States.standing) || _state == States.landing)
            {
                XSpeed = PlatSpeed;
                
            }
            else if ((XSpeed > PlatSpeed && PlatSpeed < 0 && _state == States.standing) || _state == States.landing)
            {
                XSpeed = PlatSpeed;
            }
            int xSpeed = (int)System.Math.Round(XSpeed,2);
            int ySpeed = (int)System.Math.Round(YSpeed,2);
            if (!(xSpeed < 1 && xSpeed > -1))
            {
                XPos += xSpeed;
            }
            if (!(ySpeed < 1 && ySpeed > -1))
            {
                YPos += ySpeed;
            }
        }

        /// <summary>
        /// selectSprite runs first so that YOffset and _numOfFrames match the current state before
        /// any last-frame test below. Move stores the returned value in _state.
        /// </summary>
        public States UpdateState()
        {

            YOffset = selectSprite();
            KeyboardState state = Keyboard.GetState();
            // fainting is state where the person is not visiable
            if (_state == States.fainting)
            {
                // Recovery needs both the last fainting frame and a red tint above 100; in the
                // dark the player stays fainted.
                if (_currentFrame == (_numOfFrames - 1) && _camera.Colour.R > 100)
                    return States.recovering;
                return States.fainting;
            }
            // state where the person is recovering
            else if (_state == States.recovering)
            {
                 if (_currentFrame == (_numOfFrames - 1))
                    return States.standing;
                 return States.recovering;
            }
            else
            {
                // A release is needed before the next use: activating starts only on the ground
                // with Gravity off, while standing or idling, and with PlatSpeed 0.
                if (state.IsKeyUp(UseKey))
                    Activatable = true;
                if (state.IsKeyDown(UseKey) && Gravity == false && (_state == States.standing || _state == States.idling) && PlatSpeed == 0)
                {
                    if (Activatable==true)
                    {
                        _currentFrame = 0;
                        Activatable = false;
                        return States.activating;
                    }
                }
                // if the user is using something, it finishes the animation of it
                if (_state == States.activating)
                {
                    if (_currentFrame == (_numOfFrames - 1))
                        return States.standing;
                    return States.activating;
                }
                // if the state is falling or jumping, it remains in it until the state changes for landing
                if (_state == States.falling || _state == States.jumping)
                {
                    // In the air, left and right only adjust speed, and a jump cannot start. The
                    // state holds until outside code changes it.
                    if (state.IsKeyDown(LeftKey))
                    {
                        if (XSpeed > -MXSPD)
                            XSpeed -= ACEL;
                    }
                    if (state.IsKeyDown(RightKey))
                    {
                        if (XSpeed < MXSPD)
                            XSpeed += ACEL;
                    }
                    if (_state == States.falling)
                        FallCounter++;
                    return _state;
                }
                else
                {
                    if (_state != States.falling)
                        FallCounter = 0;
                    // Pushing caps key acceleration at half MXSPD. It stays pushing only while
                    // facing the pressed direction; otherwise it becomes running. With no key
                    // held, control falls through to the checks below.
                    if (_state == States.pushing)
                    {
                        if (state.IsKeyDown(LeftKey))
                        {
                            if (XSpeed > (-MXSPD / 2))
                                XSpeed -= ACEL;
                            if (state.IsKeyDown(JumpKey))
                            {
                                YPos -= 2;
                                YSpeed -= MXJMP;
                                Gravity = true;
                                return States.jumping;
                            }
                            if (_orientation == Orientations.left)
                                return States.pushing;
                            return States.running;
                        }
                        if (state.IsKeyDown(RightKey))
                        {
                            if (XSpeed < (MXSPD / 2))
                                XSpeed += ACEL;
                            if (state.IsKeyDown(JumpKey))
                            {
                                YPos -= 2;
                                YSpeed -= MXJMP;
                                Gravity = true;
                                return States.jumping;
                            }
                            if (_orientation == Orientations.right)
                                return States.pushing;
                            return States.running;
                        }
                        if (state.IsKeyDown(JumpKey))
                        {
                            YPos -= 2;
                            YSpeed -= MXJMP;
                            Gravity = true;
                            return States.jumping;
                        }

                    }
                    // When the red tint is 100 or less, none of the movement keys below are read.
                    // The player then drifts and passes only through the landing, stopping,
                    // grabbing and standing checks.
                    if (_camera.Colour.R > 100)
                    {
                        // A jump before the turn animation finishes flips the orientation here,
                        // because the usual flip happens only on the turn's last frame.
                        if (_state == States.turning && _currentFrame < (_numOfFrames - 1))
                        {
                            if (state.IsKeyDown(JumpKey))
                            {
                                YPos -= 2;
                                YSpeed -= MXJMP;
                                Gravity = true;
                                _currentFrame = 0;
                                if (_orientation == Orientations.left)
                                    _orientation = Orientations.right;
                                else if (_orientation == Orientations.right)
                                    _orientation = Orientations.left;
                                return States.jumping;
                            }
                            return States.turning;
                        }
                        if (_state == States.standing || _state == States.running || _state == States.idling ||
                                 _state == States.starting || _state == States.turning || _state == States.stopping)
                        {
                            if (state.IsKeyDown(LeftKey))
                            {
                                if (XSpeed > -MXSPD)
                                    XSpeed -= ACEL;
                                // On a moving platform, Move does not set facing, so the pressed
                                // key sets it here.
                                if (_platSpeed != 0)
                                    _orientation = Orientations.left;
                                if (state.IsKeyDown(JumpKey))
                                {
                                    YPos -= 2;
                                    YSpeed -= MXJMP;
                                    Gravity = true;
                                    _currentFrame = 0;
                                    return States.jumping;
                                }
                                // XSpeed has already been reduced at this point. Example: facing
                                // right at 3 with left pressed gives 2, which is above 1, so a
                                // turn starts. At 1.5 the result is 0.5, so running continues
                                // instead.
                                if (_orientation == Orientations.right && XSpeed > 1)
                                {
                                    _currentFrame = 0;
                                    return States.turning;
                                }
                                // starting becomes running only on its last frame. A finished turn
                                // also commits the new facing here.
                                if ((_state == States.starting && _currentFrame == (_numOfFrames - 1)) || _state == States.running ||
                                    (_state == States.turning && _currentFrame == (_numOfFrames - 1)))
                                {
                                    if (_state == States.turning && _currentFrame == (_numOfFrames - 1))
                                        _orientation = Orientations.left;
                                    return States.running;
                                }
                                return States.starting;
                            }
                            if (state.IsKeyDown(RightKey))
                            {
                                if (XSpeed < MXSPD)
                                    XSpeed += ACEL;
                                if (_platSpeed != 0)
                                    _orientation = Orientations.right;
                                if (state.IsKeyDown(JumpKey))
                                {
                                    YPos -= 2;
                                    YSpeed -= MXJMP;
                                    Gravity = true;
                                    _currentFrame = 0;
                                    return States.jumping;
                                }
                                if (_orientation == Orientations.left && XSpeed < -1)
                                {
                                    _currentFrame = 0;
                                    return States.turning;
                                }
                                if ((_state == States.starting && _currentFrame == (_numOfFrames - 1)) || _state == States.running ||
                                    (_state == States.turning && _currentFrame == (_numOfFrames - 1)))
                                {
                                    if (_state == States.turning && _currentFrame == (_numOfFrames - 1))
                                        _orientation = Orientations.right;
                                    return States.running;
                                }
                                return States.starting;
                            }
                            // Dropping down reuses jumping with an extra 2 of downward speed, not
                            // falling.
                            if (state.IsKeyDown(DownKey))
                            {
                                Gravity = true;
                                YSpeed += 2;
                                return States.jumping;
                            }
                            if (state.IsKeyDown(JumpKey))
                            {
                                YPos -= 2;
                                YSpeed -= MXJMP;
                                Gravity = true;
                                return States.jumping;
                            }

                        }
                    }

                    if (_state == States.landing)
                    {
                        if (_currentFrame == (_numOfFrames - 1))
                        {
                            _currentFrame = 0;
                            return States.standing;
                        }
                        else
                            return States.landing;
                    }

                    // The stopping animation plays when on the ground, moving left, and the left
                    // key is not held. It then holds until the speed's size drops below 1, after
                    // which the state becomes standing.
                    if ((state.IsKeyUp(LeftKey) && Gravity == false) && XSpeed < 0)
                    {
                        if (_state == States.running || (_state == States.stopping && _currentFrame < (_numOfFrames - 1)))
                        {
                            if (_previousState != States.stopping)
                            {
                                _currentFrame = 0;
                                _previousState = States.stopping;
                            }
                            return States.stopping;
                        }
                        if (_state == States.stopping && _currentFrame == (_numOfFrames - 1))
                        {
                            if (XSpeed < 1 && XSpeed > -1)
                                return States.standing;
                            else
                                return States.stopping;
                        }
                    }

                    // Mirror of the left-key case above, for rightward motion with the right key
                    // not held.
                    if ((state.IsKeyUp(RightKey) && Gravity == false) && XSpeed > 0)
                    {
                        if (_state == States.running || (_state == States.stopping && _currentFrame < (_numOfFrames - 1)))
                        {
                            if (_previousState != States.stopping)
                            {
                                _currentFrame = 0;
                                _previousState = States.stopping;
                            }
                            return States.stopping;
                        }
                        if (_state == States.stopping && _currentFrame == (_numOfFrames - 1))
                        {
                            if (XSpeed < 1 && XSpeed > -1)
                                return States.standing;
                            else
                                return States.stopping;
                        }
                    }

                    // A grab freezes all motion. Climbing up or dropping down is allowed only
                    // after the grab animation reaches its last frame. A drop moves 20 pixels down
                    // and becomes falling.
                    if (_state == States.grabbing)
                    {
                        YSpeed = 0;
                        XSpeed = 0;
                        Gravity = false;
                        if (state.IsKeyDown(JumpKey) && CurrentFrames == _numOfFrames - 1)
                        {
                            YPos -= 2;
                            YSpeed -= MXJMP;
                            Gravity = true;
                            _currentFrame = 0;
                            return States.jumping;
                        }
                        else if (state.IsKeyDown(DownKey) && CurrentFrames == _numOfFrames - 1)
                        {
                            Gravity = true;
                            YPos += 20;
                            return States.falling;
                        }
                        return States.grabbing;
                    }
                    else
                    {
                        // Standing uses the 50-frame default, so idling starts after 50 frames of
                        // standing still with no platform. Idling then plays 14 frames and returns
                        // to standing, because frame 13 fails the test below.
                        if (_state == States.standing && _currentFrame == (_numOfFrames - 1) && PlatSpeed == 0)
                        {
                            _currentFrame = 0;
                            return States.idling;
                        }
                        else if (_state == States.idling && _currentFrame < (_numOfFrames - 1))
                            return States.idling;
                        return States.standing;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sheet row's y offset and sets _numOfFrames for the state. Left-facing cells
        /// start 2016 pixels to the right of the right-facing ones in each row. Standing and idling
        /// share row 0.
        /// </summary>
        public int selectSprite() 
        {
            if (_previousState != _state)
            { 
                _currentFrame = 0;
                _previousState = _state;
            }
            if (_orientation == Orientations.right) XOffset = 0;
            else if (_orientation == Orientations.left) XOffset = 2016;

            if (_state == States.starting)
            {
                _numOfFrames = 5;
                return 256;
            }
            else if (_state == States.running)
            {
                _numOfFrames = 10;
                return 384;
            }
            else if (_state == States.stopping)
            {
                _numOfFrames = 2;
                return 640;
            }
            else if (_state == States.grabbing)
            {
                _numOfFrames = 4;
                return 768;
            }
            else if (_state == States.jumping)
            {
                _numOfFrames = 3;
                return 896;
            }
            else if (_state == States.landing)
            {
                _numOfFrames = 5;
                return 1152;
            }
            else if (_state == States.falling)
            {
                _numOfFrames = 3;
                return 1024;
            }
            else if (_state == States.fainting)
            {
                _numOfFrames = 4;
                return 1280;
            }
            else if (_state == States.recovering)
            {
                _numOfFrames = 5;
                return 1408;
            }
            else if (_state == States.pushing)
            {
                _numOfFrames = 12;
                return 1664;
            }
            else if (_state == States.activating)
            {
                _numOfFrames = 6;
                return 1536;
            }
            else if (_state == States.turning)
            {
                _numOfFrames = 2;
                return 512;
            }
            else if (_state == States.idling)
            {
                _numOfFrames = 14;
                return 0;
            }
            else
            {
                _numOfFrames = 50;
                return 0;
            }
        }
        /// <summary>
        /// Jumping, falling, grabbing, stopping and fainting hold at their last frame when the step
        /// lands exactly on the frame count. Example: 3 frames, frame 2 plus 1 gives 3, which is
        /// set back to 2. Other states wrap instead: running at frame 9 plus 2 gives 11, which
        /// becomes 1.
        /// </summary>
        public void UpdateFrame(int framesElapsed)
        {
            try
            {
                YOffset = selectSprite();
                if (_numOfFrames > 0)
                    _currentFrame += framesElapsed;
                if (_state == States.grabbing || _state == States.jumping || _state == States.falling || _state == States.stopping || _state == States.fainting)
                {
                    if (_currentFrame == _numOfFrames)
                        _currentFrame = _numOfFrames - 1;
                }
                else
                {
                    _currentFrame %= _numOfFrames;
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// The order matters: the state is chosen first, then friction and gravity change the
        /// speeds, then UpdatePos moves the player. Friction applies only when the speed's size is
        /// above 0.6, so 1.0 becomes 0.4 and then stays there. Example: YSpeed 19.8 plus 0.4 would
        /// exceed MAXFALL, so it stays at 19.8. With Gravity off, YSpeed is forced to 0.
        /// </summary>
        public void Move()
        {
            _state = UpdateState();
            if (_state != States.grabbing)
            {
                if (XSpeed - FRICT > 0)
                {
                    if (_state != States.turning && PlatSpeed == 0)
                        _orientation = Orientations.right;
                    XSpeed -= FRICT;
                }
                if (XSpeed + FRICT < 0)
                {
                    if (_state != States.turning && PlatSpeed == 0)
                        _orientation = Orientations.left;
                    XSpeed += FRICT;
                }
            }

            if (Gravity)
            {
                if (YSpeed + GRAV <= MAXFALL)
                    YSpeed += GRAV;
            }
            else
                YSpeed = 0;
            UpdatePos();
        }
    }
}
