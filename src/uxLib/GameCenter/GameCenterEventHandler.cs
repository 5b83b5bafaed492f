/*
 * Callback type through which game-center calls return their GameCenterEventArgs.
 */
namespace uxLib.GameCenter
{
    public delegate void GameCenterEventHandler(object sender, GameCenterEventArgs args);
}
