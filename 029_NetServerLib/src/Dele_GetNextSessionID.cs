/*
 * Callback that returns a fresh, unused session ID.
 */
namespace NetServerLib
{
    public delegate uint    Dele_GetNextSessionID();
}
