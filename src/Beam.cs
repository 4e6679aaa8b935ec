using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Clocktower
{
    /// <summary>
    /// A straight beam segment, one tile thick. BeamChar gives its direction of travel as N, S, E
    /// or W, and Room.FindBeamPath grows it.
    /// </summary>
    class Beam : Thing
    {
        // The visibility of the beam
        private int _visibility;
        
        // Beam rectangle location
        private Rectangle _spriteRect;

        // Identifies the beam shape (N, S, E, W)
        private char _beamChar;

        // Keeps track of where the beam came from (mirror information)
        private int _alligienceMirror;

        // Whether the beam is being placed
        private bool _finding;

        /// <summary>
        /// The time of the beam (upper-most part)
        /// </summary>
        public int Visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        /// <summary>
        /// The part of the sprite sheet that is drawn
        /// </summary>
        public Rectangle SpriteRect
        {
            get { return _spriteRect; }
            set { _spriteRect = value; }
        }

        /// <summary>
        /// Identifies which direction the beam comes from
        /// </summary>
        public char BeamChar
        {
            get { return _beamChar; }
            set { _beamChar = value; }
        }

        /// <summary>
        /// Keeps track of the beam's original mirror location
        /// </summary>
        public int AlligienceMirror
        {
            get { return _alligienceMirror; }
            set { _alligienceMirror = value; }
        }

        /// <summary>
        /// Let's the game know that the beam is finding itself
        /// </summary>
        public bool Finding
        {
            get { return _finding; }
            set { _finding = value;}
        }
        /// <summary>
        /// Creates a beam using the given time for time ranges
        /// </summary>
        /// <param name="nxPos"></param>
        /// <param name="nyPos"></param>
        /// <param name="nText"></param>
        /// <param name="nXOffset"></param>
        /// <param name="nYOffset"></param>
        /// <param name="nInterval"></param>
        /// <param name="nVisible"></param>
        /// <param name="beamIdentity"></param>
        public Beam(int nxPos, int nyPos, Texture2D nText, int nXOffset, int nYOffset, int nInterval, int nVisible, char beamIdentity)
            : base(nxPos, nyPos, false, nText, nXOffset, nYOffset, nInterval)
        {
            // Visibility picks the sprite sheet column for a vertical beam or the row for a
            // horizontal one. FindBeamPath gives 1, 2 or 3, and only 3 spawns further beams.
            Visibility = nVisible;
            // The starting size is four tiles long along the direction of travel. For any char
            // other than N, S, E or W, Width and Height are left untouched.
            if (beamIdentity == 'N' || beamIdentity == 'S')
            {
                Width = Tile.TILE_SIZE;
                Height = 4 * Tile.TILE_SIZE;
            }
            else if (beamIdentity == 'W' || beamIdentity == 'E')
            {
                Width = 4 * Tile.TILE_SIZE;
                Height = Tile.TILE_SIZE;
            }
            _beamChar = beamIdentity;
        }

        /// <summary>
        /// Changes the source rectangle in allow for the beam's image to finish off the beam
        /// at the top of the sprite
        /// </summary>
        public void UpdateSpriteRect()
        {
            if (_beamChar == 'N')
            {
                // A north beam takes its source from a bottom edge at 960, rising by the beam's
                // height. The source is two tiles longer than the beam.
                SpriteRect = new Rectangle(XOffset + Visibility * Tile.TILE_SIZE,
                    960 - Height, Tile.TILE_SIZE, Height + 2 * Tile.TILE_SIZE);
            }
            else if (_beamChar == 'S')
            {
                SpriteRect = new Rectangle(XOffset + Visibility * Tile.TILE_SIZE,
                    YOffset, Tile.TILE_SIZE, Height + 2 * Tile.TILE_SIZE);
            }
            else if (_beamChar == 'W')
            {
                // A west beam takes its source from a right edge at 1280, stretching back by the
                // beam's width plus two tiles.
                SpriteRect = new Rectangle(1280 - Width,
                    YOffset + Visibility * Tile.TILE_SIZE, Width + 2 * Tile.TILE_SIZE, Tile.TILE_SIZE);
            }
            else if (_beamChar == 'E')
            {
                SpriteRect = new Rectangle(XOffset,
                    YOffset + Visibility * Tile.TILE_SIZE, Width + 2 * Tile.TILE_SIZE, Tile.TILE_SIZE);
            }
        }
    }
}
