using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    /// <summary>
    /// A weight switch. It slides the object it affects by one object-length in a set direction
    /// and, with a timer, slides it back afterwards.
    /// </summary>
    class Switch : Thing
    {
        // The speed at which things change
        private const int CHANGE_SPEED = 3;

        // The amount of weight needed to change this switch from deactivated to activated
        private int _weightReq;

        // How much time should pass before something switches back
        private int _timeInterval;

        // Original position of object being affected
        private Vector2 _originalPos;

        // Position object needs to move to
        private Vector2 _changePos;

        // The direction it is moving
        private int _directionMoving;
        
        // Time
        private int _timeCounter;

        // Keeps track of the time
        private Timer _timer;

        // Whether the object is moving back the original position
        private bool _timeActive;

        // Whether the object is moving
        private bool _moveActive;

        /// <summary>
        /// How much weight is required to activate the tile
        /// </summary>
        public int WeightReq
        {
            get { return _weightReq; }
            set { _weightReq = value; }
        }

        /// <summary>
        /// The amount of time before switch goes back actively
        /// </summary>
        public int TimeInterval
        {
            get { return _timeInterval; }
            set { _timeInterval = value; }
        }

        /// <summary>
        /// Original position of the object before moving
        /// </summary>
        public Vector2 OriginalPos
        {
            get { return _originalPos; }
            set { _originalPos = value; }
        }

        /// <summary>
        /// Position the object moves to
        /// </summary>
        public Vector2 ChangePos
        {
            get { return _changePos; }
            set { _changePos = value; }
        }

        /// <summary>
        /// Direction object moves in
        /// </summary>
        public int DirectionMoving
        {
            get { return _directionMoving; }
            set { _directionMoving = value; }
        }

        /// <summary>
        /// Whether the object is moving back the original position
        /// </summary>
        public bool TimeActive
        {
            get { return _timeActive; }
            set { _timeActive = value; }
        }

        /// <summary>
        /// Whether the object is moving
        /// </summary>
        public bool MoveActive
        {
            get { return _moveActive; }
            set { _moveActive = value; }
        }
        /// <summary>
        /// Constructor with one object affected
        /// </summary>
        /// <param name="nxPos"></param>
        /// <param name="nyPos"></param>
        /// <param name="nSolid"></param>
        /// <param name="nText"></param>
        /// <param name="nXOffset"></param>
        /// <param name="nYOffset"></param>
        /// <param name="nInterval"></param>
        /// <param name="nActive"></param>
        /// <param name="nAffected"></param>
        /// <param name="nThingType"></param>
        public Switch(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, int nWeightReq, bool nActive, char nEffectType,
            Thing nAffected, char nThingType) : base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval, nActive, nEffectType,
            nAffected, nThingType)
        {
            WeightReq = nWeightReq;
        }

        /// <summary>
        /// Constructor with more than one object affected
        /// </summary>
        /// <param name="nxPos"></param>
        /// <param name="nyPos"></param>
        /// <param name="nSolid"></param>
        /// <param name="nText"></param>
        /// <param name="nXOffset"></param>
        /// <param name="nYOffset"></param>
        /// <param name="nInterval"></param>
        /// <param name="nActive"></param>
        /// <param name="nAffected"></param>
        /// <param name="nThingType"></param>
        public Switch(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, int nWeightReq, bool nActive, char nEffectType,
            List<Thing> nAffected, char nThingType) : base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval, nActive, nEffectType,
            nAffected, nThingType)
        {
            WeightReq = nWeightReq;
        }

        /// <summary>
        /// Constructor with one object affected that needs to be pushed
        /// </summary>
        /// <param name="nxPos"></param>
        /// <param name="nyPos"></param>
        /// <param name="nSolid"></param>
        /// <param name="nText"></param>
        /// <param name="nXOffset"></param>
        /// <param name="nYOffset"></param>
        /// <param name="nInterval"></param>
        /// <param name="nActive"></param>
        /// <param name="nAffected"></param>
        /// <param name="nThingType"></param>
        /// <param name="timeInSec"></param>
        /// <param name="directionMoving"></param>
        public Switch(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, int nWeightReq, bool nActive, char nEffectType,
            Thing nAffected, char nThingType, int timeInSec, int directionMoving) : base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval, nActive, nEffectType,
            nAffected, nThingType)
        {
            WeightReq = nWeightReq;
            // Only this constructor creates the timer and the target position. TimeTrigger,
            // MoveObject and MoveObjectBack depend on state set here.
            _timer = new Timer(0, timeInSec);
            TimeInterval = timeInSec;
            DirectionMoving = directionMoving;
            _originalPos = new Vector2(nAffected.XPos, nAffected.YPos);
            // Direction codes are 0 up, 1 right, 2 down and 3 left. The target lies one full
            // object width or height away. For example, an object at (100, 200) with height 64 and
            // direction 0 targets (100, 136). Any other code leaves the target at (0, 0).
            switch (directionMoving)
            {
                case 0:
                    _changePos = new Vector2(nAffected.XPos, nAffected.YPos - nAffected.Size.Height);
                    break;
                case 1:
                    _changePos = new Vector2(nAffected.XPos + nAffected.Size.Width, nAffected.YPos);
                    break;
                case 2:
                    _changePos = new Vector2(nAffected.XPos, nAffected.YPos + nAffected.Size.Height);
                    break;
                case 3:
                    _changePos = new Vector2(nAffected.XPos - nAffected.Size.Width, nAffected.YPos);
                    break;
            }
        }

        /// <summary>
        /// Moves an object until it reaches a position
        /// </summary>
        /// <param name="dir">The direction the object needs to move in</param>
        public bool MoveObject(int dir)
        {
            // Each call moves at most CHANGE_SPEED pixels and reports true once the target is
            // reached or passed. Because the step is 3, the object can stop up to 2 pixels past
            // the target.
            bool end = false;
            switch (dir)
            {
                case 0:
                    if (FirstAffected.YPos <= _changePos.Y)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.YPos -= CHANGE_SPEED;
                    break;
                case 1:
                    if (FirstAffected.XPos >= _changePos.X)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.XPos += CHANGE_SPEED;
                    break;
                case 2:
                    if (FirstAffected.YPos >= _changePos.Y)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.YPos += CHANGE_SPEED;
                    break;
                case 3:
                    if (FirstAffected.XPos <= _changePos.X)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.XPos -= CHANGE_SPEED;
                    break;
            }
            return end;
        }

        /// <summary>
        /// Moves an object until it reaches a position
        /// </summary>
        /// <param name="dir">The direction the object needs to move in</param>
        public bool MoveObjectBack(int dir)
        {
            // Uses the same direction codes as MoveObject but stops at the original position. The
            // caller must pass the direction that points back toward it.
            bool end = false;
            switch (dir)
            {
                case 0:
                    if (FirstAffected.YPos <= _originalPos.Y)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.YPos -= CHANGE_SPEED;
                    break;
                case 1:
                    if (FirstAffected.XPos >= _originalPos.X)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.XPos += CHANGE_SPEED;
                    break;
                case 2:
                    if (FirstAffected.YPos >= _originalPos.Y)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.YPos += CHANGE_SPEED;
                    break;
                case 3:
                    if (FirstAffected.XPos <= _originalPos.X)
                    {
                        end = true;
                    }
                    else
                        FirstAffected.XPos -= CHANGE_SPEED;
                    break;
            }
            return end;
        }

        /// <summary>
        /// Keeps track of how long a switch has been active
        /// </summary>
        /// <param name="gameTime">current game time</param>
        public void TimeTrigger(GameTime gameTime)
        {
            // While the timer still runs, nothing moves. After it runs out, each call moves the
            // object one step back.
            if (!_timer.DecreaseTimer(gameTime.ElapsedGameTime.Milliseconds))
            {
                // Adding 2 modulo 4 reverses the direction: 0 becomes 2, 1 becomes 3, 2 becomes 0
                // and 3 becomes 1.
                if (MoveObjectBack((_directionMoving + 2) % 4))
                {
                    // Once the object is home, the switch is marked active again and gets a fresh
                    // timer of the same length for the next use.
                    TimeActive = false;
                    Active = true;
                    _timer = new Timer(0, _timeInterval);
                }
            }
        }
        
    }
}
