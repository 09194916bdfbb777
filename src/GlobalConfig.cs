/*
 * Constant build switches, a settable flag, and a tall-screen check computed once from the
 * height-to-width ratio.
 */
using UnityEngine;

public class GlobalConfig
{
    public const bool IS_RELEASE = true;
    public const bool LEVEL_CHEAT = false;
    public static bool NEED_SHOW_TUTORRIAL;
    public static bool IS_IPHONEX = Screen.height * 1f / Screen.width > 2.1f;
}
