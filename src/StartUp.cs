/*
 * On Android, posts a "version_info" request to the server and compares the first returned entry's
 * "version_name" with the app version. When they differ and the entry's "is_update" is "1", it
 * downloads the named package with a progress bar, saves it and passes the saved path to the Java
 * static method installAPK. Every other outcome loads the "SMain" scene, and other platforms load
 * it right away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using LitJson;

public class StartUp : MonoBehaviour {
    private JsonData jdVersionInfo;
    public Slider processBar;
    public Text lblProcessText;
    public Text lblNum;

    private byte[] btApk;
    private int sumCount;
    private int loadCount;
    private AndroidJavaClass javaClass;
    
    // Use this for initialization
    void Start () {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Created only on Android; DownloadAPK calls installAPK through it, so the download
            // path must only start from here.
            javaClass = new AndroidJavaClass("example.administrator.myapplication.MainActivity");
            StartCoroutine(GetVersionInfo(Common.serverURL + "Ajax/AjaxCommon.ashx"));
        }
        else
        {
            SceneManager.LoadScene("SMain");
        }
	}

    /// <summary>
    /// 获取系统参数
    /// </summary>
    IEnumerator GetVersionInfo(string url)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "version_info");
        WWW post = new WWW(url, form);
        yield return post;
        // Without version info (a failed request, "0" or an empty list) the app starts as it is.
        if (string.IsNullOrEmpty(post.error) && !post.text.Equals("0"))
        {
            jdVersionInfo = JsonMapper.ToObject(post.text);
            if (jdVersionInfo.Count > 0)
            {
                // An exact string match; any difference, older or newer, goes on to the update
                // check.
                if (Application.version.Equals(jdVersionInfo[0]["version_name"].ToString()))
                {
                    SceneManager.LoadScene("SMain");
                }
                else
                {
                    string strFileName = jdVersionInfo[0]["file_name"].ToString();
                    if (jdVersionInfo[0]["is_update"].ToString().Equals("1"))
                    {
                        // Removes a file of the same name first, so the saved download replaces
                        // it.
                        if (Common.IsFileExists(strFileName))
                        {
                            Common.DelFile(strFileName);
                        }

                        lblProcessText.text = "程序下载中请稍后...";
                        StartCoroutine(DownloadAPK(Common.serverURL + "UAssets/Update/" + strFileName, strFileName));
                    }
                    else
                    {
                        SceneManager.LoadScene("SMain");
                    }
                }
            }
            else
            {
                SceneManager.LoadScene("SMain");
            }
        }
        else
        {
            SceneManager.LoadScene("SMain");
        }
    }

    /// <summary>
    /// 版本升级
    /// </summary>
    IEnumerator DownloadAPK(string url, string fileName)
    {
        WWW www = new WWW(url);
        // Polls once per fixed update; progress runs from 0 to 1, so 0.437 shows as "43%".
        while (!www.isDone)
        {
            print(www.progress);
            processBar.value = www.progress;
            lblProcessText.text = Math.Floor(www.progress * 100) + "%";
            yield return new WaitForFixedUpdate();
        }
        // Waits on the request itself so the error and byte checks below see the final state.
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            if (www.isDone)
            {
                lblProcessText.text = "100%";
                btApk = www.bytes;
                // The same path is built again for installAPK, so both calls must keep the same
                // folder argument.
                Common.SaveNativeFile(btApk, Common.PathForFile(fileName, "Belratro"));
                Resources.UnloadUnusedAssets();
                www.Dispose();
                javaClass.CallStatic<bool>("installAPK", Common.PathForFile(fileName, "Belratro"));
            }
        }
    }
}
