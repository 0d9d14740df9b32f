/*
 * Tests Common's file helpers and the UITips component directly, without a host. They set
 * Application's platform and paths and step Player frames by hand. Parallel runs are turned off
 * for the assembly because these tests and the App-based ones write the same static state, such as
 * the Application fields and Player's scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalFilesAndTips
{
    static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "showroom-test-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void EachPlatformKeepsFilesBesideItsDataFolder()
    {
        string dir = NewFolder();
        Application.platform = RuntimePlatform.IPhonePlayer;
        Application.persistentDataPath = dir + "/app/Documents";
        // On iPhone the folder sits inside persistentDataPath.
        Assert.Equal(Path.Combine(dir, "app", "Documents", "Belratro", "a.txt"), Common.PathForFile("a.txt", "Belratro"));
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = dir + "/pkg/files";
        // On Android it sits beside persistentDataPath, in the parent of "files".
        Assert.Equal(Path.Combine(dir, "pkg", "Belratro", "a.txt"), Common.PathForFile("a.txt", "Belratro"));
        Application.platform = RuntimePlatform.WindowsPlayer;
        Application.dataPath = dir + "/game/Data";
        // On Windows it sits in the parent of dataPath, and PathForFile creates the folder.
        Assert.Equal(Path.Combine(dir, "game", "Belratro", "a.txt"), Common.PathForFile("a.txt", "Belratro"));
        Assert.True(Directory.Exists(Path.Combine(dir, "game", "Belratro")));
    }

    [Fact]
    public void TextAndPicturesAreWrittenReadAndDeleted()
    {
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = NewFolder() + "/files";
        Assert.False(Common.IsFileExists("member.txt"));
        // A missing file reads as an empty string rather than throwing.
        Assert.Equal("", Common.ReadFileString("member.txt"));
        Common.WriteFileString("member.txt", "13800000000");
        Assert.True(Common.IsFileExists("member.txt"));
        Assert.Equal("13800000000", Common.ReadFileString("member.txt"));
        Common.DelFile("member.txt");
        Assert.False(Common.IsFileExists("member.txt"));

        var picture = new Texture2D(3, 2);
        picture.SetPixel(2, 1, Color.yellow);
        string path = Common.PathForFile("p.png", "Belratro");
        Common.SaveNativeFile(picture.EncodeToPNG(), path);
        Texture2D back = Common.GetNativeFile(path);
        Assert.Equal(3, back.width);
        Assert.Equal((Color32)Color.yellow, (Color32)back.GetPixel(2, 1));
        // A missing picture gives null.
        Assert.Null(Common.GetNativeFile(path + ".missing"));
    }

    [Fact]
    public void ATipShowsAloneForTwoSeconds()
    {
        // Reset clears scenes that earlier tests left registered, so only this test's scene runs.
        Player.Reset();
        Player.RegisterScene("S", () =>
        {
            UITips tips = new GameObject("Tips").AddComponent<UITips>();
            tips.lblMessage = new GameObject("Text").AddComponent<Text>();
        });
        Player.LoadScene("S");
        Player.Frame();
        UITips uiTips = GameObject.Find("Tips").GetComponent<UITips>();
        uiTips.ShowTips("请输入手机号码");
        // A second tip is ignored while the first one is showing.
        uiTips.ShowTips("请输入验证码");
        Assert.Equal("请输入手机号码", uiTips.lblMessage.text);
        Assert.Equal(Vector3.one, uiTips.transform.localScale);
        // The width is 30 per character plus 100; this message has 7 characters, so 310.
        Assert.Equal(7 * 30 + 100, ((RectTransform)uiTips.transform).sizeDelta.x);
        // The tip stays for 99 more frames and is cleared two frames later, text emptied and scale
        // set to zero.
        for (int i = 0; i < 99; i++) Player.Frame();
        Assert.Equal("请输入手机号码", uiTips.lblMessage.text);
        Player.Frame();
        Player.Frame();
        Assert.Equal("", uiTips.lblMessage.text);
        Assert.Equal(Vector3.zero, uiTips.transform.localScale);
    }
}
