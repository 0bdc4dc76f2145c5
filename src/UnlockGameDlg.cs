/*
 * Popup that offers to unlock a game with gold or with stones. CreatUnlockDlg fills both price
 * areas from GameUnlockCostData, subscribes the two callbacks to the events and parents the dialog
 * under the UI root's popup layer. Each pay button raises its event when a handler is attached and
 * then destroys the dialog; cancel only destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockGameDlg : MonoBehaviour
{
    public delegate void StoneAction();
    public delegate void GoldAction();
    public Text textlebal;
    public Text stoneDiscountPrice;
    public Text stoneDiscount;
    public Text stoneButtonOriginPrice;
    public Text stoneOriginPrice;
    public Text goldDiscountPrice;
    public Text goldDiscount;
    public Text goldButtonOriginPrice;
    public Text goldOriginPrice;

    public GameObject stoneButton;
    public GameObject goldButton;
    public GameObject stoneOriginButton;
    public GameObject goldOriginButton;

    public event StoneAction StoneActions;
    public event GoldAction GoldActions;

    public void OnClick_Stone()
    {
        if (StoneActions != null)
        {
            StoneActions();
        }
        Destroy(this.gameObject);
    }
    public void OnClick_Gold()
    {
        if (GoldActions != null)
        {
            GoldActions();
        }
        Destroy(this.gameObject);
    }

    public void OnClick_Cancel()
    {
        Destroy(this.gameObject);
    }

    internal static void CreatUnlockDlg(GameObject prefab, GameUnlockCostData data, GoldAction goldActionCallback, StoneAction stoneActionCallback)
    {
        GameObject g = GameObject.Instantiate(prefab);
        g.name = "UnlockGameDlg";

        UnlockGameDlg dlg = g.GetComponent<UnlockGameDlg>();
        // A null or empty discountcontent leaves the prefab's label text as it is.
        if (!string.IsNullOrEmpty(data.discountcontent))
        {
            dlg.textlebal.text = data.discountcontent;
        }

        // A discount in [0, 1) counts as a sale. The discount button shows floor(price ×
        // discount), the old price and the rate in tenths: price 100 with discount 0.85 shows 85,
        // 100 and "8.5折". Any value of 1 or above, or below 0, shows only the plain-price button.
        if (data.golddiscount >= 0 && data.golddiscount < 1)
        {
            dlg.goldButton.SetActive(true);
            dlg.goldOriginButton.SetActive(false);
            dlg.goldDiscountPrice.text = Mathf.Floor(data.goldprice * (float)data.golddiscount).ToString();
            dlg.goldButtonOriginPrice.text = data.goldprice.ToString();
            dlg.goldDiscount.text = $"{(data.golddiscount * 10).ToString("0.0")}折";

        }
        else
        {
            dlg.goldButton.SetActive(false);
            dlg.goldOriginButton.SetActive(true);
            dlg.goldOriginPrice.text = data.goldprice.ToString();
        }

        // Stones follow the same rule, decided separately from gold, so one currency can be
        // discounted while the other is not.
        if (data.stonediscount >= 0 && data.stonediscount < 1)
        {
            dlg.stoneButton.SetActive(true);
            dlg.stoneOriginButton.SetActive(false);
            dlg.stoneDiscountPrice.text = Mathf.Floor(data.stoneprice * (float)data.stonediscount).ToString();
            dlg.stoneButtonOriginPrice.text = data.stoneprice.ToString();
            dlg.stoneDiscount.text = $"{(data.stonediscount * 10).ToString("0.0")}折";
        }
        else
        {
            dlg.stoneButton.SetActive(false);
            dlg.stoneOriginButton.SetActive(true);
            dlg.stoneOriginPrice.text = data.stoneprice.ToString();
        }

        // A null callback adds no handler; that button then only closes the dialog.
        dlg.StoneActions += stoneActionCallback;
        dlg.GoldActions += goldActionCallback;
        g.transform.SetParent(UIRootManager.Instance.transPopWindow, false);
    }
}
