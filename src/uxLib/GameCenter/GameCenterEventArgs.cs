/*
 * Event payload pairing a result code with an optional message, null by default. IsSucceeded is
 * true only for the Ok code, and ToString formats both values.
 */
using UnityEngine;

namespace uxLib.GameCenter
{
    public class GameCenterEventArgs : System.EventArgs
    {
        public readonly GameCenterResultCodes ResultCode;
        public readonly string ResultMessage;
        
		public GameCenterEventArgs(GameCenterResultCodes result, string message = null)
        {
            ResultCode = result;
            ResultMessage = message;
        }

        public bool IsSucceeded
        {
            get { return ResultCode == GameCenterResultCodes.Ok; }
        }

        public override string ToString()
        {
            return string.Format(
                "GameCenterEventArgs: ResultCode = {0}, Message = {1}",
                                ResultCode.ToString(),
                                ResultMessage);
        }
    }
}
