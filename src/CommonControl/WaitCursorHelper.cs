using System.Windows.Input;

namespace CommonControl
{
    /// <summary>
    /// Shows the wait cursor over the whole program while a long task runs.
    /// </summary>
    public static class WaitCursorHelper
    {
        public static void Set()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public static void Reset()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
