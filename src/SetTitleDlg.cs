/*
 * Lets the player pick which earned title is active. Enabling the dialog requests the title list.
 * Refresh then reads that list and the current title from NetManager's user data, seeds id with
 * the active title's id and sizes the scroll list, whose cells write the chosen id back into id.
 * OnClick_Go closes the dialog, maps id back to a title, stores it locally and sends the
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetTitleDlg : MonoBehaviour
{
	public Sprite btnOn;
	public Sprite btnOff;

	[HideInInspector]
	public string defaultTitle;

	string strActiveTitle;

	[HideInInspector]
	public List<string> titles = new List<string>();

	/// <summary>
	/// -100 marks that no title has been chosen; OnClick_Go sends nothing while id holds it.
	/// </summary>
	[HideInInspector]
	public int id = -100;

	public void OnEnable()
	{
	    WebSendMessage.Instance().SendGetAllUserHonorService();
	}
    
	public void Refresh()
	{
	    List<TitleItemData> titleItemDataList = NetManager.Instance().userData.titleItemDataList;
        strActiveTitle = NetManager.Instance().userData.title;
	    for (int i = 0; i < titleItemDataList.Count; i++)
	    {
	        if (titleItemDataList[i].title == strActiveTitle)
	        {
                id = titleItemDataList[i].id;
                break;
	        }
	    }

	    Transform content = transform.Find("ImageBG/Loop Vertical Scroll Rect");
        content.GetComponent<LoopVerticalScrollRect>().totalCount = titleItemDataList.Count;
        content.GetComponent<SG.InitOnStart>().Refresh();
    }

	public void OnClick_Close()
	{
		GameObject.Destroy(gameObject);
	}

	public void OnClick_Go()
	{
		// Destroy is deferred to the end of the frame, so the rest of this method still runs.
		OnClick_Close();

	    if (id == -100)
	    {
	        return;
	    }


	    List<TitleItemData> titleItemDataList = NetManager.Instance().userData.titleItemDataList;
	    for (int i = 0; i < titleItemDataList.Count; i++)
	    {
	        if (titleItemDataList[i].id == id)
	        {
                strActiveTitle =  titleItemDataList[i].title;
                break;
            }
	    }

        NetManager.Instance().userData.title = strActiveTitle;
		WebSendMessage.Instance().SendActiveUserHonorService(id);
	}

	public static void CreatSetTitle(Transform transParent, GameObject prefab)
	{
		GameObject obj;
		obj = GameObject.Instantiate(prefab);
		obj.name = "SetTitleDlg";
		obj.transform.SetParent(transParent, false);
	}
}
