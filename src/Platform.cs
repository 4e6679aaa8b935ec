/*
 * Gives a level a 96-by-32 block that moves back and forth. UpdatePos reverses XSpeed once the
 * block's edge has passed EndX1 or EndX2, then moves it by the truncated speed. Draw chooses a
 * source cell by frame number, and UpdateSpriteRect toggles between two 96-pixel cells. The cell
 * from UpdateSpriteRect is only stored in SpriteSheetRect.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Clocktower
{
    //special class to create a different moving behavior (over just Thing)
    class Platform: Thing
    {
        private int _endX1;
        private int _endX2;

        private Rectangle _spriteSheetRect;

        private int _currentFrame;

        public int EndX1
        {
            get { return _endX1; }
            set { _endX1 = value; }
        }
        public int EndX2
        {
            get { return _endX2; }
            set { _endX2 = value; }
        }

        public Rectangle SpriteSheetRect
        {
            get { return _spriteSheetRect; }
            set { _spriteSheetRect = value; }
        }

        public Platform(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval)
            : base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval)
        {
            ThingType = 'P';
            Width = 96;
            Height = 32;
        }

        public Platform(int nxPos, int nyPos, int nxSpeed, int nySpeed, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval)
            : base(nxPos, nyPos, nxSpeed, nySpeed, nSolid, nText, nXOffset, nYOffset, nInterval)
        {
            ThingType = 'P';
            Width = 96;
            Height = 32;
        }

        /// <summary>
        /// Speeds are whole numbers here. The base constructor sets Solid to true and takes the
        /// size from the texture, which is then replaced by the fixed 96 by 32, while offsets and
        /// interval stay 0.
        /// </summary>
        public Platform(int nxPos, int nyPos, int nXSpeed, int nYSpeed, int endX1, int endX2, Texture2D nText)
            : base(nxPos, nyPos, nXSpeed, nYSpeed, nText)
        {
            ThingType = 'P';
            EndX1 = endX1;
            EndX2 = endX2;
            Width = 96;
            Height = 32;
            
        }
        /// <summary>
        /// Hides Thing.Draw with new, so only calls made through a Platform reference reach it.
        /// Each frame moves the source cell both right and down: Width 96, Height 32, Interval 4
        /// and frame 2 give (XOffset+200, YOffset+72).
        /// </summary>
        public new void Draw(SpriteBatch spriteBatch, int frame)
        {
            Rectangle spriteSheetRectangle = new Rectangle(XOffset + frame * Width + frame * Interval,
                                                YOffset + frame * Height + frame * Interval,
                                                Width,
                                                Height);
            spriteBatch.Draw(Texture, Size, spriteSheetRectangle, Color.White);
        }
        public override void UpdatePos()
        {
            //automatically sends the platform back and forth between its two ends
            int newXSpeed = (int)Math.Round(XSpeed, 2);
            // The cast truncates, so speeds between -1 and 1 leave the platform still. Ends are
            // tested before the move: with EndX1 100, EndX2 300, XPos 205 and speed 2, the right
            // edge at 301 is past 300, so speed turns to -2 and XPos becomes 203.
            if (newXSpeed >= 1 || newXSpeed <= -1)
            {
                if (EndX1 - XPos > 0 || EndX2 - (XPos + Width) < 0)
                {
                    XSpeed *= -1;
                    newXSpeed = (int)Math.Round(XSpeed, 2);
                }
                
                XPos += newXSpeed;
            }
                
            

        }

        //updates the sprite sheet frames for different level tiles
        public void UpdateSpriteRect(int framesElapsed)
        {
            // Alternates 0 and 1, so the rectangle is the cell at XOffset or XOffset+96. It is
            // kept for SpriteSheetRect and is not drawn here.
            _currentFrame = framesElapsed % 2;
            _spriteSheetRect = new Rectangle(XOffset + _currentFrame * 96,
                                                YOffset,
                                                96,
                                                32);
        }
    }
}
