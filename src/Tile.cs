/*
 * Holds the texture a tile shows now together with a second, hidden one. Both are plain settable
 * references, and TILE_SIZE fixes the 32-pixel square a tile covers.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Clocktower
{
    class Tile
    {
        // Width and height of a tile in pixels
        public const int TILE_SIZE = 32;

        private Texture2D currentTexture;
        private Texture2D hiddenTexture;


        public Texture2D CurrentTexture 
        {
            get { return currentTexture; }
            set { currentTexture = value; }
        
        }
        public Texture2D HiddenTexture 
        {
            get { return hiddenTexture; }
            set { hiddenTexture = value; }
        
        }

        public Tile(Texture2D currentTexture, Texture2D hiddenTexture)
        {
            CurrentTexture = currentTexture;
            HiddenTexture = hiddenTexture;
        }
    }
}
