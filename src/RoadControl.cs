/*
 * Represents a road slot between two build points, with lists of neighbouring roads on each side.
 * It forwards taps to clickRoadCallback and toggles a highlight tag. playerSeat starts at -1, and
 * ResetRoadControl sets it back to -1 and destroys the token at child 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadControl : MonoBehaviour
{
    /// <summary>
    /// -1 is the value a fresh or reset road holds.
    /// </summary>
    public int playerSeat = -1;
    public BuildControl leftBuildControl;
    public BuildControl rightBuildControl;
    public List<RoadControl> leftRoadControls = new List<RoadControl>();
    public List<RoadControl> rightRoadControls = new List<RoadControl>();

    public float rotateAngle;
    public ChooseTagControl HightlightTagControl;
    public System.Action<RoadControl> clickRoadCallback;

    public void ClickRoad()
    {
        // With no callback set, a tap does nothing.
        if (this.clickRoadCallback != null)
        {
            this.clickRoadCallback(this);
        }
    }

    public void ResetRoadControl()
    {
        this.playerSeat = -1;//刷新数值
        if (this.transform.childCount > 0)
        {
            //删除原有token
            Destroy(this.transform.GetChild(0).gameObject);
        }


    }

    public void ShowTag(bool toLight)
    {
        if (toLight)
        {
            this.HightlightTagControl.gameObject.SetActive(true);
            // Roads scale their tag to 0.9, where tiles use 0.8.
            this.HightlightTagControl.DoTagScale(0.9f);
        }
        else
        {
            this.HightlightTagControl.gameObject.SetActive(false);
            this.HightlightTagControl.MoveTagScale();
        } 
    }
}
