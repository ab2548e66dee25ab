/*
 * Gives one shared ScheduleSystem through Instance(). It is created by the nested class's static
 * field and holds the MainSystem instance.
 */
using System.Windows;

using DataMan.Structs;

using SETUP_UI.Common.Main;
using ScheduleClassLibrary;

namespace SETUP_UI.RecordingSetup
{
  public class ScheduleSystem
  {
    public static ScheduleSystem Instance()
    {
        return Nested.instance;
    }
 
    private MainSystem main = MainSystem.Instance();

    private class Nested
    {
      private Nested() { }

      internal static readonly ScheduleSystem instance = new ScheduleSystem();
    }
  }
}
