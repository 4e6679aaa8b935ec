/*
 * A Mirror holds an angle and turns it gradually. ChangeAngle queues an amount, and each
 * AdjustAngle call moves Angle by at most Increment toward using up that amount, wrapping around
 * 180. Changing shows whether the last call took a step. While CanChange is false, AdjustAngle
 * leaves Angle, Change and Changing as they are, but queued amounts still add up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Clocktower
{
    class Mirror : Thing
    {
        /// <summary>
        /// _change is the amount still to turn; its sign gives the direction.
        /// </summary>
        private int _increment, _angle, _change;
        private bool _changing, _canChange;

        public int Increment
        {
            get{ return _increment;}
            set{_increment = value;}
        }
        public int Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        public int Change
        {
            get { return _change; }
            set { _change = value; }
        }
        public bool Changing
        {
            get { return _changing; }
            set { _changing = value; }
        }
        public bool CanChange
        {
            get { return _canChange; }
            set { _canChange = value; }
        }

        /// <summary>
        /// Mirrors pass false as the base solid flag and start with Increment 1 and nothing queued.
        /// </summary>
        public Mirror(int nxPos, int nyPos, Texture2D nText, int nXOffset, 
            int nYOffset, int nInterval,int startAngle) :
            base(nxPos, nyPos, false, nText, nXOffset, nYOffset, nInterval)
        {
            Angle = startAngle;
            CanChange = true;
            Increment = 1;
            Change = 0;
            Changing = false;
        }

        public void AdjustAngle()
        {
            if (CanChange)
            {
                // Change counts toward zero by Increment, or by what is left when that is less,
                // turning the mirror back for a negative change.
                if (Change != 0)
                {
                    Changing = true;
                    // Example: Change 5 with Increment 2 gives steps of 2, 2, then 1; Change -1
                    // with Increment 2 gives a single step of -1.
                    int step = System.Math.Sign(Change) * System.Math.Min(Increment, System.Math.Abs(Change));
                    Angle += step;
                    Change = Change - step;
                    // Example: Angle 179 plus 2 becomes 181, then 1; Angle 0 minus 1 becomes -1,
                    // then 179. A start angle already in 0 to 179 stays in that range.
                    if (Angle >= 180)
                        Angle %= 180;
                    else if (Angle < 0)
                        Angle += 180;
                }
                else
                    Changing = false;
            }

        }

        /// <summary>
        /// Amounts add up before AdjustAngle uses them: ChangeAngle(90) then ChangeAngle(-30)
        /// leaves 60 to turn, which takes 60 calls at Increment 1.
        /// </summary>
        public void ChangeAngle(int amountToChange)
        {
            Change += amountToChange;
        }

    }
}
