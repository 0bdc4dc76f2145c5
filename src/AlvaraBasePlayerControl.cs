using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Seat panel shared by the Alvara games: head, nickname, vip, off-line, turn, speaking and
/// finished (cover) flags. The game's own panel draws its counters.
/// </summary>
public abstract class AlvaraBasePlayerControl : MonoBehaviour
{
    public Text label_nickname;
    public Image image_skin;
    public Image image_headIcon;
    public GameObject flag_vip;
    public GameObject flag_offLine;
    public GameObject flag_turn;
    public GameObject flag_speaking;
    public GameObject flag_cover;

    /// <summary>
    /// 点击头像, with the player's id.
    /// </summary>
    public Action<int> callBack_ClickHead;

    public abstract AlvaraBasePlayerBean GetPlayerBean();
    public abstract void ResetPlayerControl();
    public abstract void RefreshPlayerGameShowInfo();
    public abstract void RefreshPlayerActionTime(float persent, bool hasChanged, int second);

    /// <summary>
    /// Copies the seat's identity into the game's bean and shows it; the first skin is the head.
    /// </summary>
    public void RefreshPlayerInfo(AlvaraBasePlayerBean playerBean)
    {
        GetPlayerBean().RefreshBaseInfo(playerBean);

        label_nickname.text = playerBean.nickname;
        flag_vip.SetActive(playerBean.isVip);
        flag_offLine.SetActive(playerBean.offLine);
        if (image_skin != null && playerBean.skinUrlList != null && playerBean.skinUrlList.Count > 0)
        {
            image_skin.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.skinUrlList[0], image_skin);
        }
        if (image_headIcon != null && !string.IsNullOrEmpty(playerBean.iconUrl))
        {
            image_headIcon.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.iconUrl, image_headIcon);
        }
        RefreshPlayerGameShowInfo();
    }

    //点击头像
    public void Btn_Head_Click()
    {
        if (callBack_ClickHead != null)
        {
            callBack_ClickHead(GetPlayerBean().playerId);
        }
    }
}
