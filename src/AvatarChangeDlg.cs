/*
 * Confirms and applies a new avatar. The caller sets texture2D, which also shows the picture in
 * the preview. Go_Onclick disables the button and uploads the picture as PNG with the user id.
 * UpLoadTextureSuccess keeps the returned url and asks the server to set it as the icon. A success
 * handler then stores the url, refreshes the matching personal panel and closes; either failure
 * handler re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 头像修改确认界面：上传图片，再把图片地址设为头像
/// </summary>
public class AvatarChangeDlg : MonoBehaviour
{
	[SerializeField] Button buttonClose;
	[SerializeField] Button buttonGo;
	[SerializeField] RawImage preview;     //新头像预览

	public GameObject diamondCost;          //消耗提示

	private Texture2D _texture2D;
	public Texture2D texture2D
	{
		get { return _texture2D; }
		set
		{
			_texture2D = value;
			// Setting the property also fills the preview; assigning _texture2D directly would
			// not.
			preview.texture = value;
		}
	}

	//弹窗创建的会销毁，大厅个人界面中的只隐藏
	private bool bPopWindow = false;
	private string strIconUrl;

	void Awake()
	{
		buttonClose.onClick.AddListener(Close);
		buttonGo.onClick.AddListener(Go_Onclick);
	}

	void OnEnable()
	{
		// The button is enabled each time the window is shown, so a disabled state from an earlier
		// upload does not carry over.
		buttonGo.interactable = true;
	}

	private void Close()
	{
		if (bPopWindow)
		{
			Destroy(this.gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	private void Go_Onclick()
	{
		if (texture2D == null)
		{
			return;
		}
		// The button stays off until a failure handler or the next OnEnable, so a second tap
		// cannot send a second upload.
		buttonGo.interactable = false;

		WWWForm form = new WWWForm();
		form.AddField("userid", NetManager.Instance().userData.userid);
		form.AddBinaryData("file", texture2D.EncodeToPNG());
		WebSendMessage.Instance().SendUpLoadTextureRequest(form, WebManager.FileUpload);
	}

	/// <summary>
	/// 图片上传成功，用返回的地址修改头像
	/// </summary>
	public void UpLoadTextureSuccess(JsonData jsData)
	{
		// The url is kept so the success handlers can store it in the user data.
		strIconUrl = (string)jsData["url"];
		WebSendMessage.Instance().SendModifyIconService(strIconUrl);
	}

	public void UpLoadTextureFailure()
	{
		buttonGo.interactable = true;
		CommonFunc.ShowMessage("头像上传失败，请稍后再试~!");
	}

	/// <summary>
	/// 主界面（Login场景）修改成功
	/// </summary>
	public void UpdateAvatarSuccess()
	{
		NetManager.Instance().userData.iconurl = strIconUrl;
		// Find returns null when the panel is absent; then only the user data changes.
		var go = UIRootManager.Instance.transMainPanel.Find("UpPanel/Personal");
		if (go)
		{
			go.GetComponent<MainUI_PersonalDlg>().RefreshAvatar(strIconUrl);
		}
		CommonFunc.ShowMessage("修改成功！");
		Close();
	}

	/// <summary>
	/// 大厅个人界面修改成功
	/// </summary>
	public void HallUpdateAvatarSuccess()
	{
		NetManager.Instance().userData.iconurl = strIconUrl;
		GameObject obj = GameObject.Find("Canvas/Personal");
		if (obj != null)
		{
			obj.GetComponent<PersonalDlg>().RefreshAvatar(strIconUrl);
		}
		CommonFunc.ShowMessage("修改成功！");
		Close();
	}

	public void UpdateAvatarFailure()
	{
		buttonGo.interactable = true;
		CommonFunc.ShowMessage("头像修改失败，请稍后再试~!");
	}

	/// <summary>
	/// VIP修改头像不消耗
	/// </summary>
	internal static void CreatAvatarChangeDlg(Transform transParent, GameObject prefab, int cost, Texture2D texture2D)
	{
		var go = GameObject.Instantiate(prefab);
		go.name = "ConfirmChangeAvatar";
		go.transform.SetParent(transParent, false);

		AvatarChangeDlg avatarChangeDlg = go.GetComponent<AvatarChangeDlg>();
		avatarChangeDlg.bPopWindow = true;
		if (NetManager.Instance().userData.isvip)
		{
			// Only the shown message changes here; VIP users see a cost of 0.
			cost = 0;
		}
		avatarChangeDlg.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗 {0} \n确认修改", cost.ToString());
		// Set through the property so the preview shows the picture.
		avatarChangeDlg.texture2D = texture2D;
	}
}
