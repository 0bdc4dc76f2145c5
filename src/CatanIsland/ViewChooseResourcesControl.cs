/*
 * Runs one resource-picking panel in three modes chosen by chooseType. Mode 1 discards from the
 * player's hand, while modes 2 and 3 pick freely with Btns starting at zero. Each click on a
 * source button in Btns adds one to the matching copy in Btn_Copys, and clicking a copy takes one
 * back; the copies' Text values are the only record of what has been picked. ComputeChoosed
 * rebuilds the picked list from those values after every change, and confirm turns on only when
 * the count equals chooseMax. Confirming passes chooseType and that list to the callback, then
 * ResetView folds the copies back into the sources and hides them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace CatanIsland
{
    public class ViewChooseResourcesControl : MonoBehaviour
    {
        public List<GameObject> Btns;
        public List<GameObject> Btn_Copys;
        public Transform titleView;
        public Text text_info;
        public Button Btn_Sure;
        public Button Btn_Cancel;

        /// <summary>
        /// 1 消耗
        /// 2 垄断
        /// 3 丰收
        /// </summary>
        public int chooseType;

        /// <summary>
        /// 允许选择最大值
        /// </summary>
        public int chooseMax;
        /// <summary>
        /// Holds one entry per picked card as a 1-based resource type. Each ComputeChoosed call
        /// replaces it, and confirming sends it.
        /// </summary>
        private List<int> chooseResources;
        public System.Action<int, List<int>> sureBtnClickCallback;
        public GameControl gameControl;

        public void PrepareView()
        {
            // Only the title child at index chooseType - 1 stays active; for example, chooseType 2
            // shows child 1 and hides the rest.
            for (int i = this.titleView.transform.childCount - 1; i >= 0; i--)
            {
                this.titleView.transform.GetChild(i).gameObject.SetActive(i == this.chooseType - 1);
            }
            switch (this.chooseType)
            {
                case 1:
                    // In discard mode the sources show the player's real counts in the order wood,
                    // brick, sheep, rice, stone, so a resource cannot be picked more times than it
                    // is held.
                    this.text_info.text = "请弃掉" + this.chooseMax + "张资源";
                    CatanPlayerControl player= gameControl.playerControls[gameControl.meSeat];
                    for (int i = 0; i < this.Btns.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                this.ChangeBtnNum(this.Btns[i], player.wood);
                                break;
                            case 1:
                                this.ChangeBtnNum(this.Btns[i], player.brick);
                                break;
                            case 2:
                                this.ChangeBtnNum(this.Btns[i], player.sheep);
                                break;
                            case 3:
                                this.ChangeBtnNum(this.Btns[i], player.rice);
                                break;
                            case 4:
                                this.ChangeBtnNum(this.Btns[i], player.stone);
                                break;

                        }
                    }
                    break;
                case 2:
                    this.text_info.text = "垄断";
                    for (int i = 0; i < this.Btns.Count; i++)
                    {
                        // In this mode and the next, the sources start at 0 and are never checked,
                        // so any mix of resources can be picked up to chooseMax in total.
                        this.ChangeBtnNum(this.Btns[i], 0);
                    }
                    break;
                case 3:
                    this.text_info.text = "丰收";
                    for (int i = 0; i < this.Btns.Count; i++)
                    {
                        this.ChangeBtnNum(this.Btns[i], 0);
                    }
                    break;
            }

        }



        /// <summary>
        /// Renders the same way as the trade panel's helper, except that 0 leaves the digit holder
        /// empty. The Text still gets "0" because later clicks parse it back.
        /// </summary>
        private void ChangeBtnNum(GameObject btn, int num)
        {
            Text btnText = btn.transform.GetChild(1).GetComponent<Text>();
            btnText.text = string.Empty + num;
            Transform child_location = btn.transform.GetChild(0);
            int childCount = child_location.childCount;

            // Destroy is deferred to the end of the frame, so indexing by i still reaches every
            // old digit during this loop.
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(child_location.GetChild(i).gameObject);
            }

            // The old digits are already queued for destruction above, so returning here leaves a
            // zero count with no images.
            if (num == 0)
            {
                return;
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
            switch (this.chooseType)
            {
                case 1:
                    // Once chooseMax cards are picked, further clicks are ignored until one is
                    // taken back.
                    if (this.ComputeChoosed() == this.chooseMax)
                    {
                        return;
                    }
                    GameObject goBtn1 = this.Btns[resourceType - 1];
                    Text goBtnText1 = goBtn1.transform.GetChild(1).GetComponent<Text>();
                    int currentbtn1Num1 = int.Parse(goBtnText1.text);
                    currentbtn1Num1--;
                    // A source already at 0 would go negative, so the click is dropped before
                    // either button changes.
                    if (currentbtn1Num1 < 0)
                    {
                        return;
                    }
                    this.ChangeBtnNum(goBtn1, currentbtn1Num1);
                    GameObject btn_2 = this.Btn_Copys[resourceType - 1];
                    Text btnText2 = btn_2.transform.GetChild(1).GetComponent<Text>();
                    int currentbtn2Num2 = int.Parse(btnText2.text);
                    currentbtn2Num2++;
                    this.ChangeBtnNum(btn_2, currentbtn2Num2);
                    // A copy animates only on its first pick: it is activated and slides up 100
                    // units over 0.2 seconds. Later picks just raise its number.
                    if (!btn_2.activeSelf)
                    {
                        btn_2.gameObject.SetActive(true);
                        Vector3 target = btn_2.transform.position;
                        target.y += 100;
                        btn_2.transform.DOMove(target, 0.2f);
                    }

                    // ComputeChoosed runs again after the change, which both refreshes
                    // chooseResources and decides whether confirm can be pressed.
                    if (this.ComputeChoosed() == this.chooseMax)
                    {
                        this.Btn_Sure.interactable = true;
                    }
                    break;
                case 2:
                    if (this.ComputeChoosed() == this.chooseMax)
                    {
                        return;
                    }
                    GameObject btn3 = this.Btn_Copys[resourceType - 1];
                    Text btnText3 = btn3.transform.GetChild(1).GetComponent<Text>();
                    int currentbtnNum3 = int.Parse(btnText3.text);
                    currentbtnNum3++;
                    // Only the Text is updated here, so this copy's digit images under child 0 are
                    // not redrawn. The count is still read back by ComputeChoosed from the Text.
                    btnText3.text = string.Empty + currentbtnNum3;
                    if (!btn3.activeSelf)
                    {
                        btn3.gameObject.SetActive(true);
                        Vector3 target = btn3.transform.position;
                        target.y += 100;
                        btn3.transform.DOMove(target, 0.2f);
                    }

                    if (this.ComputeChoosed() == this.chooseMax)
                    {
                        this.Btn_Sure.interactable = true;
                    }
                    break;
                case 3:
                    if (this.ComputeChoosed() == this.chooseMax)
                    {
                        return;
                    }
                    GameObject btn4 = this.Btn_Copys[resourceType - 1];
                    Text btnText4 = btn4.transform.GetChild(1).GetComponent<Text>();
                    int currentbtn4Num = int.Parse(btnText4.text);
                    currentbtn4Num++;
                    // This mode redraws the copy through ChangeBtnNum, so its digit images follow
                    // the count.
                    this.ChangeBtnNum(btn4, currentbtn4Num);
                    if (!btn4.activeSelf)
                    {
                        btn4.gameObject.SetActive(true);
                        Vector3 target = btn4.transform.position;
                        target.y += 100;
                        btn4.transform.DOMove(target, 0.2f);
                    }
                    if (this.ComputeChoosed() == this.chooseMax)
                    {
                        this.Btn_Sure.interactable = true;
                    }
                    break;
            }
        }

        //资源副本被选中，取消选中
        public void ResourceCopyClick(int resourceType)
        {
            switch (this.chooseType)
            {
                case 1:
                    // Taking back a pick lowers the copy and returns the card to its source button
                    // so it can be picked again.
                    GameObject btn = this.Btn_Copys[resourceType - 1];
                    Text btnText = btn.transform.GetChild(1).GetComponent<Text>();
                    int currentbtnNum = int.Parse(btnText.text);
                    currentbtnNum--;
                    // Clicking a copy already at 0 does nothing.
                    if (currentbtnNum < 0)
                    {
                        return;
                    }
                    this.ChangeBtnNum(btn, currentbtnNum);
                    GameObject goBtn = this.Btns[resourceType - 1];
                    Text goBtnText = goBtn.transform.GetChild(1).GetComponent<Text>();
                    int currentGoBtnNum = int.Parse(goBtnText.text);
                    currentGoBtnNum++;
                    this.ChangeBtnNum(goBtn, currentGoBtnNum);
                    // When the last pick of a resource is removed, the copy slides down the same
                    // 100 units and is deactivated only when the tween completes.
                    if (currentbtnNum == 0)
                    {
                        Vector3 target = btn.transform.position;
                        target.y -= 100;
                        // The delegate captures btn, so the deactivation applies to this copy
                        // after the method has returned.
                        btn.transform.DOMove(target, 0.2f).onComplete = delegate ()
                        {
                            btn.gameObject.SetActive(false);
                        };
                    }
                    // A removal leaves the total below chooseMax, so confirm is switched off
                    // again.
                    if (this.ComputeChoosed() < this.chooseMax)
                    {
                        this.Btn_Sure.interactable = false;
                    }
                    break;
                case 2:
                    GameObject btn2 = this.Btn_Copys[resourceType - 1];
                    Text btnText2 = btn2.transform.GetChild(1).GetComponent<Text>();
                    int currentbtnNum2 = int.Parse(btnText2.text);
                    currentbtnNum2--;
                    if (currentbtnNum2 < 0)
                    {
                        return;
                    }
                    btnText2.text = string.Empty + currentbtnNum2;
                    if (currentbtnNum2 == 0)
                    {
                        Vector3 target = btn2.transform.position;
                        target.y -= 100;
                        btn2.transform.DOMove(target, 0.2f).onComplete = delegate ()
                          {
                              btn2.gameObject.SetActive(false);
                          };
                    }
                    if (this.ComputeChoosed() < this.chooseMax)
                    {
                        this.Btn_Sure.interactable = false;
                    }
                    break;
                case 3:
                    GameObject btn4 = this.Btn_Copys[resourceType - 1];
                    Text btnText4 = btn4.transform.GetChild(1).GetComponent<Text>();
                    int currentbtnNum4 = int.Parse(btnText4.text);
                    currentbtnNum4--;
                    if (currentbtnNum4 < 0)
                    {
                        return;
                    }
                    this.ChangeBtnNum(btn4, currentbtnNum4);
                    if (currentbtnNum4 == 0)
                    {
                        Vector3 target = btn4.transform.position;
                        target.y -= 100;
                        btn4.transform.DOMove(target, 0.2f).onComplete = delegate ()
                        {
                            btn4.gameObject.SetActive(false);
                        };
                    }
                    if (this.ComputeChoosed() < this.chooseMax)
                    {
                        this.Btn_Sure.interactable = false;
                    }
                    break;
            }
        }

        //确定
        public void Btn_sure_Click()
        {
            // chooseResources reflects the last ComputeChoosed call, which every successful click
            // makes after updating the counts.
            if (this.sureBtnClickCallback != null)
            {
                this.sureBtnClickCallback(this.chooseType, this.chooseResources);
            }
            // The callback runs before the reset; ResetView does not call ComputeChoosed, so the
            // list the callback received keeps the picks.
            this.Btn_cancel_Click();

            this.gameObject.SetActive(false);


        }
        //计算已选中数目
        private int ComputeChoosed()
        {
            // Builds the list fresh from the copies' displayed counts. For example, copies showing
            // 2, 0, 0, 0, 1 give [1, 1, 5] and return 3.
            chooseResources = new List<int>();
            for (int i = 0; i < Btn_Copys.Count; i++)
            {
                GameObject btn = Btn_Copys[i];
                Text btnText = btn.transform.GetChild(1).GetComponent<Text>();
                int num = int.Parse(btnText.text);
                for (int j = 0; j < num; j++)
                {
                    this.chooseResources.Add(i + 1);
                }
            }
            return chooseResources.Count;
        }
        //取消
        public void Btn_cancel_Click()
        {
            this.ResetView();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseView()
        {
            this.gameObject.SetActive(false);
            this.ResetView();
        }
        //复原窗口
        public void ResetView()
        {
            // Btn_Copys is read at the same index as Btns, so it needs at least as many entries.
            for (int i = 0; i < this.Btns.Count; i++)
            {
                GameObject btn = this.Btns[i];
                GameObject btnCopy = this.Btn_Copys[i];
                Text btnText = btn.transform.GetChild(1).GetComponent<Text>();
                int btnNum = int.Parse(btnText.text);
                btnText = btnCopy.transform.GetChild(1).GetComponent<Text>();
                int btnCopyNum = int.Parse(btnText.text);
                // Each copy's count is added back onto its source and the copy is zeroed; in
                // discard mode this restores the counts PrepareView showed.
                this.ChangeBtnNum(btn, btnNum + btnCopyNum);
                this.ChangeBtnNum(btnCopy, 0);
                // Active copies are moved down the 100 units they rose and hidden at once, without
                // a tween, so they start from their resting position on the next rise.
                if (btnCopy.activeSelf)
                {
                    Vector3 target = btnCopy.transform.position;
                    target.y -= 100;
                    btnCopy.transform.position = target;
                    btnCopy.SetActive(false);
                }
            }
            // With every copy at 0 nothing is picked, so confirm starts disabled.
            this.Btn_Sure.interactable = false;
        }
    }
}
