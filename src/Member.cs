/*
 * Holds the logged-in member's identity and server-side info for the other panels, which treat a
 * null JDMemberInfo as logged out. Each time it is enabled it reads the saved user name from
 * member.txt and requests that member's info from the server. UserLogin also starts GetMemberInfo
 * after SMS or third-party login. On a non-empty reply it stores the name, id and info and updates
 * the title; StartLogin then saves the user name, hides the login panel, loads the head icon and
 * shows the cancel button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Member : MonoBehaviour
{
    public UserLogin userLogin;
    public Button btnCancel;
    public Image imgHead;
    public Text lblTitle;

    private string nickName;
    private string userName;
    private string userID;
    private JsonData jdMemberInfo;
    private Texture2D wwwTex;

    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }
    public string NickName
    {
        get { return nickName; }
        set { nickName = value; }
    }
    public string UserID
    {
        get { return userID; }
        set { userID = value; }
    }
    public JsonData JDMemberInfo
    {
        get { return jdMemberInfo; }
        set { jdMemberInfo = value; }
    }

    void Start()
    {

    }
    
    private void OnEnable()
    {
        // An empty saved name still triggers the request below, sending empty user and nick names.
        UserName = Common.ReadFileString("member.txt");
        if (!userName.Equals(string.Empty))
        {
            lblTitle.text = NickName;
        }
        else
        {
            lblTitle.text = string.Empty;
        }
        // The saved user name is sent as both user name and nick name, with no head icon.
        StartCoroutine(GetMemberInfo(Common.serverURL + "Ajax/AjaxCommon.ashx", UserName,UserName, string.Empty));
    }

    public IEnumerator GetMemberInfo(string url, string userName, string nickName, string headIcon)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "member_info");
        form.AddField("user_name", userName);
        form.AddField("nick_name", nickName);
        form.AddField("head_icon", headIcon);
        WWW post = new WWW(url, form);
        yield return post;
        // Only the text is checked: a reply of "0" keeps the previous info, and anything else is
        // parsed as JSON.
        if (!post.text.Equals("0"))
        {
            // Assigned before the Count check, so an empty array still makes JDMemberInfo
            // non-null.
            JDMemberInfo = JsonMapper.ToObject(post.text);
            if (JDMemberInfo.Count > 0)
            {
                string name = jdMemberInfo[0]["name"].ToString();
                // When the server's name is empty, user_name is shown as the title and stored as
                // NickName instead.
                if (name.Equals(string.Empty))
                {
                    name = jdMemberInfo[0]["user_name"].ToString();
                }
                UserName = jdMemberInfo[0]["user_name"].ToString();
                NickName = lblTitle.text = name;
                UserID = jdMemberInfo[0]["id"].ToString();
                // Passes the userName argument that was sent, not the user_name from the reply, so
                // member.txt stores the sent value.
                StartLogin(userName, jdMemberInfo[0]["head_icon"].ToString());
            }
        }
    }

    private void StartLogin(string userName, string headIcon)
    {
        string savedUserName = Common.ReadFileString("member.txt");
        // The file is written only when the saved name differs.
        if (!savedUserName.Equals(userName))
        {
            Common.WriteFileString("member.txt", userName);
        }
        userLogin.gameObject.SetActive(false);
        if (!headIcon.Equals(string.Empty))
        {
            StartCoroutine(DownloadImage(headIcon));
        }
        btnCancel.gameObject.SetActive(true);
    }

    private IEnumerator DownloadImage(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            wwwTex = www.texture;
            imgHead.sprite = Sprite.Create(wwwTex, new Rect(0, 0, wwwTex.width, wwwTex.height), Vector2.zero);
            // Runs after the new sprite is assigned, so the texture in use stays referenced.
            Resources.UnloadUnusedAssets();
            www.Dispose();
        }
    }
}
