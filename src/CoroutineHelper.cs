/*
 * Coroutine bodies that wait the given seconds and then invoke a callback, with or without one
 * argument; they only run when passed to StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class CoroutineHelper
{
    public static IEnumerator StartCoroutineDelay(float time, Delegates.CommonCallBack method)
    {
        yield return new WaitForSeconds(time);
        method();
    }

    public static IEnumerator StartCoroutineDelay<T>(float time, Delegates.CallBackWith1Params<T> method, T t)
    {
        yield return new WaitForSeconds(time);
        method(t);
    }
}
