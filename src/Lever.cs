using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    /// <summary>
    /// A lever Thing that calls its Adjust delegate with a fixed value when pulled, then plays a
    /// short pull-and-return animation.
    /// </summary>
    class Lever : Thing
    {
        private Adjust _toAdjust;
        private int _changeValue;
        private Rectangle _spriteSheetRect;
        private bool _pulled;
        private int _currentFrame;
        private bool _goBack;

        /// <summary>
        /// the value that the time changes by
        /// </summary>
        public int ChangeValue
        {
            get { return _changeValue; }
            set { _changeValue = value; }
        }

        /// <summary>
        /// The rectangle that contains which rectangle is the lever pulling animation
        /// </summary>
        public Rectangle SpriteSheetRect
        {
            get { return _spriteSheetRect; }
            set { _spriteSheetRect = value; }
        }

        /// <summary>
        /// Let's the game know if the lever has already been pulled
        /// </summary>
        public bool Pulled
        {
            get { return _pulled; }
            set { _pulled = value; }
        }

        /// <summary>
        /// Constructor for lever where there is one object being affected
        /// </summary>
        /// <param name="nxPos"></param>
        /// <param name="nyPos"></param>
        /// <param name="nSolid"></param>
        /// <param name="nText"></param>
        /// <param name="nXOffset"></param>
        /// <param name="nYOffset"></param>
        /// <param name="nInterval"></param>
        /// <param name="nActive"></param>
        /// <param name="nEffectType"></param>
        /// <param name="nAffected"></param>
        /// <param name="nThingType"></param>
        public Lever(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, bool nActive, char nEffectType,
            Thing nAffected, Adjust adjust, int changeValue, char nThingType) : base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval,
            nActive, nEffectType, nAffected, nThingType)
        {
            _toAdjust = adjust;
            ChangeValue = changeValue;
            // The sprite is one tile wide and two tiles tall. Frame 0 sits at the given sheet
            // offset.
            SpriteSheetRect = new Rectangle(XOffset, YOffset, Tile.TILE_SIZE, 2 * Tile.TILE_SIZE);
            Width = Tile.TILE_SIZE;
            Height = 2 * Tile.TILE_SIZE;
        }

        /// <summary>
        /// Constructor for lever if multiple objects are affected
        /// </summary>
        /// <param name="nxPos"></param>
        /// <param name="nyPos"></param>
        /// <param name="nSolid"></param>
        /// <param name="nText"></param>
        /// <param name="nXOffset"></param>
        /// <param name="nYOffset"></param>
        /// <param name="nInterval"></param>
        /// <param name="nActive"></param>
        /// <param name="nEffectType"></param>
        /// <param name="nAffected"></param>
        /// <param name="nThingType"></param>
        public Lever(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval, bool nActive, char nEffectType,
            List<Thing> nAffected, Adjust adjust, int changeValue, char nThingType) : base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval,
            nActive, nEffectType, nAffected, nThingType)
        {
            _toAdjust = adjust;
            ChangeValue = changeValue;
            SpriteSheetRect = new Rectangle(XOffset, YOffset, Tile.TILE_SIZE, 2 * Tile.TILE_SIZE);
            Width = Tile.TILE_SIZE;
            Height = 2 * Tile.TILE_SIZE;
        }

        /// <summary>
        /// Updates the things that are affected by the lever
        /// </summary>
        public void UpdateAction()
        {
            // The delegate receives the same change value on every pull. Setting Pulled is what
            // lets MoveLever drive the animation.
            _toAdjust(_changeValue);
            _pulled = true;
        }

        /// <summary>
        /// Moves the lever back and forth from being pulled and not pulled
        /// </summary>
        /// <param name="framesElapsed">the frames elapsed since last update</param>
        public void MoveLever(int framesElapsed)
        {
            // Reaching frame 2 turns the animation around, so it runs 0, 1, 2 and back to 0.
            if (_currentFrame == 2)
            {
                _goBack = true;
            }
            if (_goBack)
            {
                // The step is framesElapsed % 3, which is 0, 1 or 2. A multiple of 3 frames
                // elapsed therefore leaves the frame unchanged. The frame stops at 0 and at 2, so
                // a step of 2 from frame 1 still turns and ends the animation.
                _currentFrame = System.Math.Max(_currentFrame - framesElapsed % 3, 0);
            }
            else
            {
                _currentFrame = System.Math.Min(_currentFrame + framesElapsed % 3, 2);
            }
            // Each frame is the next tile-wide column to the right on the sprite sheet.
            _spriteSheetRect = new Rectangle(XOffset + _currentFrame * Tile.TILE_SIZE, YOffset, Tile.TILE_SIZE, 2 * Tile.TILE_SIZE);
            // Returning to frame 0 after turning around ends the pull. Clearing Pulled and the
            // direction makes the lever ready for another pull.
            if (_currentFrame == 0 && _goBack)
            {
                _pulled = false;
                _goBack = false;
            }
        }
    }
}
