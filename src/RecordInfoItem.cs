/*
 * Handles one record entry's buttons: store, watch, put on the list and share. Each handler
 * re-reads the record from the shared list in NetManager's userData using index. It checks that
 * the server saved the record, then hands off to the RecordInfo dialog or starts a replay. Share
 * builds and encrypts a "userid#recordID#nickname" string and inserts it into the configured share
 * text. The result goes to the clipboard before the share dialog opens.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordInfoItem : MonoBehaviour {
	/// <summary>
	/// Set by RecordInfoDlg.Refresh to this item's position in the record list.
	/// </summary>
	[HideInInspector]
	public int index = 0;

	public void OnClick_Store () {
		// 判断      是否存储    是否收藏
		List<RecordItemData> recordList = NetManager.Instance ().userData.recordItemDataList;
		// Guards against the list having been cleared or reloaded since the item was built.
		if (index >= recordList.Count) {
			return;
		}
		RecordItemData recordData = recordList [index];
		if (recordData.recordID <= 0 || string.IsNullOrEmpty (recordData.recordUrl)) {
			CommonFunc.ShowMessage ("服务器未保存此录像");
			return;
		}
		// Owned records show a message instead of the purchase prompt.
		if (recordData.isOwn) {
			CommonFunc.ShowMessage ("此录像已收藏");
			return;
		}
		GameObject recordInfo = GameObject.Find ("/Canvas/RecordInfo");
		if (null == recordInfo) {
			return;
		}
		recordInfo.GetComponent<RecordInfoDlg> ().ShowAskDlg (recordData.recordID);
	}

	public void OnClick_WatchRecord () {
		AudioManager.Instance ().PlayBtnClick ();
		List<RecordItemData> recordList = NetManager.Instance ().userData.recordItemDataList;
		if (index >= recordList.Count) {
			return;
		}
		RecordItemData recordData = recordList [index];
		if (recordData.recordID <= 0 || string.IsNullOrEmpty (recordData.recordUrl)) {
			CommonFunc.ShowMessage ("服务器未保存此录像");
			return;
		}

		CommonFunc.StartLoadReplay (recordData.recordUrl, NetManager.Instance ().userData.gameid, false);
	}

	public void OnClick_OnList () {
		AudioManager.Instance ().PlayBtnClick ();
		List<RecordItemData> recordList = NetManager.Instance ().userData.recordItemDataList;
		if (index >= recordList.Count) {
			return;
		}
		RecordItemData recordData = recordList [index];
		if (recordData.recordID <= 0 || string.IsNullOrEmpty (recordData.recordUrl)) {
			CommonFunc.ShowMessage ("服务器未保存此录像");
			return;
		}
		GameObject recordInfo = GameObject.Find ("/Canvas/RecordInfo");
		if (null == recordInfo) {
			return;
		}
		recordInfo.GetComponent<RecordInfoDlg> ().ShowOnListDlg (recordData.recordID);
	}

	public void OnClick_Share () {
		AudioManager.Instance ().PlayBtnClick ();
		//生成分享分享文本
		string shareKey = NetManager.Instance ().systemConfigData.record_share_key;
		if (!string.IsNullOrEmpty (shareKey)) {
			List<RecordItemData> recordList = NetManager.Instance ().userData.recordItemDataList;
			if (index >= recordList.Count) {
				return;
			}
			RecordItemData recordData = recordList [index];
			if (recordData.recordID <= 0 || string.IsNullOrEmpty (recordData.recordUrl)) {
				CommonFunc.ShowMessage ("未获取到战报分享地址，请退出游戏再试");
				return;
			}
			// The nickname comes last because it may itself contain '#'.
			string sharePlain = NetManager.Instance ().userData.userid.ToString () + "#" + recordData.recordID.ToString () + "#" + NetManager.Instance ().userData.nickname;
			string shareBase64 = DESEncrypt.Encrypt (sharePlain);
			// Without the marker in the configured text nothing is copied, but the share dialog
			// still opens.
			if (shareKey.Contains ("$$$$$$")) {	
				string shareText = shareKey.Replace ("$$$$$$", shareBase64);
				Debug.Log ("shareText = " + shareText);
				CommonFunc.CopyToClipboard (shareText);
			}
			GameObject recordInfo = GameObject.Find ("/Canvas/RecordInfo");
			if (null == recordInfo) {
				return;
			}
			recordInfo.transform.Find("Share").GetComponent<ShareRecordDlg> ().ShowShareDlg ();
		} else {
			CommonFunc.ShowMessage ("未获取到战报分享地址，请退出游戏再试");
		}
	}
}
