// Stand-in for the WebViewObject native web view (gree/unity-webview): records and reports (on the error output) the URL it is asked to show; nothing is fetched or rendered here.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private string url;
    private bool visible;

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
    }

    public void LoadURL(string url)
    {
        this.url = url;
        Console.Error.WriteLine("[WebView] " + url);
    }

    public void EvaluateJS(string js)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
        visible = v;
    }

    public void ClearCookies()
    {
    }
}
