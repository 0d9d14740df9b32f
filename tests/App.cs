/*
 * Runs the app under test through a Host and gives tests a command runner plus static lookups into
 * its scene by object path. The constructor always passes --data and --port 0 to the host, so each
 * App gets a data folder. Dispose hands off to the host, so tests wrap an App in using. The static
 * helpers call GameObject.Find, so they read whichever scene is currently loaded.
 */
using System;
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The app as the host runs it, with its server on a free port and a fresh data folder.</summary>
public sealed class App : IDisposable
{
    public const string UI = "UI/UI2D/";
    public const string Login = UI + "MemberPanel/LoginPanel/";
    public readonly string DataDir;
    readonly Host host;

    /// <summary>Host settings; a fresh data folder unless --data names one.</summary>
    public App(params string[] args)
    {
        // --data must be followed by a folder; the value after it is reused as DataDir.
        int data = Array.IndexOf(args, "--data");
        DataDir = data >= 0 ? args[data + 1] : NewDataDir();
        host = new Host(args.Concat(new[] { "--data", DataDir, "--port", "0" }).ToArray());
    }

    public static string NewDataDir()
    {
        // Only builds a random folder name under the temp path; nothing is created here.
        return Path.Combine(Path.GetTempPath(), "showroom-test-" + Path.GetRandomFileName());
    }

    /// <summary>Runs host commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        // Commands run in order and their printed output is joined in that same order.
        return string.Concat(commands.Select(host.Run));
    }

    public string StartOutput { get { return host.StartOutput; } }

    public void LogIn()
    {
        Do("click " + UI + "Menu/btnMine", "click " + UI + "Mine/btnLogin", "toggle " + Login + "cbUserSelect on",
            "type " + Login + "txtUserName 13800000000", "type " + Login + "txtCode 888888", "click " + Login + "btnLogin");
    }

    public static GameObject Active(string path) { return GameObject.Find(path); }
    /// <summary>
    /// Find's result is dereferenced, so the path must name an active object.
    /// </summary>
    public static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
    public static string Text(string path) { return Get<Text>(path).text; }
    /// <summary>
    /// Gives null rather than throwing when the image has no sprite.
    /// </summary>
    public static string Sprite(string path) { Sprite s = Get<Image>(path).sprite; return s == null ? null : s.name; }
    /// <summary>
    /// The first MediaPlayer found on any scene object, or null if there is none.
    /// </summary>
    public static MediaPlayer Media { get { return Player.SceneObjects().Select(g => g.GetComponent<MediaPlayer>()).FirstOrDefault(m => m != null); } }
    public static string Tip { get { return Text(UI + "Tips/Text"); } }

    public void Dispose()
    {
        host.Dispose();
    }
}
