/*
 * Shows one wonder card's name, description and image, plus a build button with its cost when the
 * card is among the local player's wonders, is unbuilt and building has been enabled. Building is
 * enabled from outside through SetIsBuildEnable before Show, and OnClick_Build turns it off again
 * after handing the card number to the foundation confirm panel. The build conditions stored by
 * Refresh_PanelData are the ones OnClick_Build checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSeeOrBuildWonderCard : MonoBehaviour {

	public Text textName;
    public Text textDescrible;
    public Image imageCard;
    public Text unableBuildFlag;


    private int cardNo;
    /// <summary>
    /// Updated only when the build button is shown; OnClick_Build reads whatever it last held.
    /// </summary>
    private Duel_WonderCardHelper.BuildConditionsResult buildResult;
    private Duel_WonderCard_Data wonderCardData;
    private bool isSelf;
    private bool isBuildEnable;

    /// <summary>
    /// Ids of zero or below are ignored; isSelf says whether the panel was opened from the local
    /// player's own wonder panel.
    /// </summary>
    public void Show(int cardNo, bool isSelf)
    {
        if (cardNo <= 0)
            return;
        this.isSelf = isSelf;
        this.cardNo = cardNo;
        wonderCardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData(cardNo);
        textName.text = wonderCardData.name;
        textDescrible.text = wonderCardData.description;
        imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(cardNo);
        gameObject.SetActive(true);
        Refresh_PanelData();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void Refresh_PanelData()
    {
        GameObject btnBuild = transform.Find("Content/BtnBuild").gameObject;
        Text textSpandNum = transform.Find("Content/TextSpandNum").GetComponent<Text>();
        var selfWonders = Duel_Game.Instance().GetSelfPlayerInfo().wonders;
        // Ownership is checked against the local player's wonders map; a card that is missing from
        // it hides the button and the cost.
        if (selfWonders != null && selfWonders.ContainsKey(cardNo))
        {
            // Opened from the opponent's panel, nothing can be built, even when the local player
            // holds the same card number.
            if (!isSelf)
            {
                btnBuild.SetActive(false);
                textSpandNum.gameObject.SetActive(false);
                return;
            }

            // A card that is already built, or one opened while building is not enabled, shows no
            // button and no cost.
            if (selfWonders[cardNo].isBuilt || !isBuildEnable)
            {
                btnBuild.SetActive(false);
                textSpandNum.gameObject.SetActive(false);
            }
            else
            {
                btnBuild.SetActive(true);
                textSpandNum.gameObject.SetActive(true);
                buildResult = Duel_WonderCardHelper.GetInstance().BuildConditions(Duel_Game.Instance().GetSelfPlayerInfo(), cardNo);
                // Labels: cannot build shows red "无法建造", cost 0 shows green "免费建造", and a cost of
                // 4 shows yellow "-4金".
                if (!buildResult.canTake)
                {
                    textSpandNum.text = "无法建造";
                    textSpandNum.color = new Color(255, 0, 0, 255);
                }
                else
                {
                    if (buildResult.canTake && buildResult.totalCost == 0)
                    {
                        textSpandNum.text = "免费建造";
                        textSpandNum.color = new Color(0, 255, 0, 255);
                    }
                    else if (buildResult.canTake && buildResult.totalCost > 0)
                    {
                        textSpandNum.text = "-" + buildResult.totalCost + "金";
                        textSpandNum.color = new Color(255, 255, 0, 255);
                    }
                }
            }
        }
        else
        {
            btnBuild.SetActive(false);
            textSpandNum.gameObject.SetActive(false);
        }


    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void SetIsBuildEnable(bool isBuildEnable)
    {
        this.isBuildEnable = isBuildEnable;
    }

    /// <summary>
    /// The checks run in order: the tutorial only advances the guide, then missing resources are
    /// refused, then Duel_Game.IsBuildWondersCard returning true is refused.
    /// </summary>
    public void OnClick_Build()
    {
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            Duel_Guide.Instance().OnStepFinish();
            return;
        }

        if (!buildResult.canTake)
        {
            CommonFunc.ShowMessage("资源不够无法建造奇观！", 0.0f, null);
            return;
        }

        if (Duel_Game.Instance().IsBuildWondersCard())
        {
            CommonFunc.ShowMessage("已经建造七个奇观，不能再建造奇观！", 0.0f, null);
            return;
        }

        // Hands the card number to the "PanelConfirmWonderFoundation" panel under the root
        // "/Canvas" and sets Duel_Game's build-wonder flag; isBuildEnable is cleared so that
        // reopening shows no build button until it is enabled again.
        var mCanvas = GameObject.Find("/Canvas");
        Duel_PanelConfirmWonderFoundation panelConfirm = mCanvas.transform.Find("PanelConfirmWonderFoundation").GetComponent<Duel_PanelConfirmWonderFoundation>();
        panelConfirm.SetBuildWonderCardNo(cardNo);
        Duel_Game.Instance().SetBuildWonder(true);
        Dismiss();
        isBuildEnable = false;
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

   }

    public void OnClick_Close()
    {
        // In the tutorial, close does nothing, so the guide keeps this panel open.
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            return;
        }
        Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }


}
