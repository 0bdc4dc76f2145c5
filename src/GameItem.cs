/*
 * Serves as one row in two kinds of lists. The board-game Refresh stores the data, so a click asks
 * the server for that game's details. The game-record Refresh clears it, which makes the click
 * listener registered in Awake return without doing anything.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏列表项：百科/搜索中的桌游（点击查看详情），个人界面中的游戏战绩
/// </summary>
[DisallowMultipleComponent]
public sealed class GameItem : MonoBehaviour
{
    [SerializeField]
    private Button m_buttonUI = null;
    [SerializeField]
    private Image imgIcon = null;
    [SerializeField]
    private Text txtName = null;
    [SerializeField]
    private Text txtDetail = null;

    private GameItemData m_data;

    void Awake()
    {
        m_buttonUI.onClick.AddListener(() =>
        {
            //被点击时调用，请求桌游详情，返回后打开详情界面
            if (m_data == null)
            {
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("version", Application.version);
            form.AddField("boardGameId", m_data.id);
            form.AddField("userid", NetManager.Instance().userData.userid);
            WebSendMessage.Instance().SendBoardWebRequest(form, WebManager.GetBoardGameInfo);
        });
    }

    //桌游
    public void Refresh(GameItemData data, int index)
    {
        m_data = data;

        txtName.text = data.gameNameCh;
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.gameIcon, imgIcon);
        txtDetail.text = string.Format("{0}-{1}人  {2}-{3}分钟  {4}  {5}分",
            data.gameMinPlayer, data.gameMaxPlayer, data.gameMinDuration, data.gameMaxDuration,
            data.GameDifficultyCH, data.gameGrade.ToString("0.0"));
    }

    //游戏战绩
    public void Refresh(UserGameData data, int index)
    {
        m_data = null;

        // A missing gamename falls back to the Chinese name looked up by gameid.
        txtName.text = string.IsNullOrEmpty(data.gamename) ? CommonFunc.GetGameChineseName(data.gameid) : data.gamename;
        // The icon comes from a local cache by gameid rather than from a download.
        imgIcon.sprite = GameIconsCache.Instance().GetGameIcon(data.gameid);
        // For example, level 3, standings 1200 and 5 wins out of 8 read Lv:3  战力：1200  胜场：5/8.
        txtDetail.text = string.Format("Lv:{0}  战力：{1}  胜场：{2}/{3}", data.level, data.standings, data.winbout, data.totalbout);
    }
}
