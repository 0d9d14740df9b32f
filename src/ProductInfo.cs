/*
 * Shows one product's detail panel: it fetches the product record, spawns its 3D model prefab
 * under tfModelParent, builds a video player for its animation and loads its explain and features
 * images from a local cache file or by download. Callers start ShowProductInfo as a coroutine, or
 * use WebViewCallShowProductInfo, which also marks the panel as opened from a room so closing
 * returns phones to portrait. Closing clears the images, destroys the spawned models, closes the
 * video and deactivates the panel; OnDisable runs the same cleanup unless the maximized model view
 * was entered. The collect button saves the product as a favorite through the server, or sends a
 * visitor with no member info to the login panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.IO;

public class ProductInfo : MonoBehaviour {
    public Member member;
    public Button btnClose, btnMax, btnCollect;
    public RectTransform rtContent;
    public Transform tfModelParent;
    public AVProVideo avProVideo;
    public Text lblTitle, lblExplainContent, lblFeaturesContent;
    public Image imgExplainContent, imgFeaturesContent;
    public Scrollbar scrollbar;

    RectTransform rtFeaturesContent;
    JsonData jdInfo;
    string modelName, videoPath;
    ShowProduct showProduct;
    /// <summary>
    /// isRoomOpen is set only by WebViewCallShowProductInfo; isMaxModel is set by btnMax so
    /// OnDisable leaves the model in place.
    /// </summary>
    bool isRoomOpen, isMaxModel;
    /// <summary>
    /// Written into both content images on close to clear them.
    /// </summary>
    Sprite FormatSprite;
    /// <summary>
    /// Cache path set by LoadImage and read by DownloadImage.
    /// </summary>
    string path;
    Texture2D wwwTex;

    private void Start()
    {
        rtFeaturesContent = lblFeaturesContent.transform.parent.GetComponent<RectTransform>();

        btnClose.onClick.AddListener(() => {
            btnClose_Click();
        });
        btnMax.onClick.AddListener(() => {
            btnMax_Click();
        });
        btnCollect.onClick.AddListener(() => {
            btnCollect_Click();
        });
    }

    private void OnEnable()
    {
        // Reset on each show so a later disable cleans up normally.
        isMaxModel = false;

        Common.subMenuName = "ProductInfo";

        avProVideo.PlayVideo();
    }

    public IEnumerator ShowProductInfo(string proID)
    {
        // Cleared before the request so the previous product's text is not shown while waiting.
        lblTitle.text = string.Empty;
        lblExplainContent.text = string.Empty;
        lblFeaturesContent.text = string.Empty;

        WWWForm form = new WWWForm();
        form.AddField("action", "pro_info");
        form.AddField("id", proID);
        // "-1" is sent in place of a missing user ID.
        if(member.UserID == null)
        {
            form.AddField("member_id", "-1");
        } else
        {
            form.AddField("member_id", member.UserID);
        }
        WWW post = new WWW(Common.serverURL + "Ajax/AjaxCommon.ashx", form);
        yield return post;

        jdInfo = JsonMapper.ToObject(post.text);

        if (jdInfo.Count > 0)
        {
            lblTitle.text = jdInfo[0]["pro_title"].ToString();
            modelName = jdInfo[0]["pro_name"].ToString();
            videoPath = jdInfo[0]["pro_animation"].ToString();

            // A "collect" value of "1" means this member already saved the product, so the filled
            // icon is shown.
            if (jdInfo[0]["collect"].ToString().Equals("1"))
            {
                btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/selectCollect");
            } else
            {
                btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/collect");
            }

            //显示产品
            if (!modelName.Equals(string.Empty))
            {
                // The model prefab is looked up by the record's pro_name under
                // Resources/Perfab/Products.
                GameObject go = Instantiate(Resources.Load("Perfab/Products/" + modelName, typeof(GameObject))) as GameObject;
                go.name = modelName;
                go.transform.parent = tfModelParent;
                showProduct = go.GetComponent<ShowProduct>();
                // Frees assets left unused after loading the prefab.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }

            //如果有动画文件则动态加载一个视频播放器
            if (!videoPath.Equals(string.Empty))
            {
                avProVideo.CreateVideoPlayer(Common.serverURL + jdInfo[0]["pro_animation"].ToString(), jdInfo[0]["pro_name"].ToString(), true, 0, ScaleMode.StretchToFill);
            }

            //判断说明内容是否为空 若不为空：显示该部分
            if (!jdInfo[0]["pro_explain"].ToString().Equals(string.Empty))
            {
                LoadImage(Common.serverURL + jdInfo[0]["pro_explain"].ToString(), imgExplainContent);

                // Features below sets 4650 afterwards, so the height is 4650 whenever features
                // exist, 3300 with explain only, and unchanged with neither.
                rtContent.sizeDelta = new Vector2(rtContent.sizeDelta.x, 3300);
            }

            //判断产品特色内容是否为空 若不为空：显示该部分
            if (!jdInfo[0]["pro_features"].ToString().Equals(string.Empty))
            {
                LoadImage(Common.serverURL + jdInfo[0]["pro_features"].ToString(), imgFeaturesContent);
                rtContent.sizeDelta = new Vector2(rtContent.sizeDelta.x, 4650);
            }
        }
    }

    public void WebViewCallShowProductInfo(string proID)
    {
        isRoomOpen = true;
        StartCoroutine(ShowProductInfo(proID));
    }

    private void OnDisable()
    {
        // After btnMax the panel can be disabled without losing the model or video state.
        if (!isMaxModel)
        {
            btnClose_Click();
        }
    }

    private void btnClose_Click()
    {
        imgExplainContent.sprite = FormatSprite;
        imgFeaturesContent.sprite = FormatSprite;
        // Scroll back to the start for the next product.
        scrollbar.value = 1;

        for (int i = 0; i < tfModelParent.childCount; i++)
        {
            Destroy(tfModelParent.GetChild(i).gameObject);
        }
        avProVideo.CloseVideo();
        Common.subMenuName = string.Empty;
        // Deactivation runs OnDisable, which calls this method again while isMaxModel is false.
        gameObject.SetActive(false);

        // Phones go back to portrait only when the panel was opened through
        // WebViewCallShowProductInfo.
        if (isRoomOpen && Common.isPhone)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
        isRoomOpen = false;
    }

    private void btnMax_Click()
    {
        // No model was spawned, so there is nothing to maximize.
        if (showProduct == null)
        {
            return;
        }

        avProVideo.PauseVideo();
        if (Common.isPhone)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        // Keeps OnDisable from tearing down the model while the maximized view is shown.
        isMaxModel = true;
        showProduct.ShowMaxModel();
    }

    private void btnCollect_Click()
    {
        // Not signed in: hide this one, then open the login panel, instead of saving.
        if (member.JDMemberInfo == null)
        {
            gameObject.SetActive(false);
            member.userLogin.gameObject.SetActive(true);
            return;
        }

        //未登录状态下跳到登录界面要求登录

        if (jdInfo != null && jdInfo.Count > 0)
        {
            // jdInfo is null until the first fetch returns.
            StartCoroutine(AddCollect(jdInfo[0]["id"].ToString(), member.UserID));
        }
    }

    private IEnumerator AddCollect(string proID, string memberID)
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "add_collect");
        form.AddField("type", "2");
        form.AddField("pro_id", proID);
        form.AddField("member_id", memberID);
        WWW post = new WWW(Common.serverURL + "Ajax/AjaxCommon.ashx", form);
        yield return post;

        // A reply of "1" means the product is now saved; any other reply shows the unfilled icon.
        if (post.text.Equals("1"))
        {
            btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/selectCollect");
        } else
        {
            btnCollect.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/collect");
        }
    }

    void LoadImage(string iconURL, Image icon)
    {
        // The cache file is named after the URL's last segment, e.g. ".../upload/a.png" becomes
        // "a.png" under the "Belratro" folder.
        path = Common.PathForFile(iconURL.Substring(iconURL.LastIndexOf('/') + 1), "Belratro");
        if (File.Exists(path))
        {
            wwwTex = Common.GetNativeFile(path);
            // Pivot (0,0) puts the sprite's origin at its bottom-left corner.
            icon.sprite = Sprite.Create(wwwTex, new Rect(0, 0, wwwTex.width, wwwTex.height), new Vector2(0, 0));
        }
        else
        {
            StartCoroutine(DownloadImage(iconURL, icon));
        }
    }

    private IEnumerator DownloadImage(string iconURL, Image icon)
    {
        // Copied before waiting because explain and features call LoadImage back to back, and the
        // second call overwrites path before the first download ends.
        string savePath = path;
        WWW www = new WWW(iconURL);
        yield return www;

        // On a download error nothing is cached and the image keeps its sprite.
        if (string.IsNullOrEmpty(www.error))
        {
            // The download is re-encoded as PNG, saved, then read back from disk so the shown
            // texture is the cached one.
            byte[] bytes = www.texture.EncodeToPNG();
            Common.SaveNativeFile(bytes, savePath);

            Resources.UnloadUnusedAssets();
            www.Dispose();

            wwwTex = Common.GetNativeFile(savePath);
            icon.sprite = Sprite.Create(wwwTex, new Rect(0, 0, wwwTex.width, wwwTex.height), new Vector2(0, 0));
        }
    }
}
