/*
 * A row in the title list. ScrollCellIndex fills it from the idx-th title and highlights it when
 * its id matches the dialog's, and a tap clears every row's highlight before changing this one.
 * The selection is stored in the TitleDlg id, which its confirm button sends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
public class TitleItem : MonoBehaviour {

	[SerializeField]
	Text textName;

	public Image imgBtn;

	public bool checkOn;
	
	int id = -200;
	
	public void OnClick_Choose()
	{
		GameObject obj = GameObject.Find("Canvas/TitleOption");
		TitleDlg dlg = obj.GetComponent<TitleDlg>();
		Transform t = obj.transform.Find("Loop Vertical Scroll Rect/Content");
		// Resetting every row under Content keeps the highlight on at most one visible row.
		for(int i = 0; i < t.childCount; ++i)
		{
			Transform trans = t.GetChild(i);
			TitleItem item = trans.GetComponent<TitleItem>();
			item.imgBtn.sprite = dlg.btnOff;
			item.checkOn = false;
		}
		
		if(!checkOn)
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
		GameObject obj = GameObject.Find("Canvas/TitleOption");
		TitleDlg dlg = obj.GetComponent<TitleDlg>();
		List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;
		
		if(idx >= list.Count)
			return;
		
		id = list[idx].id;
		// Id -1 is the entry for no title, and it shows a placeholder name.
		if(id == -1)
		{
			textName.text = "无";
		}
		else
		{
			textName.text = list[idx].title;
		}
		
		checkOn = id == dlg.id;
		if(checkOn)
		{
			imgBtn.sprite = dlg.btnOn;
		}
		else
		{
			imgBtn.sprite = dlg.btnOff;
		}
	}
}
