/*
 * Controls the hall's bottom tab bar: the ShowingPage setter calls SwitchNewPage, which swaps the
 * active page in the pages array and hides the bar on the personal and rank pages. Tab handlers
 * play a click sound, ignore re-selecting the current tab, then switch pages and ask the relevant
 * dialog to reload its data. Achievement and Shop leave the page state alone, toggling canvas
 * children or loading another scene instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HallBottomDlg : MonoBehaviour {
	
	//大厅页面类型
	[SerializeField]
	private HallPageEnum showingPage;		//当前显示的页面
	
	//大厅页面
	[SerializeField]
	private Transform[] pages;
	
	//属性设置
	public HallPageEnum ShowingPage{
		get{
			return showingPage;
		}
		set{
			// SwitchNewPage runs before showingPage is assigned, so inside it ShowingPage still
			// reads the old page.
			SwitchNewPage(value);
			showingPage = value;
		}
	}

	private void Start () {
		// If the serialized page is already main, SwitchNewPage returns at once and pages keep
		// their scene state.
		ShowingPage = HallPageEnum.main;
	}

	//点击事件 主页
	public void OnClick_Main(){
		AudioManager.Instance().PlayBtnClick();

		if(ShowingPage == HallPageEnum.main){
			return;
		}
		
		if(pages[0] == null){
			return;
		}
		
		ShowingPage = HallPageEnum.main;

		GameObject objDlg = GameObject.Find("Canvas/Hall");
		if(objDlg != null){
			HallDlg dlg = objDlg.GetComponent<HallDlg>();
			// Returning to main asks the hall dialog to refresh its room list with the argument
			// true.
			dlg.SendFreshRoomList(true);
		}
	}

    //点击事件 成就
    public void OnClick_Achievement()
    {
        AudioManager.Instance().PlayBtnClick();

        // ShowingPage is not changed here; the achievement panel is shown by hiding Hall and the
        // bottom bar directly.
        Transform Achievement = GameObject.Find("Canvas").transform;

        //显示"成就"界面
        Transform AchievementDlg = Achievement.Find("Achievement");
        AchievementDlg.gameObject.SetActive(true);

        //隐藏“大厅”界面
        Transform HallDlg = Achievement.Find("Hall");
        HallDlg.gameObject.SetActive(false);
        
        //隐藏 大厅底部菜单
        Transform HallBottom = Achievement.Find("HallBottom");
        HallBottom.gameObject.SetActive(false);
    }

	//点击事件 上周排名
	public void OnClick_Rank(){
		AudioManager.Instance().PlayBtnClick();

		if(ShowingPage == HallPageEnum.rank){
			return;
		}
		
		if(pages[2] == null){
			return;
		}
		
		ShowingPage = HallPageEnum.rank;

		//拉取排行版单
		GameObject objDlg = GameObject.Find("Canvas/Rank");
		if(objDlg != null){
			RankDlg dlg = objDlg.GetComponent<RankDlg>();
			// Opening the rank tab requests the list with RankType.Power.
			dlg.SendFreshRankList(RankType.Power);
		}
	}

	//点击事件 商店
	public void OnClick_Shop(){
		AudioManager.Instance().PlayBtnClick();

        // ShopDlg.callScene is set before the Shop scene loads.
        ShopDlg.callScene = CallScene.Hall;
		SceneManager.LoadScene("Shop");
	}
	
	//点击事件 个人中心
	public void OnClick_Personal(){
		AudioManager.Instance().PlayBtnClick();

		if(ShowingPage == HallPageEnum.personal){
			return;
		}
		
		if(pages[4] == null){
			return;
		}
		
		ShowingPage = HallPageEnum.personal;
	}

	//切换页面
	private void SwitchNewPage(HallPageEnum newPage)
	{
		if(newPage == ShowingPage){
			return;
		}

		//恢复原有UI界面
		Transform page_temp = pages[(int)ShowingPage];
		if(page_temp){
			page_temp.gameObject.SetActive(false);
		}

		//显示新UI界面
		page_temp = pages[(int)newPage];
		if(page_temp){
			page_temp.gameObject.SetActive(true);
		}


        //隐藏tabbar
        Transform Canvas = GameObject.Find("Canvas").transform;
        GameObject HallBottom = Canvas.Find("HallBottom").gameObject;
        // The tab bar stays visible on every page except personal and rank.
        HallBottom.SetActive(newPage != HallPageEnum.personal && newPage != HallPageEnum.rank);
    }

    //显示红点 成就
    public void ShowAchivementRedDot(bool bVisible)
    {
        Transform transIconRemind = transform.Find("ButtonAchievement/IconRemind");
        transIconRemind.gameObject.SetActive(bVisible);
    }
}
