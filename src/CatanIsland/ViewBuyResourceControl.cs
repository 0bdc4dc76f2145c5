/*
 * Drives the bank-trade panel. The player taps a bank resource to receive and one of their own
 * resources to pay with, and confirming hands both to a callback. PrepareView shows port icons for
 * the ports the player has reached and writes the player's five resource counts onto the pay
 * buttons. Picking a pay resource asks gameControl for the rate, deducts that amount from the
 * shown count and displays it. The confirm button is enabled only once both a buy type and a pay
 * type are set. Resource types are 1-based, so type t sits at list index t - 1, and 0 in the
 * private fields means nothing is chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace CatanIsland
{
    public class ViewBuyResourceControl : MonoBehaviour
    {
        public List<GameObject> Btns;
        public Image img_bank;
        public Text text_percent;
        public Image img_own;
        public List<GameObject> Btn_Copys;
        public Button Btn_Sure;
        public List<GameObject> chooseIcons;

        public System.Action<int, List<int>> sureBtnClickCallback;
        public GameControl gameControl;

        private int buyResourceType;
        private int payResourceType;
        private int payNum;

        public void PrepareView()
        {
            int seat = gameControl.meSeat;
            CatanPlayerControl player = gameControl.playerControls[seat];
            for (int i = 0; i < chooseIcons.Count; i++)
            {
                // The last icon is never touched, so its active state stays as the scene set it;
                // every other icon i is shown only if the player's reachPorts contains i + 1.
                if (i == chooseIcons.Count - 1)
                {
                    continue;
                }
                else
                {
                    GameObject do_object = chooseIcons[i];
                    do_object.SetActive(player.reachPorts.Contains(i + 1));
                }
            }
            // Button index i shows resource type i + 1 in the order wood, brick, sheep, rice,
            // stone; the switch has no default, so buttons past the fifth keep whatever count they
            // had.
            for (int i = 0; i < Btn_Copys.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        ChangeBtnNum(Btn_Copys[i], player.wood);
                        break;
                    case 1:
                        ChangeBtnNum(Btn_Copys[i], player.brick);
                        break;
                    case 2:
                        ChangeBtnNum(Btn_Copys[i], player.sheep);
                        break;
                    case 3:
                        ChangeBtnNum(Btn_Copys[i], player.rice);
                        break;
                    case 4:
                        ChangeBtnNum(Btn_Copys[i], player.stone);
                        break;

                }
            }
        }

        /// <summary>
        /// Writes num into the Text on child 1 and rebuilds the digit images under child 0 from
        /// gameControl.countNums. For example, 23 gives a tens image countNums[2] parented before a
        /// units image countNums[3], 7 gives only countNums[7], and 0 still shows one countNums[0]
        /// image. The Text is also the stored count that later clicks read back with int.Parse.
        /// </summary>
        private void ChangeBtnNum(GameObject btn, int num)
        {
            Text btnText = btn.transform.GetChild(1).GetComponent<Text>();
            btnText.text = string.Empty + num;
            Transform child_location = btn.transform.GetChild(0);
            int childCount = child_location.childCount;

            // Destroy is deferred until the end of the frame, so GetChild(i) still reaches every
            // old child while this loop runs with the count taken beforehand.
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(child_location.GetChild(i).gameObject);
            }

            int tenCount = 0;
            int unitCount = 0;
            tenCount = num / 10;
            unitCount = num % 10;
            if (tenCount > 0)
            {
                GameObject tens = GameObject.Instantiate(gameControl.Prefab_countNum);
                tens.GetComponent<Image>().sprite = this.gameControl.countNums[tenCount];
                tens.transform.SetParent(child_location);
            }
            GameObject units = GameObject.Instantiate(gameControl.Prefab_countNum);
            units.GetComponent<Image>().sprite = this.gameControl.countNums[unitCount];
            units.transform.SetParent(child_location);
        }


        //资源被选中
        public void ResourceClick(int resourceType)
        {
            buyResourceType = resourceType;
            img_bank.sprite = Btns[resourceType - 1].GetComponent<Image>().sprite;
            img_bank.gameObject.SetActive(true);
            // Confirm needs both sides of the trade, and payResourceType 0 means no pay resource
            // has been picked yet.
            if (payResourceType != 0)
            {
                Btn_Sure.interactable = true;
            }
        }

        //资源副本被选中，兑换资源
        public void ResourceCopyClick(int resourceType)
        {
            // A return of -1 leaves the whole view unchanged; any other value is how many of this
            // resource buy one bank resource.
            int num = gameControl.JudgeBuyResourcePayNum(gameControl.meSeat, resourceType);
            if (num != -1)
            {
                // Gives back the amount deducted for the previous pay pick before deducting the
                // new one. With 5 wood at rate 4 the wood button shows 1, and switching to brick
                // puts wood back to 5.
                this.CancelChoose();
                payResourceType = resourceType;
                payNum = num;
                text_percent.text = payNum + ":1";
                GameObject payTemp = this.Btn_Copys[payResourceType - 1];
                Text payTempText = payTemp.transform.GetChild(1).GetComponent<Text>();
                // The deduction is made only on the displayed count text, not on the player's
                // data.
                this.ChangeBtnNum(payTemp, (int.Parse(payTempText.text) - payNum));
                img_own.sprite = Btn_Copys[resourceType - 1].GetComponent<Image>().sprite;
                // img_own needs the same child layout as a button (digit holder at child 0, Text
                // at child 1), because ChangeBtnNum writes the pay amount into it.
                this.ChangeBtnNum(img_own.gameObject, payNum);
                img_own.gameObject.SetActive(true);
                if(this.buyResourceType != 0)
                {
                    this.Btn_Sure.interactable = true;
                }
            }
        }

        //确定
        public void Btn_sure_Click()
        {
            if (this.sureBtnClickCallback != null)
            {
                // The pay side is sent as payNum copies of the pay type, with the buy type as the
                // first argument. For example, rate 4 paying type 2 gives [2, 2, 2, 2].
                List<int> res = new List<int>();
                for (int i = 0; i < this.payNum; i++)
                {
                    res.Add(this.payResourceType);
                }
                this.sureBtnClickCallback(this.buyResourceType, res);
            }

            // The view closes and resets whether or not a callback is set.
            this.CloseView();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseView()
        {
            this.gameObject.SetActive(false);
            this.ResetView();
        }
        /// <summary>
        /// 取消选择
        /// </summary>
        private void CancelChoose()
        {
            if (payResourceType != 0)
            {
                GameObject payTemp = this.Btn_Copys[payResourceType - 1];
                Text payTempText = payTemp.transform.GetChild(1).GetComponent<Text>();
                this.ChangeBtnNum(payTemp, (int.Parse(payTempText.text) + payNum));
            }
        }

        //复原窗口
        private void ResetView()
        {
            this.img_bank.gameObject.SetActive(false);
            this.img_own.gameObject.SetActive(false);
            // The displayed counts are not restored here; PrepareView rewrites them from the
            // player's totals.
            this.buyResourceType = 0;
            this.payResourceType = 0;
            this.payNum = 0;
            this.Btn_Sure.interactable = false;
        }
    }
}
