/*
 * Forwards info messages to Debug.Log as a static shorthand.
 */
using UnityEngine;

public class Log
{
    public static void i(string msg)
    {
        Debug.Log(msg);
    }
}
