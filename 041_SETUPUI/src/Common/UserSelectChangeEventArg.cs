/*
 * Empty class with no members and no base type, so it carries no data.
 */
using CommonClassLibrary.Database;
using DataMan.Structs;
using DataCommand;
using CommonClassLibrary.TreeView.Data;

namespace SETUP_UI.Common
{
    public class UserSelectChangeEventArg
    {
    }
}
