using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

// Starts the game as `dotnet run --project host` does, on a temporary save file, and types commands into it.
static class HostFixture
{
    /// <summary>
    /// A fresh path each call, so no save leaks between tests. GetRandomFileName creates no file.
    /// </summary>
    public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()); }

    // Loading, Enter: the title; then Play: Home.
    public static void Launch(string prefs = null, bool play = true)
    {
        Launcher.Setup(prefs ?? NewPrefs());
        Launcher.Start();
        Run("wait 1", "click Enter", "wait 2");
        if (play) Run("click Play", "wait 2");
    }

    public static void Run(params string[] lines) { foreach (string line in lines) Commands.Run(line); }

    /// <summary>
    /// Only active objects count, and the first match by name wins.
    /// </summary>
    public static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }

    /// <summary>
    /// Null when no active object has the name.
    /// </summary>
    public static string Text(string name) { return Find(name)?.GetComponent<Text>().text; }

    public static string[] Texts(string name)
    {
        return Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Text>().text).ToArray();
    }
}
