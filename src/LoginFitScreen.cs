/*
 * Applies a fixed alternative layout to the login scene's main tabs and its reused dialogs by
 * overwriting RectTransform sizes and edge offsets with hard-coded values. The one static method
 * takes the scene root and finds each panel by its hierarchy path. It then sets that panel's
 * values, one panel after another. It keeps no state, so calling it again writes the same numbers
 * again. Every path it looks up must exist: each result is used directly, and a missing object
 * throws before the panels after it are adjusted.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginFitScreen
{
	public static void FitiPhoneX(Transform transform)
	{
		Transform upPanel = transform.Find("UIRoot/MainPanel/UpPanel");
		// offsetMin is the lower-left corner measured from the anchors, so y = 138 raises the
		// bottom edge of the tab area by 138 units, the same 138 units given to the bottom bar's
		// height below.
		upPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 138f);
        
		Transform botomPanel = transform.Find("UIRoot/MainPanel/BottomPanel");
		// sizeDelta is the size minus the anchor span: x = 0 makes the width equal the distance
		// between the anchors, while the height becomes 138.
		botomPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 138f);
	
	
		// 4 encyclopendia百科
		Transform encyclopedia = upPanel.Find ("Encyclopedia");
		Transform encyclopediaNavigationBar = encyclopedia.Find("NavigationBar");
		// NumberDefine.phoneXNavigationBarOffset is the height shared by the navigation bars and
		// headers below, so changing it resizes all of them together.
		encyclopediaNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset);
		Transform encyclopediaImage = encyclopedia.Find("SearchImage");
		encyclopediaImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0f,390f);
		Transform encyclopediaScrollRect = encyclopedia.Find("ScrollRect");
		// RectTransform offsets are Vector2 values returned by copy, so each one is rebuilt with
		// its x kept and only y replaced. Here the top edge sits 538 units below its top anchor,
		// and the next line puts the bottom edge 219 units below its bottom anchor.
		encyclopediaScrollRect.GetComponent<RectTransform> ().offsetMax = new Vector2 (encyclopediaScrollRect.GetComponent<RectTransform> ().offsetMax.x, -538f);
		encyclopediaScrollRect.GetComponent<RectTransform> ().offsetMin = new Vector2 (encyclopediaScrollRect.GetComponent<RectTransform> ().offsetMin.x,-219f);
	
	
		// 1 info资讯
	    Transform info = upPanel.Find("Info");
		Transform infoNavigationBar = info.Find("NavigationBar");
		infoNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset);
		Transform infoScrollRect = info.Find("ScrollRect");
		infoScrollRect.GetComponent<RectTransform> ().offsetMax = new Vector2 (infoScrollRect.GetComponent<RectTransform> ().offsetMax.x, -158f);
		infoScrollRect.GetComponent<RectTransform> ().offsetMin = new Vector2 (infoScrollRect.GetComponent<RectTransform> ().offsetMin.x,-20f);	
	
	
		// 2 PK
		Transform pk = upPanel.Find("PK");
		Transform pkTopRoot = pk.Find("TopRoot");
		// 750f - 560f evaluates to 190, so the PK top area is 190 units tall.
		pkTopRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 750f-560f);
		Transform pkScrollRect = pk.Find("Loop Vertical Scroll Rect");
		pkScrollRect.GetComponent<RectTransform> ().offsetMax = new Vector2 (pkScrollRect.GetComponent<RectTransform> ().offsetMax.x, -415f);
		
		Transform pkIOSList = pk.Find("iOSTempList");
		// The iOSTempList sibling gets the same -415 top offset as the PK scroll list, so both
		// start at the same height.
		pkIOSList.GetComponent<RectTransform> ().offsetMax = new Vector2 (pkIOSList.GetComponent<RectTransform> ().offsetMax.x, -415f);
	
		// 3 gang
		Transform gang = upPanel.Find("Gang/Friend");
		Transform gangHeader = gang.Find("ImageHeader");
		gangHeader.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, NumberDefine.phoneXNavigationBarOffset);
		Transform gangScrollRect = gang.Find("Loop Vertical Scroll Rect");
		gangScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(gangScrollRect.GetComponent<RectTransform>().offsetMax.x, -178f);
		gangScrollRect.GetComponent<RectTransform>().offsetMin = new Vector2(gangScrollRect.GetComponent<RectTransform>().offsetMin.x, -20f);
	
		// 登录
		Transform canvasLogin = transform.Find("UIRoot/ReUseUI/Login");
		Transform loginNavigationBar = canvasLogin.Find("NavigationBar");
		loginNavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset);
		Transform loginPanel = canvasLogin.Find("LoginPanel");
		// The top edge drops by the shared navigation bar height, so the login panel begins under
		// the bar that was resized just above.
		loginPanel.GetComponent<RectTransform> ().offsetMax = new Vector2 (infoScrollRect.GetComponent<RectTransform> ().offsetMax.x, -NumberDefine.phoneXNavigationBarOffset);
	
					// 5峰会成绩Canvas_RecommendRecord
		Transform recommendRecord = transform.Find("UIRoot/ReUseUI/RecommendRecord");
		Transform recommendRecordHeader = recommendRecord.Find("ImageHeader");
		recommendRecordHeader.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset);
		Transform recommendRecordScrollRect = recommendRecord.Find("Loop Vertical Scroll Rect");
		recommendRecordScrollRect.GetComponent<RectTransform> ().offsetMax = new Vector2 (recommendRecordScrollRect.GetComponent<RectTransform> ().offsetMax.x, -228f);
	

	
		// 6
		Transform competition = transform.Find("UIRoot/ReUseUI/Competition");
		Transform componetionHeader = competition.Find("ImageTitleBg");
		componetionHeader.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset);
		
		Transform componetionScrollRect = competition.Find("Loop Vertical Scroll Rect");
		componetionScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(componetionScrollRect.GetComponent<RectTransform>().offsetMax.x, -190f);
		Transform detailView = competition.Find("Detail Scroll View");
		detailView.GetComponent<RectTransform>().offsetMax = new Vector2(detailView.GetComponent<RectTransform>().offsetMax.x, -190f);
		Transform schedule = competition.Find("Schedule");
		schedule.GetComponent<RectTransform>().offsetMax = new Vector2(schedule.GetComponent<RectTransform>().offsetMax.x, -190f);
	
	
		// 7
		Transform support = transform.Find("UIRoot/ReUseUI/Support");
		Transform supportHeader = support.Find("ImageHeader");
		// The Support and Friend headers are 2 units taller than the shared navigation bar height.
		supportHeader.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset+2);
		Transform supportScrollRect = support.Find("Scroll View");
		supportScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(supportScrollRect.GetComponent<RectTransform>().offsetMax.x, -246f);

		// 8
		Transform friend = transform.Find("UIRoot/ReUseUI/Friend");
		Transform friendHeader = friend.Find("ImageHeader");
		friendHeader.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, NumberDefine.phoneXNavigationBarOffset+2);
		Transform friendScrollRect = friend.Find("Loop Vertical Scroll Rect");
		friendScrollRect.GetComponent<RectTransform>().offsetMax = new Vector2(supportScrollRect.GetComponent<RectTransform>().offsetMax.x, -180f);
	

	}
}
