/*
 * Handler signature taking the sender and an AddIpValuesEventArg.
 */
using ScheduleLib;

namespace SETUP_UI.Common
{
    public delegate void AddIpValuesEventHandler(object sender, AddIpValuesEventArg e);
}
