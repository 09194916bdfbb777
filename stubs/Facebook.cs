// Stand-in for the Facebook SDK for Unity (Facebook.Unity): init and app activation only print; no network. Not the real SDK.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("[fb] init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("[fb] activate app");
    }
}
