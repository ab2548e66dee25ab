using System;

namespace NiwLib.Control.Account
{
    /// <summary>
    /// The name of the built-in account the login checks add to their user lists. No such account is
    /// part of this tree: the name given is new on every call, so it matches no login.
    /// </summary>
    public static class VirtualAccount
    {
        public static string GetVirtualAccount()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
