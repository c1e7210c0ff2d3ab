/*
 * Holds one game state in a static field shared by every caller, with helpers to change it and
 * test it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameState
{
    /// <summary>
    /// Starts as invalid, the enum's zero value, until ChangeState is called.
    /// </summary>
    static public States state;

    public static void ChangeState(States stateTo)
    {
        // Setting the state it already has returns early, so the log line prints only on a real
        // change.
        if (state == stateTo)
            return;

        state = stateTo;
        Debug.Log(state);

    }

    public static bool IsState(States stateTo)
    {
        if (state == stateTo)
            return true;

        return false;
    }

    static public bool IsInvalid
    {
        get
        {
            return IsState(States.invalid);

        }
    }

    static public bool IsStarted
    {
        get
        {
            return IsState(States.started);
        }
    }

    static public bool IsEmptyDeck
    {
        get { return IsState(States.emptyDeck); }
    }

    static public bool IsGameOver
    {
        get { return IsState(States.gameOver); }
    }

    public enum States
    {
        invalid,
        started,
        emptyDeck,
        gameOver
    };
}
