/*
 * Runs once: the first AddAllVariablesIfNeeded call sets the static flag, and later calls return
 * at once.
 */
namespace LongStory.Testing
{
    public class DebugAllVariables
    {
        #region Variables
        private static bool _added = false;
        #endregion

        public static void AddAllVariablesIfNeeded()
        {
            if (_added)
                return;

            _added = true;
        }
    }
}
