/*
 * Instance() always returns the one GaldaNorSystem held in the nested class's static readonly
 * field. That object keeps a reference to MainSystem's shared instance.
 */
using SETUP_UI.Common.Main;
using CommonClassLibrary;
namespace SETUP_UI.RecordingSetup
{
    public class GaldaNorSystem
    {
        private MainSystem main = MainSystem.Instance();

        private class Nested
        {
            private Nested() { }

            internal static readonly GaldaNorSystem instance = new GaldaNorSystem();
        }

        public static GaldaNorSystem Instance()
        {
            return Nested.instance;
        }
    }
}
