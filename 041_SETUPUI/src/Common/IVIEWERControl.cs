/*
 * Contract of two parameterless calls, MediaOpen_OK and RequestMediaOpen, that return nothing.
 */
namespace SETUP_UI.Common
{
    public interface IVIEWERControl
    {
        void MediaOpen_OK();

        void RequestMediaOpen();
    }
}
