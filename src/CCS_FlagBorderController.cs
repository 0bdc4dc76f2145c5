/*
 * Turns a click on a flag spot into placing a flag. A press clears bMouseExit and leaving the
 * collider sets it. The release places the flag through the parent CCS_TileController only if the
 * pointer stayed on the spot, the local player may act and the pointer is not over UI.
 */
using UnityEngine;

//地块上可放旗子的位置框，记录该位置的旗子数据；点选后在此处放旗子
public class CCS_FlagBorderController : MonoBehaviour
{
    /// <summary>
    /// Flag position data for this spot, used when the flag is placed here.
    /// </summary>
    public CCS_FlagData flagData;

    bool bMouseExit;

    void OnMouseExit()
    {
        bMouseExit = true;
    }

    void OnMouseDown()
    {
        bMouseExit = false;
    }

    void OnMouseUp()
    {
        if (!CCS_Data.Instance().netControllClickable)
        {
            return;
        }
        if (CCS_Data.Instance().IsPointerOverUI())
        {
            return;
        }
        if (bMouseExit)
        {
            return;
        }

        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            GameObject goTutorial = GameObject.Find("/Canvas/Tutorial");
            if (null != goTutorial)
            {
                goTutorial.GetComponent<CCS_Tutorial>().GoNextStep(7);
            }
        }
        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_flag);
        transform.parent.GetComponent<CCS_TileController>().PlaceFlag(transform);
    }
}
