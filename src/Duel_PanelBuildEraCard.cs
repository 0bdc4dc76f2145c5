/*
 * Build-or-discard panel for one era card. Show works out the gold for discarding and the build
 * cost from the player's state, and sets the texts and the build button to match. The click
 * handlers send build or discard requests, or, in the tutorial, advance the guide only when the
 * clicked choice is the one it expects.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelBuildEraCard : MonoBehaviour
{
    public Image imageCard;
    public Text textAbandon;

    public Text textBuild;
    public Button btnBuild;


    private int cardNo;
    private int abandonToGetGold;

    public void Show(int cardNo)
    {
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
        this.cardNo = cardNo;
        imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);
        this.gameObject.SetActive(true);

        Duel_PlayerInfo info = Duel_Game.Instance().GetSelfPlayerInfo();
        if (info.earCards.ContainsKey(Duel_EraCardType.Academy))
        {
            // Discarding gives 2 gold plus 1 for each Academy card held, e.g. 3 Academies give +5.
            abandonToGetGold = 2 + info.earCards[Duel_EraCardType.Academy].Count;
        }
        else
        {
            abandonToGetGold = 2;
        }
        textAbandon.text = "+" + abandonToGetGold + "金";
        textAbandon.color = new Color(255, 255, 0, 255);


        Duel_TableEraCard tableEC = Duel_Game.Instance().GetTableEraCard(cardNo);
        // canTake and totalCost choose the build label: unbuildable disables the button, a cost of
        // 0 shows free building, and a positive cost shows the gold to pay.
        Duel_TableEraCard.BuildConditionsResult buildConditions = tableEC.BuildConditions(info);
        if (!buildConditions.canTake)
        {
            textBuild.text = "无法建造";
            textBuild.color = new Color(255, 0, 0, 255);
            btnBuild.enabled = false;
        }
        else if (buildConditions.canTake && buildConditions.totalCost == 0)
        {
            textBuild.text = "免费建造";
            textBuild.color = new Color(0, 255, 0, 255);
            btnBuild.enabled = true;
        }
        else if (buildConditions.canTake && buildConditions.totalCost > 0)
        {
            textBuild.text = "-" + buildConditions.totalCost + "金";
            textBuild.color = new Color(255, 255, 0, 255);
            btnBuild.enabled = true;
        }

        // 添加卡牌文字描述
        Transform contentDescription = transform.Find("Content/CardDescription").transform;
        Duel_EraCard_Data eraCardData = Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo);
        // The description block is shown only when the card data has non-empty text.
        if (eraCardData != null && eraCardData.description != null && eraCardData.description.Length > 0)
        {
            contentDescription.gameObject.SetActive(true);
            Text text = contentDescription.Find("TextDes").GetComponent<Text>();
            text.text = eraCardData.description;
        }
        else
        {
            contentDescription.gameObject.SetActive(false);
        }
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClick_Build()
    {
        Duel_TableEraCard tableEC = Duel_Game.Instance().GetTableEraCard(cardNo);
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            // The tutorial expects a build only when isBuildCard is set. Either way the method
            // returns without sending or playing a sound.
            if (Duel_Guide.Instance().isBuildCard)
            {
                Duel_Guide.Instance().OnStepFinish();
            }
            return;
        }
        else
        {
            // The Unity object check fails when no table card is found for cardNo, and the player
            // is told it has already been built.
            if (tableEC)
            {
                NetManager.Instance().netSendMsg.duel.SendBuildEarCard(cardNo, tableEC.GetBuildCardNeedRes(Duel_Game.Instance().GetSelfPlayerInfo()));
                Dismiss();
            }
            else
            {
                CommonFunc.ShowMessage("此卡牌已建造！");
            }
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
    public void OnClick_Abandon()
    {
        Duel_TableEraCard tableEC = Duel_Game.Instance().GetTableEraCard(cardNo);
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            // The mirror of the build check: discarding advances the guide only when the guide is
            // not expecting a build.
            if (!Duel_Guide.Instance().isBuildCard)
            {
                Duel_Guide.Instance().OnStepFinish();
            }
            return;
        }
        else
        {
            if (tableEC)
            {
                NetManager.Instance().netSendMsg.duel.SendAbandonEraCard(cardNo);
                Dismiss();
            }
            else
            {
                CommonFunc.ShowMessage("此卡牌已弃掉！");
            }
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void OnClick_Close()
    {
        // Closing is ignored in the tutorial, so the guided step cannot be skipped.
        if (Duel_Game.runMode != RunMode.Tutorial)
        {
            Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
            Dismiss();
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }
}
