/*
 * Displays one recommended game record row and handles its watch and share buttons.
 * ScrollCellIndex stores the row's position in id, and later clicks look the record up again in
 * recommendRecordList by that id. Shared sprites and the click timestamp come from the
 * RecommendRecordDlg, which is found by scene path and cached in dlg.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class RecommendRecordItem : MonoBehaviour
{
    [SerializeField]
    Image imgBg;
    [SerializeField]
    Image imgIcon;
    [SerializeField]
    RectangleImage imgPlayerHeader1;
    [SerializeField]
    RectangleImage imgPlayerHeader2;
    [SerializeField]
    Image imgResult1;
    [SerializeField]
    Image imgResult2;
    [SerializeField]
    Text txtTitle;
    [SerializeField]
    Text txtDate;
    [SerializeField]
    Text txtPlayerName1;
    [SerializeField]
    Text txtPlayerName2;
    [SerializeField]
    Text txtStanding1;
    [SerializeField]
    Text txtStanding2;
    [SerializeField]
    Text txtInfo;
    /// <summary>
    /// Position in recommendRecordList, set by ScrollCellIndex; clicks with an id outside the list
    /// do nothing.
    /// </summary>
    [HideInInspector]
    public int id;

    RecommendRecordDlg dlg;

    void Init()
    {
        if (dlg == null)
        {
            GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI/RecommendRecord");
            if (obj != null)
            {
                dlg = obj.GetComponent<RecommendRecordDlg>();
            }
        }
    }

    public void OnClick_Watch()
    {
        // A missing dialog counts as clicking too fast. With lastClickTime 10.0 and
        // realtimeSinceStartup 11.5, the gap is 1.5 seconds, which is under 2, so the click is
        // refused with a message.
        if (dlg == null || Time.realtimeSinceStartup - dlg.lastClickTime < 2.0f)
        {
            CommonFunc.ShowMessage("点击过快，请稍候");
            return;
        }           
       
        AfterDownloadAction(true);
        
    }
    /// <summary>
    /// Requests the full record info for the entry at id; bFromDisk is not read.
    /// </summary>
    void AfterDownloadAction(bool bFromDisk)
    {
        List<RecommendRecord> list = NetManager.Instance().userData.recommendRecordList;

        if (id >= list.Count || id < 0)
        {
            return;
        }
        RecommendRecord data = list[id];
        WebSendMessage.Instance().SendGetGameRecordInfoService(data.recordid);
    }

    void ScrollCellIndex(int idx)
    {
        id = idx;
        Init();
        if (dlg != null)
        {
            // The background is chosen before the bounds check and cycles by position, so row 4
            // with three backgrounds gets spriteBg[1]. idx is overwritten here, which is why the
            // code below uses id.
            idx = idx % dlg.spriteBg.Length;
            imgBg.sprite = dlg.spriteBg[idx];
        }


        List<RecommendRecord> list = NetManager.Instance().userData.recommendRecordList;
        if (id >= list.Count)
        {
            return;
        }
        RecommendRecord data = list[id];

        System.DateTime dateTime = CommonFunc.ConvertJavaLongtimeToDatetime(data.dateTime);
        txtDate.text = string.Format("{0}/{1}/{2}", dateTime.Year, dateTime.Month, dateTime.Day);
        // Titles are numbered from one, so row 0 shows as 1, followed by the record title and the
        // game's name.
        txtTitle.text = string.Format("{0}、{1} - {2}", id + 1, data.strTitle, CommonFunc.GetGameChineseName(data.gameid));

        // Header images load asynchronously from each player's icon URL. Only as many slots as
        // there are comment players, up to two, are filled.
        if (data.commentPlayerList.Count > 0)
        {
            RectangleImage img = imgPlayerHeader1.GetComponent<RectangleImage>();
            imgPlayerHeader1.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(data.commentPlayerList[0].iconurl, img);


        }
        if (data.commentPlayerList.Count > 1)
        {
            RectangleImage img = imgPlayerHeader2.GetComponent<RectangleImage>();
            imgPlayerHeader2.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(data.commentPlayerList[1].iconurl, img);
        }

        if (dlg != null)
        {
            imgIcon.sprite = GameIconsCache.Instance().GetGameIcon(data.gameid);
        }

        if (data.commentPlayerList.Count > 0)
        {
            RecommendRecord.CommentPlayer player1 = data.commentPlayerList[0];
            txtPlayerName1.text = player1.nickname;
            txtStanding1.text = string.Format("战力：{0}", player1.standings.ToString());
            if (dlg != null)
            {
                imgResult1.sprite = player1.iswin ? dlg.spriteWin : dlg.spriteLose;
            }
        }

        if (data.commentPlayerList.Count > 1)
        {
            RecommendRecord.CommentPlayer player2 = data.commentPlayerList[1];
            txtPlayerName2.text = player2.nickname;
            txtStanding2.text = string.Format("战力：{0}", player2.standings.ToString());
            if (dlg != null)
            {
                imgResult2.sprite = player2.iswin ? dlg.spriteWin : dlg.spriteLose;
            }
        }

        txtInfo.text = string.Format("{0}播放 {1}弹幕 {2}赞", data.playCount, data.commentCount, data.supportCount);
    }

    public void OnClick_Share()
    {       
        AudioManager.Instance().PlayBtnClick();

        // record_share_key is used as a URL template. If it is missing, a message is shown and
        // nothing is shared.
        string shareURL = NetManager.Instance().systemConfigData.record_share_key;
        if (!string.IsNullOrEmpty(shareURL))
        {
            List<RecommendRecord> list = NetManager.Instance().userData.recommendRecordList;
            if (id >= list.Count || id < 0)
            {
                return;
            }
            RecommendRecord data = list[id];

            // The payload joins user id, record id and nickname with '#', such as 42#7#abc, and is
            // passed through DESEncrypt before going into the template.
            string shareInfo = NetManager.Instance().userData.userid + "#" + data.recordid + "#" + NetManager.Instance().userData.nickname;
            string shareInfoEncrypt = DESEncrypt.Encrypt(shareInfo);

            // If the template has no placeholder, nothing is copied, but the share dialog is still
            // shown.
            if (shareURL.Contains("$$$$$$"))
            {
                string shareText = shareURL.Replace("$$$$$$", shareInfoEncrypt);
                Debug.Log("shareText = " + shareText);
                CommonFunc.CopyToClipboard(shareText);
            }


            GameObject obj = GameObject.Find("/Canvas/UIRoot/ReUseUI/RecommendRecord");
            if (obj == null)
            {
                return;
            }
            obj.transform.Find("Share").GetComponent<ShareRecordDlg>().ShowShareDlg();
        }
        else
        {
            CommonFunc.ShowMessage("未获取到战报分享地址，请退出游戏再试");
        }
    }
}
