/*
 * Outcome codes of game-center calls; Synchronize answers Busy while it is already running.
 */
namespace uxLib.GameCenter
{
    public enum GameCenterResultCodes
    {
        Ok,
        Failed,
        Busy,
        NotSupported,
        InvalidStateException,
        NotAuthenticatedException,
        UnknownException
    }
}
