/*
 * Declares callbacks that report a game offer's result code or a float time, plus the result codes
 * they use.
 */
using UnityEngine;

internal class GameOfferDelegate {
}

public delegate void GameOfferResultDelegate(GameOffer sender,GameOfferResultCode result);

public delegate void GameOfferTimerDelegate(GameOffer sender, float time);

public enum GameOfferResultCode
{
    None = 0,
    Accepted = 1,
    Rejected = 2,
    Timeout = 3
}
