/*
 * Plays the end-of-game stock payout. For each price on the market price panel, in order, it
 * enlarges that price label, plays a result sound and credits every player holding that stock,
 * waiting 2.5 seconds between stocks. It runs as a coroutine on the supplied MonoBehaviour, and a
 * second coroutine shrinks each label back half a second after it grows. Coins are applied to the
 * game's player objects and shown in the player panels only while the game is in its calculating
 * state.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Manila;

public class Anim_StockCalculate
{
    private Manila.PanelMarketStockPrice panelMarketStockPrice;
    private MonoBehaviour monoBehaviour;

    public Anim_StockCalculate(MonoBehaviour monoBehaviour)
    {
        this.monoBehaviour = monoBehaviour;
    }
    public void PlayStockAnim()
    {
        monoBehaviour.StartCoroutine(PlayStockAnimEnumerator());
    }
    public IEnumerator PlayStockAnimEnumerator()
    {
        Transform tsf = GameObject.Find("Canvas").transform;
        Transform rootPrice = tsf.Find("MarketStockPrice").transform;
        if (rootPrice != null)
        {
            panelMarketStockPrice = rootPrice.GetComponent<Manila.PanelMarketStockPrice>();
        }
        int[] price = panelMarketStockPrice.GetStockPrice();
        // At most four prices are handled; a longer array skips the whole payout.
        if (price != null && price.Length <= 4)
        {
            for (int i = 0; i < price.Length; i++)
            {
                if (i>0)
                {
                    yield return new WaitForSeconds(2.5f);
                }

                Manila.AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Calculate_Result);
                // Price labels are numbered from 1, so stock index i enlarges the child named
                // Price(i+1).
                StockScaleBig(i + 1);
                Transform rootPlayer = GameObject.Find("Canvas/PlayerInfo").transform;
                for (int k = 0; k < rootPlayer.childCount; k++)
                {
                    Transform item = rootPlayer.GetChild(k);
                    PanelPlayer player = item.GetComponent<PanelPlayer>();
                    if (player.GetPlayerInfoData() != null)
                    {
                        foreach (Manila.StockData data in player.GetPlayerInfoData().stocks)
                        {
                            // Only the first stock entry whose flag matches the current index
                            // counts; the break below ends this player's search whether or not it
                            // paid out.
                            if (data.flag == i)
                            {
                                if (data.num > 0)
                                {
                                    // Shares times price minus 15 per loan; for example 3 shares
                                    // at price 20 with one loan gives 3*20 - 15 = 45, and the
                                    // result can be negative.
                                    int scores = data.num * price[i] - data.loannum * 15;
                                    if (Manila.MNL_MainGame.isGameCalculating)
                                    {
                                        new Anim_PanelPlayerScore(monoBehaviour, player, scores).Play();
                                        // The panel's seat number indexes the global player list,
                                        // whose money is updated before the panel shows the new
                                        // total.
                                        Manila.MNL_Player localPlayer = Manila.MNL_MainGame.GetPlayers()[player.GetPlayerInfoData().seatnum];
                                        localPlayer.UpdatePlayerCoinNew(scores);
                                        player.SetGameOverPlayerCoinNum(localPlayer.GetPlayerInfo().money);

                                        // The local user's own info panel gets the same total
                                        // separately.
                                        if (player.GetPlayerInfoData().seatnum == Manila.MNL_MainGame.GetUserselfSeatnum())
                                        {
                                            Transform userInfoTsf = tsf.Find("UserInfo").transform;
                                            userInfoTsf.GetComponent<PanelUserInfo>().SetGameOverPlayerCoinNum(localPlayer.GetPlayerInfo().money);
                                        }
                                    }
                                }
                                break;
                            }
                        }

                    }
                }
            }
        }

        yield return null;
    }

    private void StockScaleBig(int index)
    {
        Transform tfprice = GameObject.Find("Canvas/MarketStockPrice/StocksPrice/Price" + index).transform;
        tfprice.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f).OnComplete(() => 
        {
            monoBehaviour.StartCoroutine(PlayFinish(tfprice));
        });
    }

    IEnumerator PlayFinish(Transform transform)
    {
        yield return new WaitForSeconds(0.5f);
        transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
        yield return null;
    }
}
