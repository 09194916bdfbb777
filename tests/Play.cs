/*
 * Gives the tests a way to run the game's scenes in this process. Reset clears the static and
 * saved state that scenes leave behind, Load starts a scene through Host and runs two frames, and
 * Run sends command lines to Program while capturing what they print. Player starts the built
 * program as a separate dotnet process instead. Test parallelization is turned off because
 * Console.Out, PlayerPrefs and the game's statics are shared by every test.
 */
using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's own scenes in-process and runs its commands, capturing what they print.</summary>
static class Play
{
    /// <summary>
    /// Program.Register runs once per process; later resets skip it.
    /// </summary>
    static bool registered;

    public static void Start(string scene = "Start", int level = 0)
    {
        // Reset must come before LevelInGame is set, because it deletes every pref. A level of 0
        // or less leaves the pref unset.
        Reset();
        if (level > 0)
        {
            PlayerPrefs.SetInt("LevelInGame", level);
        }
        Load(scene);
    }

    public static void Reset()
    {
        if (!registered)
        {
            Program.Register();
            registered = true;
        }
        PlayerPrefs.DeleteAll();
        Host.SetScreen(1080, 1920);
        Host.SetMouseButton(0, false);
        Application.isEditor = false;
        Application.isPlaying = true;
        MobileAds.noFill = false;
        GameController.retryCount = 0;
        GameController.tutorialShowLevelIndex = -1;
        // The null-conditional call allows for no rating instance existing yet, as before the
        // first scene.
        RatingPlugins.Instance?.ratingCanvas.SetActive(false);
    }

    public static void Load(string scene)
    {
        Host.Start(scene);
        // The scene runs two frames before tests inspect it.
        Host.Frame();
        Host.Frame();
    }

    public static string Run(params string[] lines)
    {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (var line in lines)
            {
                Program.Run(line);
            }
        }
        finally
        {
            // Console output is restored in finally, so a throwing command doesn't leave later
            // tests writing into this writer.
            Console.SetOut(old);
        }
        return output.ToString();
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }
    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}

static class Player
{
    /// <summary>Runs the example as its users start it, in a fresh folder, with these lines on stdin.</summary>
    public static string Run(string input, string args = "")
    {
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Directory.CreateTempSubdirectory().FullName
        };
        using var process = System.Diagnostics.Process.Start(start);
        // Closing stdin ends the input. The output is read to the end before WaitForExit, so a
        // full output pipe cannot stall the child process.
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
