/*
 * INVALID_VALUE is int.MinValue, the lowest int, for use as a sentinel.
 */
namespace LongStory.Constants
{
    public class InternalSignalling
    {
        public const int INVALID_VALUE = int.MinValue;
    }
}
