/*
 * Handler signature taking the sender and a MainTabNavigateEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void MainTabNavigateEventHandler(object sender, MainTabNavigateEventArg e);
}
