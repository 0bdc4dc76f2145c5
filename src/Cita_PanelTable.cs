/*
 * Drives the table of hero cards, where card index i belongs to hero id i+1, plus the face-down
 * and face-up discarded hero slots and the kill and steal markers. The killed, stolen and current
 * hero ids use -1 for none. UpdateKilledHero and UpdateStealedHero store an id and redraw through
 * UpdateTableHero. Animations are helper objects handed this panel and the target card. The kill
 * and first steal animations play only after PlayAnimTableHero has set a current hero. InitView
 * records card positions that ResetTableHero later reads back, so InitView must run first.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelTable : MonoBehaviour
{
    public Image[] abandonHeroDown;//被弃置的英雄背面   下面的（本人不知道他离开了什么）
    public Image[] abandonHeroUp;//被弃置的英雄正面   上面的（本人不知道他离开了什么）
    public Cita_ScrollHeros scrollHeros;
    public GameObject[] objectHeroCards;//桌布的英雄集合
    /// <summary>
    /// Set by PlayAnimTableHero and cleared by ResetTableHero; while -1, the kill and first steal
    /// animations do nothing.
    /// </summary>
    int currentHeroId = -1;
    int killedHeroid = -1;//被仇杀的英雄
    int stealedHeroid = -1;//被偷的英雄


    Image[] imageBorders;
    GameObject objectAnimHeroKill;

    /// <summary>
    /// Null until InitView runs SaveTableHeroOriginState; ResetTableHero reads it by card index.
    /// </summary>
    List<OriginCardState> originCardStateList;
    // Start is called before the first frame update
    void Start()
    {
        imageBorders = new Image[objectHeroCards.Length];
        for (int i = 0; i < objectHeroCards.Length; i++)
        {
            imageBorders[i] = objectHeroCards[i].transform.Find("Border").GetComponent<Image>();
        }
        // Cards stay hidden until PlayAnimTableHero or UpdateCurrentHero shows them.
        SetHerosVisible(false);
    }

    public void InitView()
    {
        foreach (Image item in abandonHeroUp)
        {
            item.gameObject.SetActive(false);
        }
        foreach (Image item in abandonHeroDown)
        {
            item.gameObject.SetActive(false);
        }
        foreach (GameObject item in objectHeroCards)
        {
            //除了牌的点出效果，其余的都重置了
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.Find("kill").gameObject.SetActive(false);
            item.transform.Find("nomoney").gameObject.SetActive(false);
        }
        killedHeroid = -1;
        stealedHeroid = -1;
        // Captures the laid-out positions now so ResetTableHero can move cards back after
        // animations shift them.
        SaveTableHeroOriginState();
        scrollHeros.Init(null);
    }

    //更新弃置英雄 （直接展示出来）
    public void UpdateAbandonHero()
    {
        Cita_TableData tableData = Cita_Game.Instance().GetTableData();
        if (tableData != null)
        {
            // Only a count of hidden roles is shown, capped by the slot count: 3 hidden roles with
            // 2 slots shows 2 backs.
            for (int i = 0; i < tableData.hideHeroRoles.Count && i < abandonHeroDown.Length; i++)
            {
                abandonHeroDown[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < tableData.showHeroRoles.Count; i++)
            {
                abandonHeroUp[i].sprite = Cita_SpriteManager.Instance().GetHeroSprite(tableData.showHeroRoles[i]);
                abandonHeroUp[i].gameObject.SetActive(true);
                // Each face-up role is a hero id whose table card is greyed. Role 4 tints
                // objectHeroCards[3]. Neither InitView nor ResetTableHero undoes this tint.
                objectHeroCards[tableData.showHeroRoles[i] - 1].GetComponent<Image>().color = new Color32(177, 177, 177, 187);
            }
        }
    }

    public void UpdateTableHero()
    {
        for (int i = 0; i < objectHeroCards.Length; i++)
        {
            // The kill marker takes priority when both ids match the same card. In the kill or
            // steal branch the other marker is left as it was.
            if(killedHeroid == i + 1)
            {
                objectHeroCards[i].transform.Find("kill").gameObject.SetActive(true);
            }
            else if(stealedHeroid == i+1)
            {
                objectHeroCards[i].transform.Find("nomoney").gameObject.SetActive(true);
            }
            else
            {
                objectHeroCards[i].transform.Find("kill").gameObject.SetActive(false);
                objectHeroCards[i].transform.Find("nomoney").gameObject.SetActive(false);
            }
        }
    }

    //隐藏被弃置的英雄
    public void HideAbandonHero()
    {
        for (int i = 0; i < abandonHeroDown.Length; i++)
        {
            abandonHeroDown[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < abandonHeroUp.Length; i++)
        {
            abandonHeroUp[i].gameObject.SetActive(false);
        }
    }


    //桌布英雄退出特效
    public void PlayAnimTableHero(int nextHeroId, Cita_ScrollHeros.EventOnAnimFinish onAnimFinish)
    {
        SetHerosVisible(true);
        scrollHeros.PlayAnimSwitch(nextHeroId, onAnimFinish);
        // Recorded after starting the switch animation, which enables the kill and first steal
        // animations.
        currentHeroId = nextHeroId;
    }

    //桌布暗杀特效
    public void PlayAnimTableHeroKill(int targetHeroId, Cita_AnimHerosKill.EventOnAnimFinish onAnimFinish)
    {
        // With no current hero nothing plays and onAnimFinish is never called; targetHeroId is
        // 1-based, so 1 picks objectHeroCards[0].
        if (currentHeroId != -1)
        {
            Cita_AnimHerosKill cita_AnimHerosKill = new Cita_AnimHerosKill(this, targetHeroId, objectHeroCards[targetHeroId-1], onAnimFinish);
            cita_AnimHerosKill.Play();
        }
    }

    //桌布盗窃特效1
    public void PlayAnimTableHeroSteal_1(int targetHeroId, Cita_AnimHeroSteal1.EventOnAnimFinish onAnimFinish)
    {
        if (currentHeroId != -1)
        {
            Cita_AnimHeroSteal1 cita_AnimHeroSteal = new Cita_AnimHeroSteal1(this, targetHeroId, objectHeroCards[targetHeroId-1], onAnimFinish);
            cita_AnimHeroSteal.Play();
        }
    }

    //桌布盗窃特效2
    public void PlayAnimTableHeroSteal_2(int targetHeroId, Cita_AnimHeroSteal2.EventOnAnimFinish onAnimFinish)
    {
        // Unlike the first steal animation, this one plays whether or not a current hero is set.
        Cita_AnimHeroSteal2 cita_AnimHeroSteal = new Cita_AnimHeroSteal2(this, objectHeroCards[targetHeroId - 1], targetHeroId, onAnimFinish);
        cita_AnimHeroSteal.Play();
    }

    public void PlayAnimTableHeroMagic(Transform transPlayer1, Transform transPlayer2,
                                      Transform transPlace1, Transform transPlace2,
                                      GameObject objectHandcards1, GameObject objectHandcards2,
                                      Cita_AnimHeroActionMagic.EventOnAnimFinish onAnimFinish)
    {
        Cita_AnimHeroActionMagic animHeroActionMagic = new Cita_AnimHeroActionMagic(this, transPlayer1, transPlayer2, transPlace1, transPlace2,
                                            objectHandcards1, objectHandcards2, onAnimFinish);

        animHeroActionMagic.Play();
    }


    public void UpdateKilledHero(int heroid)
    {
        killedHeroid = heroid;//仇杀的英雄id
        UpdateTableHero();
    }

    public void UpdateStealedHero(int heroid)
    {
        stealedHeroid = heroid;//被偷的英雄Id
        UpdateTableHero();
    }

    public void UpdateCurrentHero(int heroid)
    {
        // Shows the cards and forwards the id to scrollHeros; currentHeroId is not changed here.
        SetHerosVisible(true);//此次可以点击
        scrollHeros.UpdateCurrentHero(heroid);//点击的英雄id 为这个

    }


    public void SetHerosVisible(bool visible)//设置hero牌是否显示，、
    {
        if (objectHeroCards != null)
        {
            foreach (GameObject item in objectHeroCards)
            {
                item.SetActive(visible);
            }
        }


    }

    public void DestroyAnimTableHeroKill() {
        Destroy(objectAnimHeroKill);
    }

    public void SaveTableHeroOriginState()
    {
        // Rebuilt on each call, one entry per card in array order. Width and height are stored,
        // but ResetTableHero reads only the position.
        originCardStateList = new List<OriginCardState >();
        if (objectHeroCards != null)
        {
            for (int i = 0; i < objectHeroCards.Length; i++)
            {
                float cardWidth = objectHeroCards[i].GetComponent<RectTransform>().rect.width;
                float cardHeight = objectHeroCards[i].GetComponent<RectTransform>().rect.height;
                Vector3 cardScale = Vector3.one;
                OriginCardState originCardState = new OriginCardState();
                originCardState.width = cardWidth;
                originCardState.height = cardHeight;
                originCardState.postion = objectHeroCards[i].transform.localPosition;
                originCardStateList.Add(originCardState);
            }
        }
    }

    public int GetCurrentHeroId()
    {
        return currentHeroId;
    }

    public void ResetTableHero()
    {
        //隐藏掉桌布的牌
        SetHerosVisible(false);

        //复位
        if (objectHeroCards != null)
        {
            for (int i = 0; i < objectHeroCards.Length; i++)
            {
                // Requires originCardStateList to hold an entry for every card; before InitView
                // the list is null and this line throws.
                objectHeroCards[i].transform.localPosition = originCardStateList[i].postion;
            }
        }
        // All three ids return to -1, so the next kill or first steal animation waits for another
        // PlayAnimTableHero.
        currentHeroId = -1;
        killedHeroid = -1;
        stealedHeroid = -1;
    }


    public Image GetUnVisbleAbandonHeroImage()
    {
        Image image = null;
        foreach (Image item in abandonHeroDown)
        {
            // activeInHierarchy is also false under an inactive parent. Returns the first slot not
            // shown, or null when every face-down slot is in use.
            if (!item.gameObject.activeInHierarchy)
            {
                image = item;
                break;
            }
        }
        return image;
    }


    public class OriginCardState
    {
        public float width;
        public float height;
        /// <summary>
        /// Overwritten in SaveTableHeroOriginState.
        /// </summary>
        public Vector3 postion = Vector3.one;

    }
}
