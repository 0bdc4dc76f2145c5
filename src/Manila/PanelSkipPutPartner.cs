using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// The skip button shown while the local player places a partner. Skipping closes whichever
    /// placing dialog registered eventSkipPutpartner and tells the server.
    /// </summary>
    public class PanelSkipPutPartner : MonoBehaviour
    {
        public delegate void EventSkipPutpartner();
        public static EventSkipPutpartner eventSkipPutpartner;

        public void Show(int timeout)
        {
            gameObject.SetActive(true);
        }

        public void Dismiss()
        {
            gameObject.SetActive(false);
        }

        public void BtnSkip()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            if (eventSkipPutpartner != null)
            {
                eventSkipPutpartner();
                eventSkipPutpartner = null;
            }
            MNL_MainGame.GetPlayer().EnableLayPartner(false);
            NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(-1, 0, true);
            Dismiss();
        }
    }
}
