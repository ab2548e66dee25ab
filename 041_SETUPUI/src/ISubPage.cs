/*
 * Two-call contract, OpenPage and ClosePage, with no arguments or results.
 */
namespace SETUP_UI
{
    public interface ISubPage
    {
        void OpenPage();
        void ClosePage();
    }
}
