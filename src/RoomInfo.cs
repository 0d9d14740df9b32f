/*
 * Shows one room: it fetches the room record, opens its panorama page in the web view with the
 * collect state and member id appended, and sets the collect icon to match. The collect button
 * saves the room through the server, or opens the login panel and closes the room when there is no
 * member info. Closing closes the web view, returns phones to portrait and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;

public class RoomInfo : MonoBehaviour {
    public Member member;
    public Button btnClose, btnCollect;
    public Text lblTitle;
    public WebView webView;

    JsonData jdInfo;
    string roomURL;

    private void Start()
    {
        btnCollect.onClick.AddListener(() => {
            btnCollect_Click();
        });

        btnClose.onClick.AddListener(() =>
        {
            btnClose_Click();
        });
    }

    public IEnumerator ShowRoomInfo(string roomID)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "room_info");
        form.AddField("id", roomID);
        // "-1" is sent in place of a missing user ID.
        form.AddField("member_id", member.UserID == null ? "-1" : member.UserID);
        WWW post = new WWW(Common.serverURL + "Ajax/AjaxCommon.ashx", form);
        yield return post;

        jdInfo = JsonMapper.ToObject(post.text);

        if (jdInfo.Count > 0)
        {
            // The extra values are appended with "&"; a null UserID concatenates as an empty
            // string.
            roomURL = Common.serverURL + jdInfo[0]["panorama_url"].ToString() + "&collect=" + jdInfo[0]["collect"].ToString() + "&member_id=" + member.UserID;
            webView.ShowWebURL(roomURL, "roomWebView", true, 0.3f);
            // Filled icon when "collect" is "1", otherwise the empty one.
            btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>(jdInfo[0]["collect"].ToString().Equals("1") ? "images/selectCollect" : "images/collect");
        }
    }

    private void btnCollect_Click()
    {
        // Not signed in: open the login panel and close this room instead of saving.
        if (member.JDMemberInfo == null)
        {
            // The login panel opens before this room's web view closes.
            member.userLogin.gameObject.SetActive(true);
            btnClose_Click();
            return;
        }

        //未登录状态下跳到登录界面要求登录

        if (jdInfo != null && jdInfo.Count > 0)
        {
            StartCoroutine(AddCollect(jdInfo[0]["id"].ToString(), member.UserID));
        }
    }

    private IEnumerator AddCollect(string roomID, string memberID)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "add_collect");
        // Type "1" marks a room favorite; the product panel sends "2".
        form.AddField("type", "1");
        form.AddField("room_id", roomID);
        form.AddField("member_id", memberID);
        WWW post = new WWW(Common.serverURL + "Ajax/AjaxCommon.ashx", form);
        yield return post;

        // A reply of "1" means the room is now saved; any other reply shows the unfilled icon.
        if (post.text.Equals("1"))
        {
            btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/selectCollect");
        }
        else
        {
            btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/collect");
        }
    }

    private void btnClose_Click()
    {
        // The web view is closed before the panel deactivates.
        webView.OnWebViewClose();
        if (Common.isPhone)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        gameObject.SetActive(false);
    }
}
