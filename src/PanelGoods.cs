/*
 * Hides the goods on the board whose ids are given, and ResetPanelGoods makes them all visible
 * again. Each id must be a valid index into goodsObjects. The panel also opens the chat dialog.
 */
using Manila;
using UnityEngine;

public class PanelGoods : MonoBehaviour
{
    public GameObject[] goodsObjects;

    public void ResetPanelGoods()
    {
        for (int i = 0; i < goodsObjects.Length; i++)
        {
            goodsObjects[i].SetActive(true);
        }
    }

    public void DisplayGoods(int[] goodids)
    {
        for (int i = 0; i < goodids.Length; i++)
        {
            goodsObjects[goodids[i]].SetActive(false);
        }
    }

    public void OnClick_Chat()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        string path = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(path);
    }
}
