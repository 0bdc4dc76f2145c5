/*
 * Represents a board tile with its number and resource type. It forwards taps to
 * clickBuildCallback with itself as the argument and toggles a highlight tag. ResetPiceControl
 * clears the number and removes the token held as child 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class PiceCoontrol : MonoBehaviour
{
    public int num;
    public int resourceType;
    public ChooseTagControl HightlightTagControl;
    public List<BuildControl> buildControls = new List<BuildControl>();
    public System.Action<PiceCoontrol> clickBuildCallback;

    public void ClickPice()
    {
        if (this.clickBuildCallback != null)
        {
            this.clickBuildCallback(this);
        }
    }

    public void ResetPiceControl()
    {
        this.num = 0;//刷新数值
        // Only the first child is destroyed, and Destroy takes effect at the end of the frame.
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
            // Showing activates the tag before calling DoTagScale(0.8f); hiding deactivates it
            // first and then calls MoveTagScale.
            this.HightlightTagControl.DoTagScale(0.8f);
        }
        else
        {
            this.HightlightTagControl.gameObject.SetActive(false);
            this.HightlightTagControl.MoveTagScale();
        }
    }
}
