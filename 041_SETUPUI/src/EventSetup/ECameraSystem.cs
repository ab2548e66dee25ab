/*
 * Holds a shared ECameraSystem that Instance() hands out from the nested holder class's static
 * field. Each instance also keeps a reference to the MainSystem singleton. The constructor is
 * public, so further separate instances can still be created.
 */
using System.Windows;

using Common;
using DataMan;
using DataMan.Structs;
using Schedule;
using ScheduleClassLibrary.Structs;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using System.Windows.Controls;

namespace SETUP_UI.EventSetup
{
    #region [ 데이터 메니져 변수 정의 ]

    public class ECameraSystem
    {
        public static ECameraSystem Instance()
        {
            return Nested.instance;
        }

        class Nested
        {
            private Nested()
            {
            }


            internal static readonly ECameraSystem instance = new ECameraSystem();
        }

        //기본베이스
        private MainSystem main = MainSystem.Instance();

        public ECameraSystem()
        {
        }
    }
    #endregion
}
