/*
 * Builds and manages the row of face-down innocent cards used in the MrJack card-draw steps.
 * AddInnocentCard rebuilds one card under the CardList child for each entry of the role list. Each
 * card is named after its enum value, so RemoveChooseCard can later find it by path.
 * ChangeTitleWithCMD sets the prompt for the jack or holmes draw command and reopens the list to
 * clicks through the CanvasGroup toggle in SetCardListBlocksRaycasts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MrJack_InnocentCardList : MonoBehaviour {
    void Awake() {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void AddInnocentCard(){
        // 清除之前生成的card
        for(int i = 0; i < transform.Find("CardList").childCount; ++i) {
            Destroy(transform.Find("CardList").GetChild(i).gameObject);
        }
        // 生成
        foreach(ChessUnitKind chessUnit in MrJack_GameDefaultManager.Instance.RoleChessList){
            string chessName = chessUnit.ToString();
            GameObject innocentCard = Instantiate(MrJack_GameResourcesManager.Instance().GetInnocentCardPrefab(chessName));
            innocentCard.transform.SetParent(transform.Find("CardList"), false);
            innocentCard.name = chessName;
            // 设置 card 正反面
            GameObject front =  innocentCard.transform.Find("front").gameObject;
            GameObject back =  innocentCard.transform.Find("back").gameObject;
            // Each card starts face down: only the back is shown and only its button accepts
            // clicks.
            front.SetActive(false);
            back.SetActive(true);
            Button b = back.GetComponent<Button>();
            b.interactable = true;
            Button f = front.GetComponent<Button>();
            f.interactable = false;
        }
    }

    public void ChangeTitleWithCMD(CMD cmd){
        Text titleTxt = transform.Find("Title/Text").gameObject.GetComponent<Text>();
        switch (cmd){
            case CMD.jack_choose_card:
                // Only the Jack side is asked to draw; any other role sees a waiting message.
                if(MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
                    titleTxt.GetComponent<Text>().text = "杰克方请随机抽取一张牌，决定杰克的真实身份";
                else
                    titleTxt.GetComponent<Text>().text = "对手正在选择中......";
                SetCardListBlocksRaycasts(true);
                break;
            case CMD.holmes_choose_innocent:
                titleTxt.GetComponent<Text>().text = "夏洛克从不在场证明中随机抽取一张牌，排除掉一个嫌疑人";
                SetCardListBlocksRaycasts(true);
                break;
            default:
                break;
        }
    }

    public void SetCardListBlocksRaycasts(bool blocksRaycasts){
        transform.Find("CardList").gameObject.GetComponent<CanvasGroup>().blocksRaycasts = blocksRaycasts;
    }

    public void RemoveChooseCard(ChessUnitKind chessUnitKind){
        // The path uses the name given in AddInnocentCard; if no such card exists, nothing
        // happens.
        if(transform.Find("CardList/" + chessUnitKind.ToString()) != null){
            Destroy(transform.Find("CardList/" + chessUnitKind.ToString()).gameObject);
        }
    }
}
