/*
 * An Item is a Thing with a name that can draw one cell of a horizontal strip of cells and step
 * its position by its speed. The constructors only pass their arguments to the matching base
 * constructors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    public class Item : Thing
    {
        private string _name;

        public string Name
        {
            get {return _name;}
            set {_name = value;}    
        }
        public Item(int nxPos, int nyPos, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval) :
            base(nxPos, nyPos, nSolid, nText, nXOffset, nYOffset, nInterval)
        {
        }

        public Item(int nxPos, int nyPos, int nxSpeed, int nySpeed, bool nSolid, Texture2D nText, int nXOffset, int nYOffset, int nInterval) :
            base(nxPos, nyPos, nxSpeed,nySpeed,nSolid,nText,nXOffset,nYOffset,nInterval)
        {

        }


        /// <summary>
        /// Uses the base constructor that takes a type character in place of sheet offsets and an
        /// interval.
        /// </summary>
        public Item(int nxPos, int nyPos, bool nSolid, Texture2D nText, char thingType) :
            base(nxPos, nyPos, nSolid, nText, thingType)
        {

        }

        /// <summary>
        /// Example: XOffset 10, Width 32, Interval 2, frame 3 gives X = 10 + 96 + 6 = 112. The cell
        /// is drawn into Size directly, not through the Camera, so no camera offset applies.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int frame)
        {
            // Frame n is found by stepping right by n cells plus n gaps of Interval from the
            // offsets, along one row.
            int X = XOffset + frame * Width + frame * Interval;
            Rectangle rect = new Rectangle(X, YOffset, Width, Height);
            spriteBatch.Draw(Texture, Size, rect, Color.White);
        }

        /// <summary>
        /// The casts truncate toward zero, so a speed of 2.7 moves 2 and -0.9 moves nothing.
        /// </summary>
        public void UpdatePos()
        {
            XPos += (int)XSpeed;
            YPos += (int)YSpeed;
           
        }
    }
}
