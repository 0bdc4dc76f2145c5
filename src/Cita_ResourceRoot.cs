using UnityEngine;

/// <summary>
/// Prefab references assigned in the inspector. A field left unassigned stays null.
/// </summary>
public class Cita_ResourceRoot : MonoBehaviour
{
    public GameObject prefab_AudioManager;

    //文本
    public GameObject prefab_AnimScoreRise; // 得分动画

    //卡牌
    public GameObject prefab_HandCard;
    public GameObject prefab_AnimCardSplode; // 卡牌分解

    //动画
    public GameObject prefab_AnimHeroSteal; // 英雄盗窃动画
    public GameObject prefab_AnimCard; // 英雄对抗牌
    public GameObject prefab_AnimCoin; // 金币
    public GameObject prefab_AnimCardBack; // 英雄牌背
    public GameObject prefab_AnimCrown; // 获胜的王冠
    public GameObject prefab_ImageHeroCard; // 英雄牌板, 与之配套的就是动画器（挂在prefeb上)
    public GameObject prefab_AnimHero; // 英雄的暗杀盗窃动画
    public GameObject prefab_AnimCardBackStack; // 牌堆
    public GameObject prefab_Cita_Robot; // robotController
}
