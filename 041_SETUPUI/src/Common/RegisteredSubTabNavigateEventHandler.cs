/*
 * Takes the sender and the MainTabNavigateEventArg shared with MainTabNavigateEventHandler.
 */
namespace SETUP_UI.Common
{
    public delegate void SubTabNavigateEventHandler(object sender, MainTabNavigateEventArg e);
}
