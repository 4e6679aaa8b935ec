/*
 * Holds a sprite sheet laid out as a horizontal strip of equal-sized frames, along with the
 * on-screen rectangle those frames are drawn into. UpdateFrame turns a running frame count into
 * the strip cell to show and caches it in SpriteSheetRect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    class AnimationObjects
    {
        private Rectangle _locationRectangle;
        private Texture2D _spriteSheet;
        /// <summary>
        /// XOffset and YOffset mark the top-left of the first frame on the sheet, and Interval is
        /// the horizontal step in pixels between frame starts.
        /// </summary>
        private int _xOffset;
        private int _yOffset;
        private int _interval;
        private int _numOfFrames;
        private Rectangle _spriteSheetRect;

        public Rectangle LocationRectangle
        {
            get { return _locationRectangle; }
            set { _locationRectangle = value; }
        }

        public Texture2D SpriteSheet
        {
            get { return _spriteSheet; }
            set { _spriteSheet = value; }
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

        public int NumOfFrames
        {
            get { return _numOfFrames; }
            set { _numOfFrames = value; }
        }

        public Rectangle SpriteSheetRect
        {
            get { return _spriteSheetRect; }
            set { _spriteSheetRect = value; }
        }

        /// <summary>
        /// Width and Height come from LocationRectangle, so each frame cut from the sheet is the
        /// same size as its destination.
        /// </summary>
        public int Width
        {
            get { return _locationRectangle.Width; }
        }

        public int Height
        {
            get { return _locationRectangle.Height; }
        }

        public AnimationObjects(Rectangle locRect, Texture2D spriteSheet, int xOffset, int yOffset, int interval, int numFrames)
        {
            LocationRectangle = locRect;
            SpriteSheet = spriteSheet;
            XOffset = xOffset;
            YOffset = yOffset;
            Interval = interval;
            NumOfFrames = numFrames;
        }

        /// <summary>
        /// Wraps the count into the range 0 to NumOfFrames-1 and keeps the row at YOffset. For
        /// example, with 4 frames, Interval 32, XOffset 0 and framesElapsed 10, it shows frame 2 at
        /// x 64. A NumOfFrames of zero makes the modulo throw DivideByZeroException.
        /// </summary>
        public Rectangle UpdateFrame(int framesElapsed)
        {
            int currentFrame = framesElapsed % NumOfFrames;
            _spriteSheetRect = new Rectangle(XOffset + (currentFrame * Interval), YOffset, Width, Height);
            return _spriteSheetRect;
        }

    }
}
