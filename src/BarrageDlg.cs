/*
 * Shows scrolling text comments over the screen, using a pool of Text objects cloned from the item
 * template. Each new comment goes on the lane whose furthest right edge is smallest, starts just
 * right of that edge, and moves left at constant speed to a point set by destPos. When its tween
 * completes, the object is hidden and its pool entry is freed for reuse. Lane count, lane height
 * and flight time all depend on whether the portrait check passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BarrageDlg : MonoBehaviour {

	/// <summary>
	/// Pool entry; bUsed is set while its Text is on screen and cleared when the tween completes.
	/// </summary>
	private class FlyComment
	{
		
		public bool   bUsed;
		//所在行号
		public int nLineIndex;
		//飞弹宽度
		public float    fWidth;
		//飞弹物件
		public Text   flyText;
		//飞弹尺寸
		public RectTransform rt;
	}

	private List<FlyComment> flyCommentList;

	[SerializeField]
	private GameObject	item;

	[SerializeField]
	private GameObject destPos;

	// Use this for initialization
	void Awake () {
		flyCommentList = new List<FlyComment>();
		// Pre-creates eight hidden entries; GetUnusedFlyCommentIndex adds more when all are in
		// use.
		InitFlyComment(8);	
	}

	/// <summary>
	/// Inits the fly comment.
	/// </summary>
	/// <param name="count">Count.</param>
	private void InitFlyComment(int count)
	{
		for (int i = 0; i < count; i++) {
			AddNewFlyComment ();
		}
	}

	/// <summary>
	/// Adds the new fly comment.
	/// </summary>
	private void AddNewFlyComment()
	{
		GameObject itemObj = GameObject.Instantiate (item); 
		FlyComment flyComment = new FlyComment ();
		flyComment.bUsed = false;
		flyComment.nLineIndex = 0;
		flyComment.fWidth = 0.0f;
		flyComment.flyText = itemObj.GetComponent<Text> ();
		flyComment.rt = itemObj.GetComponent<RectTransform> ();
		// Raycasts are off so moving text never catches clicks meant for the UI beneath it.
		flyComment.flyText.raycastTarget = false;
		itemObj.SetActive (false);
		itemObj.transform.SetParent (this.transform,false);
		// Every clone starts at the template's local position; FlyOneComment moves it before
		// showing it.
		itemObj.transform.localPosition = this.item.transform.localPosition;
		flyCommentList.Add (flyComment);
	}

	private int GetMaxFlyLines()
	{
		if (CommonFunc.IsScreenOrientPortrait ()) {
			return 10;
		} else {
			return 6;
		}
	}

	private float GetFlyPosY(int nIndex)
	{
		if (CommonFunc.IsScreenOrientPortrait ()) {
			// Lanes are 50 units apart going downward, e.g. portrait lane 3 sits at template y +
			// 300 - 150 = template y + 150, and landscape lane 5 at template y - 100.
			return this.item.transform.localPosition.y + 300.0f - 50.0f * nIndex;
		} else {
			return this.item.transform.localPosition.y + 150.0f - 50.0f * nIndex;
		}
	}
		
	private float GetFlyTime()
	{
		if (CommonFunc.IsScreenOrientPortrait ()) {
			return 8.0f;
		} else {
			return 12.0f;
		}
	}

	/// <summary>
	/// Gets the fly index.
	/// </summary>
	/// <param name="nMinIndex">N minimum index.</param>
	/// <param name="fMinX">F minimum x.</param>
	private void GetFlyIndexAndPos(out int nMinIndex, out float fMinX )
	{
		// For each lane, records the largest local x plus width among active comments on it; an
		// empty lane stays 0.
		int nMaxLines = this.GetMaxFlyLines ();
		float [] fMaxDis = new float[nMaxLines];
		for (int i = 0; i < nMaxLines; i++) {
			fMaxDis [i] = 0;
		}
		for (int i = 0; i < flyCommentList.Count; i++) {
			if (flyCommentList [i].bUsed) {
				int nIndex = flyCommentList [i].nLineIndex;
				if (nIndex >= 0 && nIndex < nMaxLines) {
					float fDis = flyCommentList [i].flyText.transform.localPosition.x + flyCommentList [i].rt.sizeDelta.x;	
					if (fMaxDis [nIndex] < fDis) {
						fMaxDis [nIndex] = fDis;
					}
				}
			}
		}
		fMinX = fMaxDis [0];
		nMinIndex = 0;
		// Picks the lane with the smallest right edge; ties keep the lower index. Example: lane 0
		// reaching 900 and an empty lane 1 gives lane 1 with x 0.
		for (int i = 1; i < nMaxLines; i++) {
			if (fMaxDis [i] < fMinX) {
				fMinX = fMaxDis [i];
				nMinIndex = i;
			}
		}
		//初始坐标限制
		if (fMinX < this.item.transform.localPosition.x) {
			fMinX = this.item.transform.localPosition.x;
		}
	}

	private int GetUnusedFlyCommentIndex()
	{
		for (int i = 0; i < flyCommentList.Count; i++) {
			if (flyCommentList [i].bUsed == false) {
				return i;
			}
		}
		AddNewFlyComment ();
		return flyCommentList.Count - 1;
	}

	/// <summary>
	/// Flies the one comment.
	/// </summary>
	/// <param name="strText">String text.</param>
	public void FlyOneComment(string strText,  bool bVIP, bool bFromChatDlg = false)
	{
		int nLineIndex;
		float fMinPosX;
		this.GetFlyIndexAndPos (out nLineIndex, out fMinPosX);
		float fScreenWidth = (float)(Screen.width + 20);
		// If even the least busy lane still extends past the screen width plus 20, the comment is
		// dropped rather than queued.
		if (fMinPosX > fScreenWidth) {
			return;
		}
		int nFlyCommentIndex = this.GetUnusedFlyCommentIndex ();
		FlyComment comment = flyCommentList [nFlyCommentIndex];
		comment.bUsed = true;
		comment.nLineIndex = nLineIndex;
		comment.flyText.gameObject.SetActive (true);

		if (bFromChatDlg) {
			comment.flyText.color = Color.green;
		} else if (bVIP) {
			comment.flyText.color = Color.red;
		} else {
			comment.flyText.color = Color.white;
		}

		comment.flyText.text = strText;
		comment.fWidth = CommonFunc.CalculateLengthOfText (strText, comment.flyText);
		comment.rt.sizeDelta = new Vector2 (comment.fWidth, 50.0f);
		comment.flyText.transform.localPosition = new Vector3 (fMinPosX + Random.Range(10,30), this.GetFlyPosY (nLineIndex), 0.0f);
		float fFlyTime = this.GetFlyTime ();
		// The end x is destPos x minus the text width minus 10; the duration is picked at random
		// between the base time and base + 0.4 seconds.
		comment.flyText.transform.DOLocalMoveX (this.destPos.transform.localPosition.x - comment.fWidth - 10, Random.Range(fFlyTime, fFlyTime + 0.4f), false).SetEase (Ease.Linear).OnComplete (
			() => {
				// The captured pool index stays valid because entries are only ever appended,
				// never removed.
				FlyCompleteFunc(nFlyCommentIndex);
			}
		);
	}

	/// <summary>
	/// Flies the complete func.
	/// </summary>
	/// <param name="nIndex">N index.</param>
	private void FlyCompleteFunc(int nIndex)
	{
		flyCommentList [nIndex].bUsed = false;
		flyCommentList [nIndex].flyText.gameObject.SetActive (false);
	}
}
