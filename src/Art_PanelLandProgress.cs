/*
 * Tracks, for each seller type, how many lands have sold and the price shown on its progress row.
 * The data lives in artRankData, keyed by index into proTransform. UpdateProgeress lights one
 * progress cell per sale and blinks it unless the running total reaches INT_FIVE. RecoverLandPrice
 * rebuilds a row's price and cells directly. UpdateLandPrice plays staggered raise animations over
 * a rank list and then calls eventUpdateProgressFinish. InitPanelProgress clears cells, price
 * texts and all counters; SeasonEndResetProgress clears cells and counts but keeps historyPrice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class Art_PanelLandProgress : MonoBehaviour
{
    [SerializeField]
    private Transform[] proTransform = null;
    public EventUpdateProgressFinish eventUpdateProgressFinish = null;

    /// <summary>
    /// Keyed by seller type, the same index used for proTransform. num counts lands sold and
    /// historyPrice holds the price the row displays.
    /// </summary>
    public  Dictionary<int, TableCardInfo> artRankData = new Dictionary<int, TableCardInfo>();
    public delegate void EventUpdateProgressFinish(Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo, int[] artRank);

    public void InitPanelProgress()
    {
        for (int i = Art_GlobalNumValues.INT_ZERO; i < proTransform.Length; i++)
        {
            // Each row needs children named TextPrice and Progress.
            Text textPrice = proTransform[i].transform.Find("TextPrice").GetComponent<Text>();
            textPrice.text = "0W";
            Transform transformProgress = proTransform[i].transform.Find("Progress").transform;
            for(int j = Art_GlobalNumValues.INT_ZERO; j < transformProgress.childCount; j++)
            {
                transformProgress.GetChild(j).gameObject.SetActive(false);
            }
        }
        // Unlike SeasonEndResetProgress, this also sets historyPrice back to zero.
        if(artRankData != null && artRankData.Count > Art_GlobalNumValues.INT_ZERO)
        {
            foreach(int typeKey in artRankData.Keys)
            {
                artRankData[typeKey].num = Art_GlobalNumValues.INT_ZERO;
                artRankData[typeKey].currentArts.Clear();
                artRankData[typeKey].historyPrice = Art_GlobalNumValues.INT_ZERO;
            }
        }
    }

    /// <summary>
    /// 更新已出售土地图块列表
    /// </summary>
    /// <param name="sellerType">卖家牌型</param>
    /// <param name="num">出售数量</param>
    public void UpdateProgeress(int sellerType, int num)
    {
        // Seller types outside the proTransform range are ignored, and their sales are not
        // counted.
        if (sellerType < 0 || sellerType >= proTransform.Length)
        {
            return;
        }

        Transform transformProgress = proTransform[sellerType].transform.Find("Progress").transform;
        // Each pass lights the first inactive cell and stops. PlayProgress activates its cell
        // before its first wait, so the next pass moves on to the next cell. Once every cell is
        // lit, further passes do nothing.
        for (int i = num; i > Art_GlobalNumValues.INT_ZERO; i--)
        {
            for (int j = Art_GlobalNumValues.INT_ZERO; j < transformProgress.childCount; j++)
            {
                if (!transformProgress.GetChild(j).gameObject.activeInHierarchy)
                {
                    //当本局土地中已出售数量加上当前出售数量大于等于5时跳过动画，直接显示
                    if (artRankData.ContainsKey(sellerType))
                    {
                        // This uses the count from before this call. Stored 3 plus num 2 reaches
                        // 5, so the cells light at once; stored 1 plus 2 is 3, so they blink.
                        if ((num + artRankData[sellerType].num) >= Art_GlobalNumValues.INT_FIVE)
                        {
                            transformProgress.GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            StartCoroutine(PlayProgress(transformProgress.GetChild(j).transform));
                        }
                    }
                    else
                    {
                        StartCoroutine(PlayProgress(transformProgress.GetChild(j).transform));
                    }

                    break;
                }
            }
        }

        // The count is added only after the cells are lit, which is why the check above sees the
        // earlier total.
        if (artRankData.ContainsKey(sellerType))
        {
            artRankData[sellerType].num += num;
        }
        else
        {
            TableCardInfo cardInfo = new TableCardInfo();
            cardInfo.num = num;
            artRankData.Add(sellerType, cardInfo);
        }
    }

    /// <summary>
    /// 市场提价
    /// </summary>
    /// <param name="artRank">更新出牌型顺序</param>
    /// <param name="playerInfo">玩家分数显示集合</param>
    /// <param name="artRankInfo">更新出现型加价价格集合</param>
    public void UpdateLandPrice(int[] artRank,Dictionary<string,int> playerInfo,Dictionary<string,int> artRankInfo)
    {
        if (artRank == null || artRank.Length <= Art_GlobalNumValues.INT_ZERO)
        {
            return;
        }
        StartCoroutine(PlayUpdateProgressAnim(artRank, playerInfo, artRankInfo));
    }

    /// <summary>
    /// 赛季结束市场表显示重置
    /// </summary>
    public void SeasonEndResetProgress()
    {
        // Rows here are found by the path Content/ProGress rather than through proTransform.
        Transform proGress = transform.Find("Content/ProGress").transform;
        for(int i = Art_GlobalNumValues.INT_ZERO; i < proGress.childCount; i++)
        {
            Transform transformProgress = proGress.transform.GetChild(i).Find("Progress").transform;
            for (int j = Art_GlobalNumValues.INT_ZERO; j < transformProgress.childCount; j++)
            {
                transformProgress.GetChild(j).gameObject.SetActive(false);
            }
        }
        // historyPrice and the price texts are left as they are, so the next UpdateLandPrice
        // measures raises from the old prices.
        if (artRankData != null && artRankData.Count > Art_GlobalNumValues.INT_ZERO)
        {
            foreach (int typeKey in artRankData.Keys)
            {
                artRankData[typeKey].num = Art_GlobalNumValues.INT_ZERO;
                artRankData[typeKey].currentArts.Clear();
            }
        }
    }

    /// <summary>
    /// 恢复土地价格
    /// </summary>
    /// <param name="sellerType">土地卖家类型</param>
    /// <param name="price">土地价格</param>
    /// <param name="num">土地卖出数量</param>
    public void RecoverLandPrice(int sellerType, int price, int num)
    {
        if (sellerType < 0 || sellerType >= proTransform.Length)
        {
            return;
        }

        // The price replaces the stored historyPrice rather than adding to it, while num is added
        // to the existing count.
        Text textPrice = proTransform[sellerType].transform.Find("TextPrice").GetComponent<Text>();
        textPrice.text = string.Format("{0}W", price);
        if (artRankData.ContainsKey(sellerType))
        {
            artRankData[sellerType].historyPrice = price;            
            artRankData[sellerType].num += num;
        }
        else
        {
            TableCardInfo cardInfo = new TableCardInfo();
            cardInfo.historyPrice = price;
            cardInfo.num = num;
            artRankData.Add(sellerType, cardInfo);
        }

        Transform transformProgress = proTransform[sellerType].transform.Find("Progress").transform;
        // Every cell is cleared and then num cells are lit at once with no blink: num 3 lights the
        // first three, and num above the cell count lights them all.
        for (int j = Art_GlobalNumValues.INT_ZERO; j < transformProgress.childCount; j++)
        {
            transformProgress.GetChild(j).gameObject.SetActive(false);
        }
        for (int i = num; i > Art_GlobalNumValues.INT_ZERO; i--)
        {
            for (int j = Art_GlobalNumValues.INT_ZERO; j < transformProgress.childCount; j++)
            {
                if (!transformProgress.GetChild(j).gameObject.activeInHierarchy)
                {
                    transformProgress.GetChild(j).gameObject.SetActive(true);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// 播放土地图块更新
    /// </summary>
    /// <param name="transform">土地图块节点</param>
    /// <returns></returns>
    private IEnumerator PlayProgress(Transform transform)
    {
        // The cell turns on and off three times with ZERO_POINT_FIVE_FLOAT between steps, six
        // waits in all, and ends visible.
        transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        transform.gameObject.SetActive(false);
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        transform.gameObject.SetActive(false);
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        transform.gameObject.SetActive(false);
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        transform.gameObject.SetActive(true);
    }

    private IEnumerator PlayUpdateProgressAnim(int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo)
    {
        // play_num counts ranks whose price actually changed and picks the sound. The sound plays
        // before the check, so a rank with no change still plays one chosen by how many earlier
        // ranks changed.
        int play_num = Art_GlobalNumValues.INT_ZERO;
        for (int i = Art_GlobalNumValues.INT_ZERO; i < artRank.Length; i++)
        {
            if (i != Art_GlobalNumValues.INT_ZERO)
            {
                // Ranks are spaced INT_TWO seconds apart; the first plays with no delay.
                yield return new WaitForSeconds(Art_GlobalNumValues.INT_TWO);
            }
            if (play_num == Art_GlobalNumValues.INT_ZERO)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_SeasonEnd_RankOne");
            }
            else if (play_num == Art_GlobalNumValues.INT_ONE)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_SeasonEnd_RankTwo");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_SeasonEnd_RankThree");
            }
            if (artRankData.ContainsKey(artRank[i]))
            {
                // The raise is the new price from artRankInfo, keyed by the type as a string,
                // minus the stored price: new 60 over stored 40 gives +20. artRankInfo must hold
                // every ranked type, or the lookup throws KeyNotFoundException.
                int price = artRankInfo[artRank[i].ToString()] - artRankData[artRank[i]].historyPrice;
                if (price != Art_GlobalNumValues.INT_ZERO)
                {
                    play_num+=Art_GlobalNumValues.INT_ONE;
                    // StartAnim runs on its own and adds the raise to historyPrice after its
                    // delays, so the stored price ends up equal to the artRankInfo value.
                    StartCoroutine(StartAnim(artRank[i], price));
                }
            }
            else
            {
                // For a type with no record, the whole value counts as the raise, and StartAnim
                // creates the entry starting from zero.
                if (artRankInfo[artRank[i].ToString()] != Art_GlobalNumValues.INT_ZERO)
                {
                    play_num+=Art_GlobalNumValues.INT_ONE;
                    StartCoroutine(StartAnim(artRank[i], artRankInfo[artRank[i].ToString()]));
                }
            }
            // The finish callback fires after the last rank has been handled, after a
            // further INT_TWO seconds. It must be set by then.
            if (i == artRank.Length - Art_GlobalNumValues.INT_ONE)
            {
                yield return new WaitForSeconds(Art_GlobalNumValues.INT_TWO);
                this.eventUpdateProgressFinish(playerInfo, artRankInfo, artRank);
                break;
            }
        }
    }

    /// <summary>
    /// 开始播放
    /// </summary>
    /// <param name="sellerType">土地类型</param>
    /// <param name="price">价格</param>
    /// <returns></returns>
    private IEnumerator StartAnim(int sellerType, int price)
    {
        // Moving the row to last sibling draws it above the other rows while it is enlarged.
        proTransform[sellerType].SetAsLastSibling();
        proTransform[sellerType].DOScale(new Vector3(1.5f, 
                                                        1.5f, 
                                                        1.5f), 
                                                        Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        // The row grows, holds INT_ONE seconds from the start of the grow tween, and then shrinks
        // back to normal size.
        yield return new WaitForSeconds(Art_GlobalNumValues.INT_ONE);
        proTransform[sellerType].DOScale(new Vector3(Art_GlobalNumValues.INT_ONE, 
                                                        Art_GlobalNumValues.INT_ONE, 
                                                        Art_GlobalNumValues.INT_ONE), 
                                                        Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        Vector3 endPosition = proTransform[sellerType].transform.position;
        GameObject goldnum = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_GoldNum);
        Transform cvs = GameObject.Find("Canvas").transform;
        // The scale and world position are set before SetParent, which keeps world transform by
        // default, so the label ends at its prefab scale relative to the canvas and sits over the
        // row.
        goldnum.transform.localScale = new Vector3(goldnum.transform.localScale.x * cvs.localScale.x,
                                                    goldnum.transform.localScale.y * cvs.localScale.y,
                                                    goldnum.transform.localScale.z * cvs.localScale.z);
        goldnum.transform.position = endPosition;
        goldnum.transform.SetParent(cvs);
        Text textNum = goldnum.transform.Find("TextGoldNum").GetComponent<Text>();
        textNum.text = string.Format("+{0}W", price);
        // The label rises 80 units scaled by the canvas height and is destroyed when the move
        // tween completes.
        goldnum.transform.DOMove(new Vector3(endPosition.x,
                                                endPosition.y + (80f * cvs.localScale.y), 
                                                endPosition.z), 
                                                Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT).OnComplete(()=> 
                                                                                                        {
                                                                                                            Destroy(goldnum);
                                                                                                        });
        yield return new WaitForSeconds(Art_GlobalNumValues.ZERO_POINT_FIVE_FLOAT);
        Text textPrice = proTransform[sellerType].transform.Find("TextPrice").GetComponent<Text>();
        // The entry is created if missing so that the addition below has a record to update.
        if (!artRankData.ContainsKey(sellerType))
        {
            artRankData.Add(sellerType, new TableCardInfo());
        }
        artRankData[sellerType].historyPrice += price;
        textPrice.text = string.Format("{0}W", artRankData[sellerType].historyPrice);
    }
}
