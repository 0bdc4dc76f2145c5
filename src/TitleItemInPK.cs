/*
 * One cell of the SetTitleDlg scroll list, bound to the title at a given index of
 * userData.titleItemDataList. Its id is shared with the dialog, which OnClick_Go later sends as
 * the chosen title.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TitleItemInPK : MonoBehaviour
{
	[SerializeField]
	private	Text textName;
	public Image imgBtn;
	public bool checkOn;

	SetTitleDlg dlg;
    int id = -200;

	// Use this for initialization
	void Awake()
	{
		// The dialog must already exist at this path when the cell wakes.
		GameObject obj = GameObject.Find ("/Canvas/UIRoot/PopWindow/SetTitleDlg");
		dlg = obj.GetComponent<SetTitleDlg> ();
	}

	public void OnClick_Choose()
	{
		Transform con = dlg.transform.Find ("ImageBG/Loop Vertical Scroll Rect/Content");
		// Every cell under Content is reset to off, this one included, before the selection below
		// is applied.
		for (int i = 0; i < con.childCount; i++) {
			Transform t = con.GetChild (i);
			TitleItemInPK item = t.GetComponent<TitleItemInPK> ();
			item.imgBtn.sprite = dlg.btnOff;
			item.checkOn = false;
		}
        
	    if (!checkOn)
	    {
	        checkOn = true;
	        dlg.id = id;
            imgBtn.sprite = dlg.btnOn;
	    }
	    else
	    {
	        checkOn = false;
	        dlg.id = -1;
            imgBtn.sprite = dlg.btnOff;
        }

	}

    void ScrollCellIndex(int idx)
    {
        List<TitleItemData> titleItemDataList = NetManager.Instance().userData.titleItemDataList;
        if( idx >= titleItemDataList.Count )
        {
            return;
        }

        id = titleItemDataList[idx].id;

        // id -1 stands for the no-title entry, which is shown with a fixed label.
        if (id == -1)
        {
            textName.text = "无";
        }
        else
        {
            textName.text = titleItemDataList[idx].title;
        }

        checkOn = (id == dlg.id);

        if( checkOn )
        {
			imgBtn.sprite = dlg.btnOn;
		}else
		{
			imgBtn.sprite = dlg.btnOff;
		}
    }
}
