/*
 * Lets the local player spend a card's upgrade allowance to raise single spices one step along
 * yellow, red, green, brown. Show reads the allowance from the card and copies the player's counts
 * into a working group. Each accepted OnClickSpiceButton call moves one unit up, spends one
 * upgrade and appends a one-step record to upgradeSpiceList. OnClickOk merges those records
 * through SwitchAfterUpgradedSpiceGroup and sends them with the card id, while OnClickReset
 * restores the allowance, the counts and an empty record list. In tutorial mode, confirm and
 * cancel drive the guide steps instead of sending anything.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_PanelSpiceUpgrade : MonoBehaviour
{
    #region Set in Inspector
    public Text textTitle;
    public Transform transYellowNum;
    public Transform transRedNum;
    public Transform transGreenNum;
    public Transform transBrownNum;
    #endregion

    #region CommonObject
    private Text textYellowNum;
    private Text textRedNum;
    private Text textGreenNum;
    private Text textBrownNum;
    private Image imageYellowUpgrade;
    private Image imageRedUpgrade;
    private Image imageGreenUpgrade;
    #endregion

    #region Class Variable
    private Spice_CardData cardData;
    /// <summary>
    /// Upgrade allowance read from the card, kept so OnClickReset can restore it.
    /// </summary>
    private int upgradeNum;
    /// <summary>
    /// Upgrades still left; shown in the title and lowered by one per accepted click.
    /// </summary>
    private int afterUpgradeNum;
    /// <summary>
    /// Working copy of the player's counts; the player data itself is not modified here.
    /// </summary>
    private Spice_SpiceGroup afterUpgradeSpiceGroup;
    /// <summary>
    /// One record per accepted click, in click order; that order decides how
    /// SwitchAfterUpgradedSpiceGroup merges them.
    /// </summary>
    private List<Spice_UpgradeSpice> upgradeSpiceList;
    private Spice_PlayerData playerData;
    #endregion

    public void Show(int cardid)
    {
        // A fresh group and list are made on every Show, so records from an earlier showing are
        // dropped.
        afterUpgradeSpiceGroup = new Spice_SpiceGroup();
        upgradeSpiceList = new List<Spice_UpgradeSpice>();
        textYellowNum = transYellowNum.Find("Text").GetComponent<Text>();
        textRedNum = transRedNum.Find("Text").GetComponent<Text>();
        textGreenNum = transGreenNum.Find("Text").GetComponent<Text>();
        textBrownNum = transBrownNum.Find("Text").GetComponent<Text>();
        imageYellowUpgrade = transYellowNum.Find("ImageUpgrade").GetComponent<Image>();
        imageRedUpgrade = transRedNum.Find("ImageUpgrade").GetComponent<Image>();
        imageGreenUpgrade = transGreenNum.Find("ImageUpgrade").GetComponent<Image>();


        playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
        // The card's content1 must hold an integer, since int.Parse throws on anything else; the
        // allowance and the remaining count both start from it.
        afterUpgradeNum = upgradeNum = int.Parse(cardData.content1);
        textTitle.text = upgradeNum.ToString();

        afterUpgradeSpiceGroup.yellow_num = playerData.spiceGroup.yellow_num;
        afterUpgradeSpiceGroup.red_num = playerData.spiceGroup.red_num;
        afterUpgradeSpiceGroup.green_num = playerData.spiceGroup.green_num;
        afterUpgradeSpiceGroup.brown_num = playerData.spiceGroup.brown_num;
        textYellowNum.text = afterUpgradeSpiceGroup.yellow_num.ToString();
        textRedNum.text = afterUpgradeSpiceGroup.red_num.ToString();
        textGreenNum.text = afterUpgradeSpiceGroup.green_num.ToString();
        textBrownNum.text = afterUpgradeSpiceGroup.brown_num.ToString();
        UpdateArrows(afterUpgradeSpiceGroup);

        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <param name="index">0 yellow to red 1 red to green  2  green to brown 3 no</param>
    public void OnClickSpiceButton(int index)
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_upgrade");
        // All checks run before any change, so a refused click spends nothing; the
        // remaining-upgrade limit is checked first.
        if (afterUpgradeNum <= 0)
        {
            CommonFunc.ShowMessage("抱歉，您的升级次数已满");
            return;
        }
        if (afterUpgradeSpiceGroup.yellow_num == 0 && index == 0)
        {
            CommonFunc.ShowMessage("抱歉，没有黄色宝石");
            return;
        }
        if (afterUpgradeSpiceGroup.red_num == 0 && index == 1)
        {
            CommonFunc.ShowMessage("抱歉，没有红色宝石");
            return;
        }
        if (afterUpgradeSpiceGroup.green_num == 0 && index == 2)
        {
            CommonFunc.ShowMessage("抱歉，没有绿色宝石");
            return;
        }
        // Brown is the last step and has no upgrade target, so index 3 is always refused.
        if (index == 3)
        {
            CommonFunc.ShowMessage("抱歉，棕色宝石不能升级");
            return;
        }
        // Each case moves one unit to the next colour and records it as (from, to, 1), with
        // colours 0 yellow, 1 red, 2 green, 3 brown. For example, counts 3,0,1,0 after clicking 0
        // then 2 become 2,1,0,1, with records (0,1,1) and (2,3,1).
        switch (index)
        {
            case 0:
                afterUpgradeSpiceGroup.yellow_num--;
                afterUpgradeSpiceGroup.red_num++;
                Spice_UpgradeSpice spiceYTR = new Spice_UpgradeSpice(0, 1, 1);
                upgradeSpiceList.Add(spiceYTR);
                break;
            case 1:
                afterUpgradeSpiceGroup.red_num--;
                afterUpgradeSpiceGroup.green_num++;
                Spice_UpgradeSpice spiceRTG = new Spice_UpgradeSpice(1, 2, 1);
                upgradeSpiceList.Add(spiceRTG);
                break;
            case 2:
                afterUpgradeSpiceGroup.green_num--;
                afterUpgradeSpiceGroup.brown_num++;
                Spice_UpgradeSpice spiceYTB = new Spice_UpgradeSpice(2, 3, 1);
                upgradeSpiceList.Add(spiceYTB);
                break;
        }

        afterUpgradeNum--;
        textTitle.text = afterUpgradeNum.ToString();
        textYellowNum.text = afterUpgradeSpiceGroup.yellow_num.ToString();
        textRedNum.text = afterUpgradeSpiceGroup.red_num.ToString();
        textGreenNum.text = afterUpgradeSpiceGroup.green_num.ToString();
        textBrownNum.text = afterUpgradeSpiceGroup.brown_num.ToString();
        UpdateArrows(afterUpgradeSpiceGroup);
    }

    /// <summary>
    /// Merges chained one-step records into longer ones. Walking the input in order, a record whose
    /// from colour equals an already kept record's to colour extends that record's target and adds
    /// one to its count; otherwise it is kept as a new entry. Example: (0,1,1) then (1,2,1) give
    /// one entry (0,2,2), while (1,2,1) then (0,1,1) stay as two entries because a kept record is
    /// never extended backwards.
    /// </summary>
    public List<Spice_UpgradeSpice> SwitchAfterUpgradedSpiceGroup(List<Spice_UpgradeSpice> upgradedSpiceGroup)
    {
        List<Spice_UpgradeSpice> switchedUpgradeSpiceGroup = new List<Spice_UpgradeSpice>();
        foreach (Spice_UpgradeSpice upgradeSpice in upgradedSpiceGroup)
        {
            bool isSwitched = false;
            foreach (Spice_UpgradeSpice switchedUpgradeSpice in switchedUpgradeSpiceGroup)
            {
                // Only the first matching kept record is extended, because of the break below.
                if(switchedUpgradeSpice.toSpiceType == upgradeSpice.fromSpiceType)
                {
                    // Fields of the iteration variable can be assigned only because
                    // Spice_UpgradeSpice is a reference type. The kept entry is therefore the same
                    // object held in the input list, and that object is changed in place.
                    switchedUpgradeSpice.toSpiceType = upgradeSpice.toSpiceType;
                    switchedUpgradeSpice.upgradeTimes++;
                    isSwitched = true;
                    break;
                }
            }
            if(!isSwitched)
            {
                switchedUpgradeSpiceGroup.Add(upgradeSpice);
            }
        }
        return switchedUpgradeSpiceGroup;
    }

    private void UpdateArrows(Spice_SpiceGroup afterUpgradeSpiceGroup)
    {
        // Once no upgrades remain, all arrows are hidden; brown has no arrow since it cannot be
        // upgraded.
        if(afterUpgradeNum > 0)
        {
            imageYellowUpgrade.gameObject.SetActive(afterUpgradeSpiceGroup.yellow_num > 0);
            imageRedUpgrade.gameObject.SetActive(afterUpgradeSpiceGroup.red_num > 0);
            imageGreenUpgrade.gameObject.SetActive(afterUpgradeSpiceGroup.green_num > 0);
        }
        else
        {
            imageYellowUpgrade.gameObject.SetActive(false);
            imageRedUpgrade.gameObject.SetActive(false);
            imageGreenUpgrade.gameObject.SetActive(false);
        }
    }

    public void OnClickOk()
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");
        // In tutorial mode nothing is sent and the panel stays open. Only exactly 2 yellow, 1 red
        // and 1 brown complete guide step 6, with green not checked; anything else shows a hint
        // and waits.
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            if (afterUpgradeSpiceGroup.yellow_num == 2 && afterUpgradeSpiceGroup.red_num == 1 && afterUpgradeSpiceGroup.brown_num == 1)
            {
                Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_6);
            }
            else
            {
                CommonFunc.ShowMessage("请将1黄升级为红，1绿升级为棕");
            }
            return;
        }
        // The action data carries the card id, action id 0 and the merged upgrade records; the
        // panel hides only after sending.
        Spice_ActionData actionData = new Spice_ActionData();
        actionData.cardid = cardData.ID;
        actionData.actionid = 0;
        actionData.upgradeSpiceGroup = SwitchAfterUpgradedSpiceGroup(upgradeSpiceList);
        Spice_Game_SendMessage.Instance().SendPlayerActionComplete(actionData);
        Dismiss();
    }

    public void OnClickCancel()
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
        // In tutorial mode, cancelling steps the guide back from step 6 to step 5 and shows that
        // step's object before hiding.
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_6);
            Spice_GameGuide.Instance().SetStepNum(Spice_GameGuide.GuideStep.STEP_5);
            Spice_GameGuide.Instance().ShowStepNumObject();
        }
        Dismiss();
    }

    public void OnClickReset()
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
        afterUpgradeNum = upgradeNum;
        // Player counts are read again rather than reused from Show, and the record list is
        // cleared at the end, so a later confirm sends only clicks made after the reset.
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        afterUpgradeSpiceGroup.yellow_num = playerData.spiceGroup.yellow_num;
        afterUpgradeSpiceGroup.red_num = playerData.spiceGroup.red_num;
        afterUpgradeSpiceGroup.green_num = playerData.spiceGroup.green_num;
        afterUpgradeSpiceGroup.brown_num = playerData.spiceGroup.brown_num;
        textTitle.text = afterUpgradeNum.ToString();
        textYellowNum.text = afterUpgradeSpiceGroup.yellow_num.ToString();
        textRedNum.text = afterUpgradeSpiceGroup.red_num.ToString();
        textGreenNum.text = afterUpgradeSpiceGroup.green_num.ToString();
        textBrownNum.text = afterUpgradeSpiceGroup.brown_num.ToString();
        UpdateArrows(afterUpgradeSpiceGroup);
        upgradeSpiceList.Clear();
    }
}
