/*
 * Shows a web page in a UniWebView laid over viewImage and closes it when the page sends a
 * gameOver message or the view asks to close. ShowWebURL stores isParentHide and starts a
 * coroutine. The coroutine closes any open view, waits time seconds, builds a UniWebView on a
 * GameObject named webViewName, hooks its events and loads the URL. Closing hides and destroys
 * both the component and its GameObject. Closing can also hide the parent, and on phones it
 * returns the screen to portrait.
 */
using System;
using System.Collections;
using UnityEngine;

public class WebView : MonoBehaviour
{
    private UniWebView uniWebView;
    public RectTransform viewImage;
    private ProductInfo proInfo;
    private bool isParentHide;
    private GameObject webViewGameObject;

    private void Awake()
    {
        if (viewImage == null)
        {
            // Falls back to this object's own rect, so the web view always has a frame to follow.
            viewImage = GetComponent<RectTransform>();
        }
    }

    /// <param name="isParentHide">gameover后父级对象是否隐藏</param>
    public void ShowWebURL(string url, string webViewName, bool isParentHide, float time = 0.3f)
    {
        this.isParentHide = isParentHide;
        StartCoroutine(StartShowWebURL(url, webViewName, time));
    }

    private IEnumerator StartShowWebURL(string url, string webViewName, float time)
    {
        // A repeated call first destroys the earlier view, so a second one is not stacked on top.
        OnWebViewClose();

        yield return new WaitForSeconds(time);

        // Destroy takes effect at the end of the frame, so after the wait a destroyed object
        // compares equal to null and a new one is made.
        if (webViewGameObject == null)
        {
            webViewGameObject = new GameObject(webViewName);
        }
        uniWebView = webViewGameObject.AddComponent<UniWebView>();
        uniWebView.ReferenceRectTransform = viewImage;
        uniWebView.OnMessageReceived += OnMessageReceived;
        uniWebView.OnPageStarted += OnPageStarted;
        uniWebView.OnPageFinished += OnPageFinished;
        uniWebView.OnKeyCodeReceived += OnKeyCodeReceived;
        uniWebView.OnShouldClose += OnShouldClose;
        uniWebView.SetBackButtonEnabled(true);
        // A fully transparent background lets the Unity UI behind show through until the page
        // paints.
        uniWebView.BackgroundColor = new Color(1, 1, 1, 0);
        uniWebView.Load(url);
        uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f);
    }

    public void OnWebViewClose()
    {
        // The guard makes closing a no-op before any view has been created.
        if (uniWebView != null)
        {
            uniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
            Destroy(uniWebView);
            Destroy(webViewGameObject);
        }
    }

    private void OnCallJavaScript()
    {
        if (uniWebView.isActiveAndEnabled)
        {
            // Calls openParam in the page; a resultCode of "0" counts as success and any other
            // value logs the returned data.
            uniWebView.EvaluateJavaScript(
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
        // Only the gameOver path is handled; other messages are ignored.
        if (message.Path.Equals("gameOver"))
        {
            OnWebViewClose();
            if (isParentHide)
            {
                transform.parent.gameObject.SetActive(false);
            }
            if (Common.isPhone)
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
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
        // The cache is cleared before closing, so the next view starts without this page's cached
        // data.
        webView.CleanCache();
        webView = null;

        OnWebViewClose();

        if (isParentHide)
        {
            transform.parent.gameObject.SetActive(false);
        }
        if (Common.isPhone)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        // Returning true lets UniWebView go on closing the view.
        return true;
    }
}
