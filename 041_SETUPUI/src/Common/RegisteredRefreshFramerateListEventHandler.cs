/*
 * Handler signature taking the sender and a RefreshFramerateListEventArg.
 */
using ScheduleLib;

namespace SETUP_UI.Common
{
    public delegate void RefreshFramerateListEventHandler(object sender, RefreshFramerateListEventArg e);
}
