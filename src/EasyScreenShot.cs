using System;
using System.IO;
using UnityEngine;

public class EasyScreenShot : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Middle mouse button saves a screenshot named by the current Unix time in milliseconds.
        if (Input.GetMouseButtonDown(2))
        {
            Log.i("ScreenCapture");
            ScreenCapture.CaptureScreenshot(getTimestamp() + ".png");
            //capture screenshot
        }
    }

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static long getTimestamp()
    {
        return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    /// <summary>
    /// Saves the level's screenshot as a PNG where GameDataManager.getLevelSprite reads it.
    /// </summary>
    public void zipAndSave(int level, Texture2D tex)
    {
        string folder = Application.persistentDataPath + UIConst.SCREENSHOTFOLDER;
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(folder + "Level_" + level + ".png", tex.EncodeToPNG());
    }
}
