using UnityEngine;

namespace MillionsOfDollars
{
    /// <summary>
    /// The panel opened over another seat during the Act state: give that player dollars or
    /// threaten them. clickIndex is the seat it was opened on. The role choice panel uses it too,
    /// to send the chosen role.
    /// </summary>
    public class MillionsOfDollars_DealPanelCtrl : MonoBehaviour
    {
        public int clickIndex;

        /// <summary>
        /// 交易：给clickIndex号玩家dealNum万
        /// </summary>
        public void OnClick_Deal(int dealNum)
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.DEAL_SEND(clickIndex, dealNum);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 威胁clickIndex号玩家
        /// </summary>
        public void OnClick_Threaten()
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnPopWindowClick);
            NetManager.Instance().netSendMsg.millionsOfDollars.THREATEN_SEND(clickIndex);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 选角色：选择第role号角色上场
        /// </summary>
        public void OnClick_ChooseRole(int role)
        {
            MillionsOfDollars_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseRole);
            NetManager.Instance().netSendMsg.millionsOfDollars.CHOOSE_ROLE(role);
            gameObject.SetActive(false);
        }

        public void OnClick_Close()
        {
            gameObject.SetActive(false);
        }
    }
}
