/*
 * Handles the confirm button of a logout prompt. It wipes the saved account, push alias and user
 * data, and resets the network clients. It trims the broadcast history, destroys the prompt, then
 * shows the login UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OnlyEnsureDlg : MonoBehaviour
{
    public void OnlyEnsureDlgConfirmClick()
    {
        CommonFunc.DeleteAccountInfo();

        NetManager.Instance().systemConfigData.isOpenGame = false;
        if (NetManager.Instance().userData.userid != -1)
        {
            XLMiPush.unsetAccount(NetManager.Instance().userData.userid.ToString());
        }

        NetManager.Instance().userData.ResetData();
        NetManager.Instance().ResetAllClient();

        // Both parallel lists lose the same range, so they stay aligned. For example, 5 records
        // give a removeCount of 4, which removes indices 1 to 4 and keeps the first entry.
        if (NetManager.Instance().netLoudspeaker.louderRecords.Count > 1)
        {
            int removeCount = NetManager.Instance().netLoudspeaker.louderRecords.Count - 1;
            NetManager.Instance().netLoudspeaker.louderRecords.RemoveRange(1, removeCount);
            NetManager.Instance().netLoudspeaker.roomInfoList.RemoveRange(1, removeCount);
        }

        Destroy(gameObject);

        // When already in the Login scene, the login UI is rebuilt in place instead of reloading
        // the scene.
        if (SceneManager.GetActiveScene().name == "Login")
        {
            UIRootManager.Instance.CreatLogin(UIRootManager.Instance.transMainPanel.Find("UpPanel/Encyclopedia"));
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }
}
