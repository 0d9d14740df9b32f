/*
 * Keeps one UniWebView for repeated loads. GetUniWebView creates it on first use, on a scene
 * object named UniWebViewRoom that is found or created. Each public method goes through that
 * getter, so the first call builds the view with its handlers and a transparent background.
 * OnLoaded loads and shows a URL, and OnClose hides and stops the view and deactivates this object
 * but keeps the view. A gameOver message from the page can open the ProductInfo panel for a
 * product id before closing.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class WebViewController : MonoBehaviour
{
    private UniWebView uniWebView;
    public RectTransform viewImage;
    private ProductInfo proInfo;

    public UniWebView GetUniWebView
    {
        get
        {
            // Unity's null check is also true once the component is destroyed, and the view is
            // then rebuilt.
            if(uniWebView == null)
            {
                // An existing UniWebViewRoom is reused, and a new UniWebView component is added to
                // it each time the cached reference is null.
                GameObject u = GameObject.Find("UniWebViewRoom");
                if (u == null)
                {
                    u = new GameObject("UniWebViewRoom");
                }

                uniWebView = u.AddComponent<UniWebView>();
                uniWebView.ReferenceRectTransform = viewImage;
                uniWebView.OnMessageReceived += OnMessageReceived;
                uniWebView.OnPageStarted += OnPageStarted;
                uniWebView.OnPageFinished += OnPageFinished;
                uniWebView.OnKeyCodeReceived += OnKeyCodeReceived;
                uniWebView.OnPageErrorReceived += OnPageErrorReceived;
                uniWebView.OnShouldClose += OnShouldClose;
                // The device back key is not handled by the web view here.
                uniWebView.SetBackButtonEnabled(false);
                uniWebView.BackgroundColor = new Color(1, 1, 1, 0);
            }
            return uniWebView;
        }
    }

    private void Awake()
    {
        if (viewImage == null)
        {
            viewImage = GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// 网页加载
    /// </summary>
    /// <param name="url"></param>
    public void OnLoaded(String url)
	{
        GetUniWebView.Load(url);
        // After the first call the getter returns the cached instance, so both calls act on the
        // same view.
        GetUniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f);
    }

    public void OnReLoaded()
    {
        // Reload only runs while the view component is active and enabled.
        if (GetUniWebView.isActiveAndEnabled)
        {
            GetUniWebView.Reload();
        }
    }

    public void OnClose()
    {
        GetUniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        GetUniWebView.Stop();
        // The view lives on UniWebViewRoom, so deactivating this object leaves it in place for the
        // next OnLoaded.
        gameObject.SetActive(false);
    }

    private void OnCallJavaScript()
    {
        if (GetUniWebView.isActiveAndEnabled)
        {
            GetUniWebView.EvaluateJavaScript(
                "openParam();",
                payload =>
                {
                    if (payload.resultCode.Equals("0"))
                    {
                        Debug.Log("Game Started!");
                    }
                    else
                    {
                        Debug.Log("Something goes wrong: " + payload.data);
                    }
                }
            );
        }
    }

    private void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
    {
        if (message.Path.Equals("gameOver"))
        {
            if (Common.isPhone)
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }

            // A gameOver message must carry pro_id. The value "close" only closes, and any other
            // value is passed on as a product id, so a pro_id of 12 opens product 12.
            if (!message.Args["pro_id"].ToString().Equals("close"))
            {
                // GameObject.Find needs UI/UI2D to be active, while Transform.Find also finds the
                // ProductInfo child when it is inactive.
                proInfo = GameObject.Find("UI/UI2D").transform.Find("ProductInfo").GetComponent<ProductInfo>();
                proInfo.gameObject.SetActive(true);
                proInfo.WebViewCallShowProductInfo(message.Args["pro_id"].ToString());
            }

            OnClose();
            // OnClose has already deactivated this object, and this line also hides its parent.
            transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Page load errors are received but have no effect.
    /// </summary>
    private void OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
	{
    }

    private void OnKeyCodeReceived(UniWebView webView, int keyCode)
    {

    }

    private void OnPageFinished(UniWebView webView, int statusCode, string url)
    {

    }

    private void OnPageStarted(UniWebView webView, string url)
    {

    }

    private bool OnShouldClose (UniWebView webView)
	{
        // The cache is cleared first, and returning true lets UniWebView close the view itself. If
        // that destroys the component, the getter builds a new one on next use.
        webView.CleanCache();
        webView = null;

        //关闭webview
        gameObject.SetActive(false);
        return true;
    }
}
