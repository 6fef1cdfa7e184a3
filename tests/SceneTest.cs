using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run: empty PlayerPrefs, a PlayFab stand-in file of its own, one
/// device, and the console captured so that the ad and URL lines can be read.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter console = new StringWriter();

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("ANDROID_ID", "tester");
        Console.SetOut(console);
    }

    /// <summary>What the screen shows for the named object, or null where it shows nothing.</summary>
    protected static string Shown(string screen, string name) =>
        screen.Split('\n').Where(line => line.StartsWith(name + ": ")).Select(line => line.Substring(name.Length + 2)).FirstOrDefault();

    protected static AudioSource Sound(string name) =>
        Object.FindObjectOfType<AudioManager>().sounds.First(sound => sound.name == name).source;
}
