using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    /// <summary>
    /// A doorway Thing. It records the area and map position it leads to, and where the player
    /// appears on the other side.
    /// </summary>
    class Door : Thing
    {
        // The size of the door
        private Rectangle _doorRect;

        // The area the door should lead to
        private int _nextArea;

        // The location on the map of where the door should lead
        private Vector2 _nextRoom;

        // Whether the door is locked or not
        private bool _locked;

        // Exit location
        private Vector2 _exitLoc;

        /// <summary>
        /// The room the door leads to
        /// </summary>
        public Vector2 NextRoom
        {
            get { return _nextRoom; }
            set { _nextRoom = value; }
        }

        /// <summary>
        /// Tells whether the door is locked
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        /// <summary>
        /// Where the character exits of the next room
        /// </summary>
        public Vector2 ExitLoc
        {
            get { return _exitLoc; }
            set { _exitLoc = value; }
        }

        /// <summary>
        /// Which area the door leads to
        /// </summary>
        public int NextArea
        {
            get { return _nextArea; }
            set { _nextArea = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nextRoom"></param>
        /// <param name="locked"></param>
        /// <param name="doorRect"></param>
        /// <param name="solid"></param>
        /// <param name="doorText"></param>
        /// <param name="thingType"></param>
        /// <param name="exitLoc"></param>
        /// <param name="nextArea"></param>
        public Door(Vector2 nextRoom, bool locked, Rectangle doorRect, bool solid, Texture2D doorText, char thingType, 
            Vector2 exitLoc, int nextArea)
            : base(doorRect, solid, doorText, thingType)
        {
            NextRoom = nextRoom;
            Locked = locked;
            // Size is set again from doorRect after the base constructor has already been given
            // the same rectangle.
            Size = doorRect;
            ExitLoc = exitLoc;
            NextArea = nextArea;
        }
    }
}
