/*
 * Counts nested load requests so that pushes and pops pair up. PushLoadStack always increments and
 * returns true.
 */
namespace TechnicianTool.Core
{
    public class LoadStack
    {
        private int _loadStackCount;

        public LoadStack()
        {
            _loadStackCount = 0;
        }

        public bool PushLoadStack()
        {
            _loadStackCount += 1;

            return true;
        }

        /// <summary>
        /// Returns true only while loads remain after the decrement. With a count of 2, one pop
        /// leaves 1 and returns true, and the next leaves 0 and returns false. At 0 it returns
        /// false and never goes negative.
        /// </summary>
        public bool PopLoadStack()
        {
            if (_loadStackCount == 0)
            {
                return false;
            }

            _loadStackCount -= 1;

            if (_loadStackCount > 0)
            {
                return true;
            }

            return false;
        }
    }
}
