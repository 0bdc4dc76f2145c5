/*
 * Keeps the ready-pile indicator in step with a player's ready card count: the pile image, a
 * number sprite, and a count image. Each method acts only for the local player or the watched
 * user. The number sprite is NumberSprites indexed by the count, so that array needs an entry for
 * every count shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dominion_ReadyController : MonoBehaviour
{
    public Transform NumImage;
    public Transform countImage;

    private Dominion_GameProcedure pro;

    private void Awake()
    {
        // Takes the procedure component from the object named "Canvas"; the sprite lookups below
        // depend on it.
        pro = GameObject.Find("Canvas").GetComponent<Dominion_GameProcedure>();
    }

    private void Start()
    {
        
    }
    /// <summary>
    /// Shows the pile image but hides the number and count until a later update sets them.
    /// </summary>
    public void BeforeChangeReadyCard(int userid)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            this.gameObject.transform.Find("Image").gameObject.SetActive(true);
            NumImage.gameObject.SetActive(false);
           countImage.gameObject.SetActive(false);
        }
    }

    public void ChangeReadyCardRoot(int userid)
    {
       

        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            PlayerData playerdata = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);

            // A missing player leaves the indicator unchanged.
            if (playerdata == null)
            {
                return;
            }
            // An empty pile hides the image, number and count, and resets the sprite to entry 0.
            if (playerdata.readyCardList.Count == 0)
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[0];
                NumImage.gameObject.SetActive(false);
                countImage.gameObject.SetActive(false);
                this.gameObject.transform.Find("Image").gameObject.SetActive(false);
            }
            else 
            {
                this.gameObject.transform.Find("Image").gameObject.SetActive(true);
                NumImage.gameObject.SetActive(true);
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[playerdata.readyCardList.Count];
                countImage.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows one more than the stored count: an empty list shows sprite 1 and three cards show
    /// sprite 4. The player data must exist, since it is used without a null check.
    /// </summary>
    public void GetCardChangeReadyCard(int userid)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            PlayerData playerdata = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);

            if (playerdata.readyCardList.Count == 0)
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[1];
            }
            else
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[playerdata.readyCardList.Count + 1];
            }
            this.gameObject.transform.Find("Image").gameObject.SetActive(true);
            NumImage.gameObject.SetActive(true);
            countImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as ChangeReadyCardRoot, but it uses the count passed in instead of reading the player
    /// data.
    /// </summary>
    public void LibraryChangeReadyCardRoot(int userid, int count)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            if (count == 0)
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[0];
                NumImage.gameObject.SetActive(false);
                countImage.gameObject.SetActive(false);
                this.gameObject.transform.Find("Image").gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.transform.Find("Image").gameObject.SetActive(true);
                NumImage.gameObject.SetActive(true);
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[count];
                countImage.gameObject.SetActive(true);
            }
        }
    }
}
