/*
 * Holds the shared state of movable game objects: one Rectangle gives position and size, a second
 * keeps the starting place, and float speeds drive the default UpdatePos, which adds the truncated
 * speeds to the position on each call. Constructors fill different subsets of fields; most size
 * the object from its texture, and the two effect constructors also set Active, EffectType and the
 * list of affected Things. Draw cuts one frame from a horizontal sprite strip and draws it into
 * Size, so a subclass that changes Width or Height changes both the source cell and the drawn
 * area.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
//General class for movable objects, extended to make almost all non-tile objects, then extended further to make specific objects
namespace Clocktower
{
    public class Thing
    {

        /// <summary>
        /// Speeds are floats, but UpdatePos moves by whole pixels, so the fractions are dropped on
        /// every call rather than added up.
        /// </summary>
        private float _xSpeed;
        private float _ySpeed;

        private float _xAcceleration;
        private float _yAcceleration;

        /// <summary>
        /// Position and dimensions live together here. XPos, YPos, Width and Height read and write
        /// this field's parts directly, so setting one leaves the others unchanged.
        /// </summary>
        private Rectangle _size;
        /// <summary>
        /// Every constructor records the initial position here. After that, only its own setters
        /// change it.
        /// </summary>
        private Rectangle _startingPos;

        private bool _solid;
        private bool _pushAble;

        private Texture2D _texture;

        private int _weight;

        /// <summary>
        /// XOffset and YOffset locate the first frame inside Texture, and Interval is the gap in
        /// pixels between neighbouring frames.
        /// </summary>
        private int _xOffset;
        private int _yOffset;
        private int _interval;

        /// <summary>
        /// A one-letter tag that tells kinds of Thing apart, such as 'P' for Platform. Constructors
        /// without a thingType parameter leave it as the default char.
        /// </summary>
        private char _thingType;

        private bool _active;
        private char _effectType;

        /// <summary>
        /// Only the two effect constructors fill this; the other constructors leave it null.
        /// </summary>
        private List<Thing> _affected;

        #region Getters & Setters
        public float XSpeed
        {
            get { return _xSpeed; }
            set { _xSpeed = value; }
        }
        public float YSpeed
        {
            get { return _ySpeed; }
            set { _ySpeed = value; }
        }
        public float XAccel
        {
            get { return _xAcceleration; }
            set { _xAcceleration = value; }
        }
        public float YAccel
        {
            get { return _yAcceleration; }
            set { _yAcceleration = value; }
        }
        public int XPos
        {
            get { return _size.X; }
            set { _size.X = value; }
        }
        public int YPos
        {
            get { return _size.Y; }
            set {_size.Y = value; }
        }
        public int Width
        {
            get { return _size.Width; }
            set { _size.Width = value; }
        }
        public int Height
        {
            get { return _size.Height; }
            set { _size.Height = value; }
        }
        public Rectangle Size
        {
            get
            {
                return _size;
            }
            set { _size = value; }
        }
        public Rectangle StartingPos
        {
            get { return _startingPos; }
            set {_startingPos=value; }
        }
        public int StartingXPos
        {
            get { return _startingPos.X; }
            set { _startingPos.X = value; }
        }
        public int StartingYPos
        {
            get { return _startingPos.Y; }
            set { _startingPos.Y = value; }
        }
        public bool Solid
        {
            get
            {
                return _solid;
            }
            set { _solid = value; }
        }
        public Texture2D Texture
        {
            get
            {
                return _texture;
            }
            set { _texture = value; }
        }
        public int XOffset
        {
            get { return _xOffset; }
            set { _xOffset = value; }
        }
        public int YOffset
        {
            get { return _yOffset; }
            set { _yOffset = value; }
        }
        public int Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }
        public char ThingType
        {
            get { return _thingType; }
            set { _thingType = value; }
        }
        public bool Pushable
        {
            get { return _pushAble; }
            set { _pushAble = value; }
        }
        public int Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }
        public char EffectType
        {
            get { return _effectType; }
            set { _effectType = value; }
        }
        /// <summary>
        /// Returns element 0, so it needs a Thing built by an effect constructor with at least one
        /// entry in the list.
        /// </summary>
        public Thing FirstAffected
        {
            get { return _affected[0]; }
        }
        public List<Thing> AllAffected
        {
            get { return _affected; }
            set { _affected = value; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Starts at rest and, like most constructors here, reads Width and Height from nText, so
        /// nText must not be null.
        /// </summary>
        public Thing(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval)
        {
            XSpeed = 0;
            YSpeed = 0;
            XPos = nxPos;
            StartingXPos = nxPos;
            YPos = nyPos;
            StartingYPos = nyPos;
            Solid = nSolid;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;
            XOffset = nXOffset;
            YOffset = nYOffset;
            Interval = nInterval;
        }

        /// <summary>
        /// The only constructor that sets Pushable and Weight; everywhere else they stay false and
        /// 0.
        /// </summary>
        public Thing(int nxPos, int nyPos, bool nSolid, Texture2D nText,bool nPushAble, int nWeight, int nXOffset, int nYOffset, int nInterval)
        {
            XSpeed = 0;
            YSpeed = 0;
            XPos = nxPos;
            YPos = nyPos;
            StartingXPos = nxPos;
            StartingYPos = nyPos;
            Solid = nSolid;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;
            Pushable = nPushAble;
            Weight = nWeight;
            XOffset = nXOffset;
            YOffset = nYOffset;
            Interval = nInterval;
        }

        /// <summary>
        /// The integer speeds are stored as floats, so the object starts with whole-pixel steps.
        /// </summary>
        public Thing(int nxPos, int nyPos, int nxSpeed, int nySpeed, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval)
        {
            XSpeed = nxSpeed;
            YSpeed = nySpeed;
            XPos = nxPos;
            YPos = nyPos;
            StartingXPos = nxPos;
            StartingYPos = nyPos;
            Solid = nSolid;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;
            XOffset = nXOffset;
            YOffset = nYOffset;
            Interval = nInterval;
        }
        public Thing(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, bool nActive, char nEffectType, Thing nAffected, char thingType)
        {
            XSpeed = 0;
            YSpeed = 0;
            XPos = nxPos;
            YPos = nyPos;
            StartingXPos = nxPos;
            StartingYPos = nyPos;
            Solid = nSolid;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;
            XOffset = nXOffset;
            YOffset = nYOffset;
            Interval = nInterval;
            EffectType = nEffectType;
            Active = nActive;
            // Wraps the single affected Thing in a new list, so FirstAffected and AllAffected work
            // the same way for both effect constructors.
            _affected = new List<Thing>();
            _affected.Add(nAffected);
            ThingType=thingType;
        }

        public Thing(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, bool nActive, char nEffectType, List<Thing> nAffected, char thingType)
        {
            XSpeed = 0;
            YSpeed = 0;
            XPos = nxPos;
            YPos = nyPos;
            StartingXPos = nxPos;
            StartingYPos = nyPos;
            Solid = nSolid;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;
            XOffset = nXOffset;
            YOffset = nYOffset;
            Interval = nInterval;
            EffectType = nEffectType;
            Active = nActive;
            // Keeps the caller's list object itself, so later changes to that list are seen here
            // too.
            AllAffected = nAffected;
            ThingType = thingType;
        }

        /// <summary>
        /// Speeds, offsets and interval are not set and stay 0, so this object stays still, and
        /// frame 0 draws the texture from its top-left corner.
        /// </summary>
        public Thing(int nxPos, int nyPos, bool nSolid, Texture2D nText, char thingType)
        {
            XPos = nxPos;
            YPos = nyPos;
            StartingXPos = nxPos;
            StartingYPos = nyPos;
            Solid = nSolid;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;
            ThingType = thingType;
        }

        /// <summary>
        /// The only constructor that does not read the texture's size. The drawn area and each
        /// frame cell follow the given rectangle.
        /// </summary>
        public Thing(Rectangle size, bool nSolid, Texture2D nText, char thingType)
        {
            Size = size;
            StartingPos = size;
            Solid = nSolid;
            Texture = nText;
            ThingType = thingType;
        }

        /// <summary>
        /// Always solid, with offsets and interval left at 0. Platform's back-and-forth constructor
        /// builds on this one.
        /// </summary>
        public Thing(int nxPos, int nyPos, int nXSpeed, int nYSpeed, Texture2D nText)
        {
            XPos = nxPos;
            YPos = nyPos;
            StartingXPos = nxPos;
            StartingYPos = nyPos;
            Solid = true;
            Texture = nText;
            Height = nText.Height;
            Width = nText.Width;

            XSpeed = nXSpeed;
            YSpeed = nYSpeed;
        }
        #endregion
        /// <summary>
        /// Not virtual, so Platform's own Draw is reached only through a Platform-typed reference.
        /// A Thing-typed reference always draws this single-row layout.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int frame)
        {
            // Frames sit along one row: each frame moves X by one cell plus Interval. With Width
            // 32 and Interval 2, frame 3 starts at (XOffset+102, YOffset).
            Rectangle spriteSheetRectangle = new Rectangle(XOffset + frame * Width + frame * Interval,
                                                YOffset,
                                                Width,
                                                Height);
            spriteBatch.Draw(Texture, Size, spriteSheetRectangle, Color.White);
        }
        //Each Thing has a different style of moving, and so has its own method to move, this is the update used by base Things
        public virtual void UpdatePos()
        {

            // Casting truncates toward zero, so a speed of 1.9 moves one pixel and -0.5 moves
            // none.
            XPos += (int)XSpeed;
            YPos += (int)YSpeed;
        }

        public void Effect()
        {
            if(Active)
            if (EffectType == 'R')
            {
            }


        }
    }
}
