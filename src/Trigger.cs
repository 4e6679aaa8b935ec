/*
 * Records a rectangle, a room given as a Vector2, an object index and a one-character effect code.
 * It also holds a Trigged flag that starts false and can be changed only through its property.
 */
using Microsoft.Xna.Framework;

namespace Clocktower
{
    /// <summary>
    /// Delegate type for a method that takes one int value and returns nothing.
    /// </summary>
    delegate void Adjust(int adjustVal);

    class Trigger
    {
        private Rectangle _triggerRect;
        private Vector2 _roomAffected;
        private int _objAffected;
        private char _effectType;
        /// <summary>
        /// Set to false both here and in the constructor, and nothing inside this class sets it to
        /// true.
        /// </summary>
        private bool _trigged = false;

        public Rectangle TriggerRect
        {
            get { return _triggerRect; }
            set { _triggerRect = value; }
        }

        public Vector2 RoomAffected
        {
            get { return _roomAffected; }
            set { _roomAffected = value; }
        }

        public int ObjAffected
        {
            get { return _objAffected; }
            set { _objAffected = value; }
        }

        public char EffectType
        {
            get { return _effectType; }
            set { _effectType = value; }
        }

        public bool Trigged
        {
            get { return _trigged; }
            set { _trigged = value; }
        }

        public Trigger(Rectangle triggerRectangle, Vector2 room, int objectIndex, char effect)
        {
            TriggerRect = triggerRectangle;
            RoomAffected = room;
            ObjAffected = objectIndex;
            EffectType = effect;
            Trigged = false;
        }

    }
}
