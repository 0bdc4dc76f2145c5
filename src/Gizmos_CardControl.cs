using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 卡牌: card face, type and skill icons, price and score stars. cardFrom tells where the card
/// lies (Gizmos_PlayerActionCardFrom) and showCardIndex its slot there.
/// </summary>
public class Gizmos_CardControl : MonoBehaviour
{
    public Image cardImage;
    public Image typeImage;
    public Image skillImage;
    public Image numImage;
    public List<GameObject> stars;
    public GameObject bg_hightlight;

    [HideInInspector]
    public Gizmos_CardBean cardBean;
    [HideInInspector]
    public int cardFrom;
    [HideInInspector]
    public int showCardIndex;

    public Action<Gizmos_CardControl> callback_click;

    public void Btn_Click()
    {
        if (callback_click != null)
        {
            callback_click(this);
        }
    }
}
