/*
 * Shows the outcome of a played card for two seconds. CreatePlayResultPanel replaces any earlier
 * result panel under the game root with a fresh one on its own canvas layer. ShowPlayResult is
 * then called on that instance with the server message. It activates the child named after the
 * card code, fills seat backgrounds for the acting player and the target, and for the Guard card
 * shows the guessed card and whether it matched. A coroutine then destroys the whole panel and
 * runs the callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class LLPlayResultController : MonoBehaviour
{
    /// <summary>
    /// Indexed by card code minus one, so guessed code 1 uses element 0.
    /// </summary>
    public Sprite[] GuardGuseeCodes;

    private void Start()
    {
        
    }

    public static GameObject CreatePlayResultPanel()
    {
        LLGame game = LLGame.GetLLGameScript();
        if (game == null)
            return null;
        // The earlier panel is found by name; Destroy is deferred to the end of the frame, so old
        // and new panels briefly coexist.
        var bottomUIRoot = game.transform.Find("PlayResultPanel");
        if (bottomUIRoot != null)
            GameObject.Destroy(bottomUIRoot.gameObject);
        GameObject newGOinst = GameObject.Instantiate(game.panelPlayResultPrefab);
        newGOinst.name = "PlayResultPanel";
        newGOinst.transform.SetParent(game.transform, false);
        Canvas layer = game.AddLayer(newGOinst.transform);
        layer.sortingOrder = 20;
        return newGOinst;
    }

    public void ShowPlayResult(JsonData data, System.Action callBack)
    {
        // userid is the acting player and cardcode the played card; touserid is optional, and
        // without it targetId stays -2 and targetData stays null.
        int sourceId = (int)data["userid"];
        int cardCode = (int)data["cardcode"];
        LLPlayerData targetData = null;
        bool isContainsToUserId = data.Contains("touserid");
        int targetId = -2;
        if (isContainsToUserId)
        {
            targetId = (int)data["touserid"];
            targetData = LLData.Instance().GetPlayerDataWithUserid(targetId);
        }
        bool isSelf = false || NetManager.Instance().CheckIsSelf(sourceId);

        // The panel must have a child named with the numeric card code, for example "1"; otherwise
        // Find returns null and the next line throws.
        var result = transform.Find(cardCode.ToString());
        result.gameObject.SetActive(true);
        var resultPanel = result.Find("Result");

        // Seat backgrounds come from the player object at each user's seat index under playerRoot.
        var player1 = resultPanel.Find("player1");
        if (player1 != null)
            player1.GetComponent<Image>().sprite =
                LLGame.GetLLGameScript().playerRoot.GetChild(LLData.GetPlayerIndex(sourceId)).GetComponent<LLPlayer>()
                    .seatBg;

        var player2 = resultPanel.Find("player2");
        if (player2 != null)
        {
            if (isContainsToUserId)
            {
                player2.GetComponent<Image>().sprite =
                    LLGame.GetLLGameScript().playerRoot.GetChild(LLData.GetPlayerIndex(targetId)).GetComponent<LLPlayer>()
                        .seatBg;
            }
            else
            {
                // Without a target, the second slot repeats the acting player's seat.
                player2.GetComponent<Image>().sprite =
                    LLGame.GetLLGameScript().playerRoot.GetChild(LLData.GetPlayerIndex(sourceId)).GetComponent<LLPlayer>()
                        .seatBg;
            }
        }

        switch ((eLLCardType) cardCode)
        {
            case eLLCardType.Guard://调查兵
                if (isSelf)
                {
                    // When the local player acted without a target, nothing extra is shown; every
                    // other case with a target and a guess uses the same display as the non-self
                    // branch below.
                    if (isContainsToUserId)
                    {
                        if (data.Contains("tocardcode"))
                        {
                            int tocardcode = (int)data["tocardcode"];
                            // For example, tocardcode 3 selects GuardGuseeCodes[2].
                            resultPanel.Find("guessCode").GetComponent<Image>().sprite = GuardGuseeCodes[tocardcode - 1];
                            // The guess is judged against the target's hand as held in local data,
                            // and exactly one of the correct and wrong markers is left active.
                            if (targetData.playerhandcard.Contains(tocardcode))
                            {
                                resultPanel.Find("correct").gameObject.SetActive(true);
                                resultPanel.Find("wrong").gameObject.SetActive(false);
                            }
                            else
                            {
                                resultPanel.Find("correct").gameObject.SetActive(false);
                                resultPanel.Find("wrong").gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                    if (isContainsToUserId && data.Contains("tocardcode"))
                    {
                        int tocardcode = (int)data["tocardcode"];
                        resultPanel.Find("guessCode").GetComponent<Image>().sprite = GuardGuseeCodes[tocardcode - 1];
                        if (targetData.playerhandcard.Contains(tocardcode))
                        {
                            resultPanel.Find("correct").gameObject.SetActive(true);
                            resultPanel.Find("wrong").gameObject.SetActive(false);
                        }
                        else
                        {
                            resultPanel.Find("correct").gameObject.SetActive(false);
                            resultPanel.Find("wrong").gameObject.SetActive(true);
                        }
                    }
                }

                break;
            case eLLCardType.Priest://牧师
                break;
            case eLLCardType.Baron://男爵
                break;
            case eLLCardType.Handmaid://侍女
                break;
            case eLLCardType.Prince://王子
                break;
            case eLLCardType.King://国王
                break;
            case eLLCardType.Countess://伯爵夫人
                break;
            case eLLCardType.Princess://公主
                break;
            default:
                break;
        }

        // Hiding is scheduled for every card type, including those with empty cases.
        StartCoroutine(HidePlayResult(result, callBack));
    }

    /// <summary>
    /// Waits 2 seconds, then destroys the panel's own GameObject rather than only cardTrans, then
    /// calls callBack, which must be non-null.
    /// </summary>
    IEnumerator HidePlayResult(Transform cardTrans, System.Action callBack)
    {
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
        callBack();
    }

}
