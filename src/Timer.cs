/*
 * Keeps time as three separate fields for minutes, seconds and milliseconds. DecreaseTimer takes
 * off each tick's elapsed milliseconds and returns false once the time runs out, with all three
 * fields pinned at zero. DecreaseTimerFaster and IncreaseTimeFaster move seconds in chunks: the
 * caller passes back the amount each call returns until it reaches 0, and the two flags show that
 * such a transfer is under way. TimeRemaining formats the fields for display.
 */
namespace Clocktower
{
    class Timer
    {
        /// <summary>
        /// The methods keep seconds from 0 to 59 and milliseconds from 0 to 999, as long as each
        /// step is at most one unit of the next larger field, because each call borrows or carries
        /// only once.
        /// </summary>
        private int _minutesRemaining;
        private int _secondsRemaining;
        private int _millisecondsRemaining;

        private int _increasedIncrement;

        private bool _increasingFaster;
        private bool _decreasingFaster;

        public int MinutesRemaining { get { return _minutesRemaining; } set { _minutesRemaining = value; } }
        public int SecondsRemaining { get { return _secondsRemaining; } set { _secondsRemaining = value; } }
        public int MillisecondsRemaining { get { return _millisecondsRemaining; } set { _millisecondsRemaining = value; } }

        public bool IncreasingFaster { get { return _increasingFaster; } set { _increasingFaster = value; } }
        public bool DecreasingFaster { get { return _decreasingFaster; } set { _decreasingFaster = value; } }

        public Timer(int minRemaining)
        {
            _minutesRemaining = minRemaining;
            _secondsRemaining = 0;
            _millisecondsRemaining = 0;
            IncreasingFaster = false;
            DecreasingFaster = false;
            _increasedIncrement = 10;
        }

        public Timer(int minRemaining, int secRemaining)
        {
            _minutesRemaining = minRemaining;
            _secondsRemaining = secRemaining;
            _millisecondsRemaining = 0;
            IncreasingFaster = false;
            DecreasingFaster = false;
            _increasedIncrement = 10;
        }

        //returns false if entire timer has gone down completely
        public bool DecreaseTimer(int millis)
        {
            // Subtracts the elapsed time, so DecreaseTimer(16) takes 16 ms off. Any underflow
            // borrows one second and carries what went below zero.
            _millisecondsRemaining -= millis;
            if (_millisecondsRemaining < 0)
            {
                _secondsRemaining--;
                _millisecondsRemaining += 1000;
                // Borrowing from zero seconds rolls them to 59 and takes a minute. At 0:00.010,
                // DecreaseTimer(16) gives 994 ms, then seconds -1, then minutes -1, so all fields
                // are zeroed and false is returned.
                if (_secondsRemaining < 0)
                {
                    _minutesRemaining--;
                    _secondsRemaining = 59;
                    if (_minutesRemaining < 0)
                    {
                        _minutesRemaining = 0;
                        _secondsRemaining = 0;
                        _millisecondsRemaining = 0;
                        return false;
                        
                    }
                }
            }

            // Also catches a timer built with negative minutes, where no borrow was needed.
            if (_minutesRemaining < 0)
                return false;


            return true;
        }

        /// <summary>
        /// Moves at most increments seconds per call and returns what is still owed. With amount 25
        /// and increments 10, the calls return 15, 5 and then 0, and the last call takes only the
        /// leftover 5 seconds.
        /// </summary>
        public int DecreaseTimerFaster(int amount, int increments)
        {
            _decreasingFaster = true;
            // The flag is cleared only in the leftover branch below or when the time runs out.
            if (amount > 0 && amount - increments >= 0)
            {
                // A step can take more than one second; any underflow borrows one minute and
                // carries the rest of the step.
                _secondsRemaining = _secondsRemaining - increments; 
                if (_secondsRemaining < 0)
                {
                    _minutesRemaining--;
                    _secondsRemaining += 60;
                    // Running past zero pins the clock at 0:00.000 and returns 0, so a caller's
                    // loop stops.
                    if (_minutesRemaining < 0)
                    {
                        _minutesRemaining = 0;
                        _secondsRemaining = 0;
                        _millisecondsRemaining = 0;

                        _decreasingFaster = false;
                        return 0;
                    }
                }
            }
            else
            {
                // Handles a last partial step. An amount of 0 with a positive step also lands here
                // and subtracts nothing.
                if (amount - increments < 0)
                {
                    _secondsRemaining = _secondsRemaining - amount;
                    if (_secondsRemaining < 0)
                    {
                        _minutesRemaining--;
                        _secondsRemaining += 60;
                        if (_minutesRemaining < 0)
                        {
                            _minutesRemaining = 0;
                            _secondsRemaining = 0;
                            _millisecondsRemaining = 0;

                            _decreasingFaster = false;
                            return 0;
                        }
                    }
                    _decreasingFaster = false;
                    return 0;
                }
            }
            return amount - increments;
         }

        /// <summary>
        /// Mirrors DecreaseTimerFaster and returns the amount still to add: amount 15 with
        /// increments 10 adds 10, then 5. Minutes have no upper limit, so adding never stops early.
        /// </summary>
        public int IncreaseTimeFaster(int amount, int increments)
        {
            _increasingFaster = true;
            if (amount > 0 && amount - increments >= 0)
            {
                _secondsRemaining = _secondsRemaining + increments;
                // Overflow adds one minute and carries the seconds past 60.
                if (_secondsRemaining > 59)
                {
                    _secondsRemaining -= 60;
                    _minutesRemaining++;
                }
            }

            else
            {
                if (amount - increments < 0)
                {
                    // As in the decrease, the final step adds only the leftover amount.
                    _secondsRemaining +=  amount;
                    if (_secondsRemaining > 59)
                    {
                        _secondsRemaining -= 60;
                        _minutesRemaining++;
                    }
                    _increasingFaster = false;
                    return 0;
                }
            }

            return amount - increments;
        }

        /// <summary>
        /// Pads minutes and seconds to two digits and milliseconds to three, so 3 min 7 s 45 ms
        /// shows as 03: 07: 045. Minutes of 100 or more print in full.
        /// </summary>
        public string TimeRemaining()
        {
            string minString = _minutesRemaining + "";
            string secString = _secondsRemaining + "";
            string milString = _millisecondsRemaining + "";
            if (_minutesRemaining < 10)
                minString = "0" + _minutesRemaining;
            if (_secondsRemaining < 10)
                secString = "0" + _secondsRemaining;
            if (_millisecondsRemaining >= 10 && _millisecondsRemaining < 100)
                milString = "0" + _millisecondsRemaining;
            else
                if (_millisecondsRemaining < 10 && _millisecondsRemaining != 0)
                milString = "00" + _millisecondsRemaining;
            else
                if (_millisecondsRemaining <= 0)
                {
                    // Zero and negative milliseconds both print as 000.
                    milString = "000";
                }

                
            return minString + ": " + secString + ": " + milString;
        
        
        }
    }
}
