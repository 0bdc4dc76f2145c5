/*
 * Lets the user pick a title. Enabling the dialog asks the server for all titles, Refresh marks
 * the active one and sizes the scroll list, and confirming sends the chosen id. TitleItem rows
 * write their selection into id.
 */
using UnityEngine;
using System.Collections.Generic;
using SG;
public class TitleDlg : MonoBehaviour
{
	public Sprite btnOn;
	
	public Sprite btnOff;
	
	/// <summary>
	/// -100 means nothing has been chosen, so Confirm only closes the dialog.
	/// </summary>
	public int id = -100;
	
	string strActiveTitle;		//当前使用的头衔
	
	
	
	public string GetLocalActiveTitle()
	{
		return strActiveTitle;
	}
	
	public void OnEnable()
	{
		WebSendMessage.Instance().SendGetAllUserHonorService();
	}
	
	public void Refresh()
	{
		//获取数据
		List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;
		
		//将原始数据进行处理
		strActiveTitle = NetManager.Instance().userData.title;
		for(int i = 0; i < list.Count; ++i)
		{
			// If no title matches the active one, id keeps its previous value.
			if(list[i].title == strActiveTitle)
			{
				id = list[i].id;
				break;
			}	
		}
		
		Transform t = this.transform.Find("Loop Vertical Scroll Rect");
		t.GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().totalCount = list.Count;
		t.GetComponent<InitOnStart>().Refresh();
	}
	
	public void OnClick_Close()
	{
		gameObject.SetActive(false);
	}
	
	public void OnClick_Confirm()
	{
		OnClick_Close();
		if(id == -100)
			return;
		
		List<TitleItemData> list = NetManager.Instance().userData.titleItemDataList;
		for(int i = 0; i < list.Count; ++i)
		{
			if(list[i].id == id)
			{
				// The local active title is updated before the server call, without waiting for a
				// reply.
				strActiveTitle = list[i].title;
				break;
			}
		}
		
		WebSendMessage.Instance().SendActiveUserHonorService(id);
	}
}
