/*
 * Shows a fixed site in the web view whenever this object is enabled and closes it when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebSiteManager : MonoBehaviour {
    public WebView webView;
    
	void Awake () {
    }

    void OnEnable()
    {
        webView.ShowWebURL("http://www.belratro.example/", "WebSite", false, 0.3f);
    }

    void OnDisable()
    {
        webView.OnWebViewClose();
        gameObject.SetActive(false);
    }
}
