/*
 * Downloads a replay text file, splits it into lines and fills the shared replayNetMsgList before
 * calling CommonFunc.ReplayStart. Lines from index 2 on are filtered by a numeric code read from
 * each line, with rules chosen by the stored gameid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LoadReplay : MonoBehaviour {

    /// <summary>
    /// A gameid of 0 or below, including the default -1, keeps the gameid already stored.
    /// </summary>
    public void StartLoad(string url, int gameid = -1)
    {
        if(gameid > 0)
        {
            NetManager.Instance().userData.gameid = gameid;
        }

        StartCoroutine(DownloadRecordFile(url));
    }

    IEnumerator DownloadRecordFile(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            string txt = www.text;

            if (string.IsNullOrEmpty(txt))
            {
                CommonFunc.ShowMessage("录像文件内容有误，无法播放");
                www.Dispose();
                yield break;
            }

            List<string> netMsgList = NetManager.Instance().userData.replayNetMsgList;
            // Cleared only after the empty-text check, so a blank download leaves the previous
            // replay's list untouched.
            netMsgList.Clear();

            string[] arr = txt.Split('\n');
            //len小于3，代码只有地主，没有农民，也不合法，需要屏蔽
            if (arr.Length <= 2)
            {
                CommonFunc.ShowMessage("录像文件内容有误，无法播放");
                www.Dispose();
                yield break;
            }

            bool isPDK = NetManager.Instance().userData.gameid == 3;
            bool isBRNN = NetManager.Instance().userData.gameid == 4;
            for (int i = 0; i < arr.Length; i ++ )
            {
                string iStr = arr[i];
                if(!string.IsNullOrEmpty(iStr))
                {
                    if(isPDK && i >= 2)
                    {
                        int iCode = GetCode(iStr);
                        if(iCode != 8)
                            netMsgList.Add(arr[i]);
                    }
                    else if(isBRNN && i >= 2)
                    {

                        int iCode = GetCode(iStr);
                        if (i == 2 && iCode == 105)
                        {
                            continue;
                        }
                        if (i >= 2 && iCode != 213)
                            netMsgList.Add(arr[i]);
                   }
                    else
                        netMsgList.Add(arr[i]);
                }
            }

            CommonFunc.ReplayStart();
        }
        www.Dispose();
    }

    
    /// <summary>
    /// Parses the text from index 8 up to the first comma. Example: a comma at index 11 gives
    /// Substring(8, 3). No comma, or a comma at index 8 or before, returns 0; non-digit text there
    /// makes int.Parse throw.
    /// </summary>
    int GetCode(string str)
    {
        int iPos = str.IndexOf(',');
        if (iPos > 8)
        {
            string iStr = str.Substring(8, iPos - 8);
            int iCode = int.Parse(iStr);
            return iCode;
        }
        else
            return 0;
    }
}
