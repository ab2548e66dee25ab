/*
 * Callback that removes a session by its numeric ID.
 */
namespace NetServerLib
{
    public delegate void    Dele_DeleteSession(uint nSessID);
}
