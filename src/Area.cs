/*
 * Groups a two-dimensional grid of Room objects with a list of neighbouring areas, one major
 * puzzle and an array of minor puzzles. The constructor sets only the number, so every other
 * member stays null until it is assigned.
 */
using System.Collections.Generic;

namespace Clocktower
{
    class Area
    {
        private Room[,] _rooms;
        private List<Area> _adjacent;
        private Puzzle _majorPuzzle;
        private Puzzle[] _minorPuzzles;
        public int areaNum;

        public Room[,] Rooms
        {
            get { return _rooms; }
            set { _rooms = value; }
        }

        public List<Area> Adjacent
        {
            get { return _adjacent; }
            set { _adjacent = value; }
        }

        public Puzzle MajorPuzzle
        {
            get { return _majorPuzzle; }
            set { _majorPuzzle = value; }
        }

        public Puzzle[] MinorPuzzles
        {
            get { return _minorPuzzles; }
            set { _minorPuzzles = value; }
        }

        public Area(int num)
        {
            areaNum = num;
        }
    }
}
