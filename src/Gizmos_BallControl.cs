using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 球: one marble on the table or in a player's stock. ball is its colour, from 1.
/// </summary>
public class Gizmos_BallControl : MonoBehaviour
{
    public Image ballImage;

    [HideInInspector]
    public int ball;

    public Action<Gizmos_BallControl> callback_click;

    public void Btn_Click()
    {
        if (callback_click != null)
        {
            callback_click(this);
        }
    }
}
