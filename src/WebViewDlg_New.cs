/*
 * In-app web page dialog. A static creator instantiates the prefab with a URL and title. Start
 * then adds the native WebViewObject, shows a spinner and loads either an http address or a local
 * page copied out of StreamingAssets. Errors and finished loads close the spinner, and Update also
 * closes it after 30 seconds. ReturnBtnClick shows the caller again, clears cookies, removes the
 * web view, restores portrait orientation and the canvas reference resolution, and clears
 * isForceLandscape.
 */
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class WebViewDlg_New : MonoBehaviour
{
	public string Url;
	private WebViewObject webViewObject;
	public Text textTitle;
    public Transform transCall;
	public Transform navBar;
	public Image loadingImage;
	private RectTransform rectTran;
	/// <summary>
	/// Update rotates the spinner once every this many frames, counting frames in i.
	/// </summary>
	private int rotateSpeed = 5;
	private float loadingWaitTime = 0;
	private int i;

    public static float defaultMatchWidthOrHeight;

    /// <summary>
    /// When true, Start skips the extra iPhone X inset. ReturnBtnClick resets it to false.
    /// </summary>
    public static bool isForceLandscape = false;


	IEnumerator Start()
	{
		webViewObject = transform.Find("WebView").gameObject.AddComponent<WebViewObject>();
		rectTran = loadingImage.GetComponent<RectTransform>();
		ShowLoadingDlg();
		// Messages from the page are ignored. Errors close the spinner and show the message. On
		// load, a script defines window.Unity.call, which posts through the webkit unityControl
		// handler when present and otherwise navigates to a unity: URL; the script then reports
		// the user agent back.
		webViewObject.Init(
			msg => {},
			false,
			string.Empty,
			msg => {
				CloseLoadingDlg();
				CommonFunc.ShowMessage("加载出错：" + msg, 0);
			},
			msg => {
				CloseLoadingDlg();
				webViewObject.EvaluateJS(@"
                  if (window && window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.unityControl) {
                    window.Unity = {
                      call: function(msg) {
                        window.webkit.messageHandlers.unityControl.postMessage(msg);
                      }
                    }
                  } else {
                    window.Unity = {
                      call: function(msg) {
                        window.location = 'unity:' + msg;
                      }
                    }
                  }
                ");
				webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
			},
			true);
        // The top margin keeps the native view below the nav bar by scaling its canvas height with
        // Screen.height / 1334. For example, an 88-unit bar on a 2668-pixel screen gives 176
        // pixels, and iPhone X adds 60 more. Integer division floors the result.
        int navBarHeight = Mathf.FloorToInt(navBar.GetComponent<RectTransform>().sizeDelta.y);
	    if (CommonFunc.IsiPhoneX() && !isForceLandscape)
        {
			webViewObject.SetMargins(0, navBarHeight * Screen.height / 1334 + 60, 0, 0);
			FitiPhoneX();
		}else{
			webViewObject.SetMargins(0, navBarHeight * Screen.height / 1334, 0, 0);
		}

		webViewObject.SetVisibility(true);

		// Any URL starting with "http", https included, loads directly with its spaces escaped as
		// %20.
		if (Url.StartsWith("http"))
		{
			webViewObject.LoadURL(Url.Replace(" ", "%20"));
		}
		else
		{
			// For local pages, the .jpg and .js files with the same base name are copied to
			// persistentDataPath first and the .html copied last. The page then loads from there
			// with its companion files already in place.
			var exts = new string[]{
				".jpg", ".js", ".html"  // should be last
			};
			foreach (var ext in exts)
			{
				var url = Url.Replace(".html", ext);
				var src = System.IO.Path.Combine(Application.streamingAssetsPath, url);
				var dst = System.IO.Path.Combine(Application.persistentDataPath, url);
				byte[] result = null;
				// On Android the StreamingAssets path is a URL inside the package, so it is read
				// through WWW while the coroutine waits. Elsewhere it is a plain file path.
				if (src.Contains("://"))
				{  // for Android
					var www = new WWW(src);
					yield return www;
					result = www.bytes;
				}
				else
				{
					result = System.IO.File.ReadAllBytes(src);
				}
				System.IO.File.WriteAllBytes(dst, result);
				if (ext == ".html")
				{
					webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
					break;
				}
			}
		}
	}

	public void ReturnBtnClick(){
		if (transCall){
			transCall.gameObject.SetActive(true);
		}
		Transform webview = transform.Find("WebView");
		if (webview != null){
			WebViewObject dlg = webview.GetComponent<WebViewObject>();
			if (dlg!=null){
                dlg.ClearCookies();
            }
            DestroyImmediate(dlg.gameObject);
		}

		//强制切换回竖屏
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);

        // The root canvas scaler is reset to the 750 by 1334 portrait reference only when the
        // scaler exists.
        if (transform.root.GetComponent<CanvasScaler>())
        {
            transform.root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(750, 1334);
        }

        isForceLandscape = false;
        
		Destroy(this.gameObject);
		
	}

	/// <summary>
	/// 创建网页弹窗
	/// </summary>
	/// <param name="transCall">Trans call.</param>
	/// <param name="url">URL.</param>
	public static void CreatWebView(Transform transCall, string url, string title, GameObject prefab, Transform trans) {
		GameObject g = GameObject.Instantiate(prefab);
		g.name = "WebView";
		g.GetComponent<WebViewDlg_New>().Url = url;
		g.GetComponent<WebViewDlg_New>().transCall = transCall;
		g.GetComponent<WebViewDlg_New>().textTitle.text = title;
		g.transform.SetParent(trans, false);
		// Hides the caller once the dialog is parented; ReturnBtnClick shows it again.
		transCall.gameObject.SetActive(false);
	}

	/// <summary>
	/// 推送弹窗
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="title">Title.</param>
	/// <param name="prefab">Prefab.</param>
	/// <param name="trans">Trans.</param>
	public static void CreatPushWebView(string url, string title, GameObject prefab, Transform trans) {
		// Stores no caller, so returning shows nothing again, and the dialog is moved to the front
		// of its parent. An empty title is replaced with a fixed default.
		GameObject g = GameObject.Instantiate(prefab);
		g.name = "WebView";
		g.GetComponent<WebViewDlg_New>().Url = url;
		if (string.IsNullOrEmpty(title)) {
			title = "哇哦桌游";
		}
		g.GetComponent<WebViewDlg_New>().textTitle.text = title;
		g.transform.SetParent(trans, false);
		g.transform.SetAsLastSibling();
	}

	public string UTF8String(string input)
	{
		var encoding = new UTF8Encoding();
		var bytes = encoding.GetBytes(input);
		return encoding.GetString(bytes);
	}

	/// <summary>
	/// Makes the nav bar 158 units tall for iPhone X, and moves the WebView rect's top edge to -158
	/// and its bottom edge to -20.
	/// </summary>
	void FitiPhoneX(){
		//重置导航栏的高度
		navBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		//内嵌WebView的适配
		Transform webview = transform.Find("WebView");
		webview.GetComponent<RectTransform>().offsetMax = new Vector2(webview.GetComponent<RectTransform>().offsetMax.x, -158);
		webview.GetComponent<RectTransform>().offsetMin = new Vector2(webview.GetComponent<RectTransform>().offsetMin.x, -20);
	}

	private void Update()
	{
		// loadingWaitTime also marks whether the spinner is open. CloseLoadingDlg sets it to 30,
		// so every later frame goes past the limit and calls CloseLoadingDlg again; ShowLoadingDlg
		// resets it to 0.
		loadingWaitTime += Time.deltaTime;
		if (loadingWaitTime > 30) CloseLoadingDlg();
		else
		{
			i++;
			if (i % rotateSpeed == 0)
			{
				// Rotates 30 degrees every fifth frame, which at 60 fps is about one full turn per
				// second.
				rectTran.Rotate(Vector3.forward, 30);
			}
		}
	}
	public void ShowLoadingDlg()
	{
		loadingImage.gameObject.SetActive(true);
		loadingWaitTime = 0;
	}
	public void CloseLoadingDlg()
	{
		loadingImage.gameObject.SetActive(false);
		loadingWaitTime = 30;
	}
}
