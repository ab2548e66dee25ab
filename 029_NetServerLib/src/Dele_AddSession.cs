/*
 * Callback that registers a newly created session with a collection.
 */
namespace NetServerLib
{
    public delegate void    Dele_AddSession(BaseSession session);
}
