/*
 * Three tile signatures: two take only the sender, and one adds an int time.
 */
using Http;

namespace SETUP_UI.Common
{
    public delegate void TileClicked(object sender);

    public delegate void TileDoubleClicked(object sender);

    public delegate void TileTimeDisplayed(object sender, int time_t);
}
