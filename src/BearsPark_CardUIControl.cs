/*
 * A clickable UI card that, when pressed, sends its attached bean to clickCallBack. A null
 * callback means the click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BearsPark_CardUIControl : MonoBehaviour {
    public Image bg;
    public Image theImage;
    public GameObject num;
    public Text text_num;

    [HideInInspector]
    public BearsPark_CardBean bean;

    public System.Action<BearsPark_CardBean> clickCallBack;

    public void Btn_Click()
    {
        if(clickCallBack != null)
        {
            clickCallBack(bean);
        }
    }
}
