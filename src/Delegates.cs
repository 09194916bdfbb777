/*
 * Callback delegate types with no argument or one generic argument, used by CoroutineHelper.
 */
using UnityEngine;

public class Delegates
{
    public delegate void CommonCallBack();
    public delegate void CallBackWith1Params<T>(T p1);
}
