using System;
using System.IO;
using UnityEngine;

public class Common : MonoBehaviour
{
    private string filePath = "/sdcard/Belratro/";
    public static bool isPhone = true;
	public static string serverURL = "http://203.0.113.10/BelratroDevice3D/";
    public static string subMenuName = string.Empty;

    /// <summary>
    /// Resolves filename inside the given folder next to the platform's data folder, creating
    /// that folder first if it is absent.
    /// </summary>
    public static string PathForFile(string filename, string folder)
    {
        string path = string.Empty;

        if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            // Drops five characters and then the last path segment before adding Documents, e.g.
            // "/a/b/Documents" becomes "/a/b/Docu", then "/a/b", then "/a/b/Documents/folder".
            path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            path = Path.Combine(path, "Documents");
            path = Path.Combine(path, folder);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path, filename);
        }
        else if (RuntimePlatform.Android == Application.platform)
        {
            // Uses the parent of persistentDataPath, e.g. "/x/files" gives "/x/folder".
            path = Application.persistentDataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            path = Path.Combine(path, folder);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path, filename);
        }

        // Other platforms use the parent of dataPath, e.g. "/proj/Assets" gives "/proj/folder".
        path = Application.dataPath;
        path = path.Substring(0, path.LastIndexOf('/'));
        path = Path.Combine(path, folder);

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return Path.Combine(path, filename);
    }

    /// <summary>
    /// 读取本地图片
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Texture2D GetNativeFile(string path)
    {
        try
        {
            byte[] data = ReadFile(path);
            // LoadImage replaces this 4x4 size and format with the image's own, so these values
            // are only a starting point.
            Texture2D mTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);
            mTexture.LoadImage(data);
            return mTexture;
        }
        catch (Exception e)
        {
            // Any failure is logged and the method returns null, so callers must check for null.
            print(e.Message);
        }
        return null;
    }

    /// <summary>
    /// 将本地文件转为byte[]数组
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static byte[] ReadFile(string filePath)
    {
        // There is no existence check here, so a missing file throws to the caller.
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        fileStream.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, bytes.Length);
        fileStream.Close();
        return bytes;
    }

    /// <summary>
    /// 图片流保存图片
    /// </summary>
    /// <param name="bytes">图片字节</param>
    /// <param name="path">保存路径</param>
    public static void SaveNativeFile(byte[] bytes, string path)
    {
        // FileMode.Create truncates any existing file, and the target directory must already
        // exist.
        FileStream fs = new FileStream(path, FileMode.Create);
        fs.Write(bytes, 0, bytes.Length);
        fs.Flush();
        fs.Close();
        fs.Dispose();
    }

    /// <summary>
    /// 将文件以文本方式写入本地
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="content"></param>
    public static void WriteFileString(string fileName, string content)
    {
        // CreateText overwrites an existing file in the "Belratro" folder.
        FileInfo file = new FileInfo(Common.PathForFile(fileName, "Belratro"));
        StreamWriter sw = file.CreateText();
        sw.Write(content);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// 将文件以文本方式从本地读取
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string ReadFileString(string fileName)
    {
        string path = Common.PathForFile(fileName, "Belratro");
        if (!File.Exists(path))
        {
            // A missing file reads as an empty string, so it looks the same as an empty file.
            return "";
        }
        FileInfo file = new FileInfo(path);
        StreamReader sr = file.OpenText();
        string content = sr.ReadToEnd();
        sr.Close();
        sr.Dispose();
        return content;
    }

    /// <summary>
    /// 检测本地是否存在某文件
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool IsFileExists(string fileName)
    {
        return File.Exists(Common.PathForFile(fileName, "Belratro"));
    }

    /// <summary>
    /// 删除本地文件
    /// </summary>
    /// <param name="fileName"></param>
    public static void DelFile(string fileName)
    {
        File.Delete(Common.PathForFile(fileName, "Belratro"));
    }
}
