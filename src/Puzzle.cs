/*
 * Declares a class with no fields, whose parameterless constructor sets nothing up.
 */
namespace Clocktower
{
    class Puzzle
    {
        public Puzzle()
        {

        }
    }
}
