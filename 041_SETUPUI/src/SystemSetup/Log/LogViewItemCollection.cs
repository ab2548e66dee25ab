/*
 * Single-instance holder: Instance returns one object created by the nested class's static
 * initializer. The private constructor stops other code from creating more instances.
 */
namespace SETUP_UI.SystemSetup.Log
{
    public class LogViewItemCollection
    {
        public static LogViewItemCollection Instance()
        {
            return Nested.instance;
        }

        private LogViewItemCollection()
        {    
        }

        private class Nested
        {
            internal static readonly LogViewItemCollection instance = new LogViewItemCollection();
        }

    }
}
