/*
 * Lets the player set each ship's starting step with plus and minus buttons, then sends the array
 * to the server, or in tutorial mode hands it straight to MNL_MainGame and the guide. Show resets
 * every counter and, outside the tutorial, schedules Dismiss after timeout seconds, so an
 * unconfirmed panel closes by itself and sends nothing. Dismiss cancels that schedule, so a
 * confirmed panel is not closed again later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// The harbour master sets where the ships start: 0 to 5 steps each, 9 steps in all.
    /// </summary>
    public class PanelShipSetPoint : MonoBehaviour
    {
        public const int MAX_STEP = 5;
        public const int TOTAL_STEP = 9;

        public Text[] textSteps;

        private int[] steps;

        public void Show(Ship[] ships, int timeout)
        {
            // The counter array is sized by the ships passed in, so textSteps needs at least that
            // many entries.
            steps = new int[ships.Length];
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i] = 0;
                textSteps[i].text = "0";
            }
            gameObject.SetActive(true);
            if (MNL_MainGame.mode != RunMode.Tutorial)
                Invoke("Dismiss", timeout);
        }

        public void Dismiss()
        {
            gameObject.SetActive(false);
            if (MNL_MainGame.mode != RunMode.Tutorial)
                CancelInvoke("Dismiss");
        }

        //增加第 index 艘船的起始位置
        public void BtnAddStep(int index)
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            // Both caps apply: with steps {5,4,0} the total is already 9, so a plus on any ship
            // does nothing; a ship at 5 cannot grow even while the total is below 9.
            if (steps[index] < MAX_STEP && GetTotalStep() < TOTAL_STEP)
            {
                steps[index]++;
                textSteps[index].text = steps[index] + "";
            }
        }

        public void BtnSubStep(int index)
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            if (steps[index] > 0)
            {
                steps[index]--;
                textSteps[index].text = steps[index] + "";
            }
        }

        public void Confirm()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            // Any other total is rejected; for example {3,3,2} gives 8 and only shows a message.
            if (GetTotalStep() != TOTAL_STEP)
            {
                CommonFunc.ShowMessage("三艘船的起始位置之和须为" + TOTAL_STEP, 0f, null);
                return;
            }
            // 新手教程做特殊处理
            if (MNL_MainGame.mode == RunMode.Tutorial)
            {
                MNL_MainGame.Instance().OnRecvSetShipPointComplete(0, steps);
                MNL_GameGuide.Instance().OnStepFinish();
                Dismiss();
                return;
            }
            NetManager.Instance().netSendMsg.manila.Send_SetShipPointComplete(steps);
            Dismiss();
        }

        private int GetTotalStep()
        {
            int total = 0;
            for (int i = 0; i < steps.Length; i++)
            {
                total += steps[i];
            }
            return total;
        }
    }
}
