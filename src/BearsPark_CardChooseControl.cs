/*
 * A selectable card entry in a UI list. A general click hands this control to clickCallBack so the
 * caller can tell which entry was picked, and the choose button hands the attached bean to
 * sureCallBack.
 */
using UnityEngine;
using UnityEngine.UI;

public class BearsPark_CardChooseControl : MonoBehaviour
{
	public Image theImage;
	
	public GameObject bg_num;
	public Text text_num;

    public GameObject choosedBg;

    public GameObject chooseBtn;

    [HideInInspector]
    public BearsPark_CardBean bean;

    public System.Action<BearsPark_CardChooseControl> clickCallBack;
    public System.Action<BearsPark_CardBean> sureCallBack;

    public void Btn_Click()
    {
        // If a callback is unassigned, its click does nothing, so the owner must set it and bean
        // before the entry is used.
        if (clickCallBack != null)
        {
            clickCallBack(this);
        }
    }

    public void Btn_ChooseBtn_Click()
    {
        if (sureCallBack != null)
        {
            sureCallBack(bean);
        }
    }
}
