/*
 * Scrolls notice text leftwards by cloning goText, and on Start shows the system notification if
 * no notice has been shown yet. When a scroll ends, it sets the ready flag on netLoudspeaker
 * picked by this object's name, then destroys the clone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotificationAnimation : MonoBehaviour
{
    [HideInInspector]
    public static bool isShowLoudspeaker = false;

    [SerializeField]
    private GameObject goText;

    private void Start()
    {
        if (!isShowLoudspeaker && !string.IsNullOrEmpty(NetManager.Instance().systemConfigData.notification))
        {
            ShowMsg(NetManager.Instance().systemConfigData.notification, 1f);
        }
    }

    public Tweener ShowMsg(string msg, float timeScale)
    {
        isShowLoudspeaker = true;
        // 大厅的小喇叭和游戏内的小喇叭共用了该代码，所以这里需要自己存储一份
        var msgValue = msg;
        var go = Instantiate(goText, goText.transform.position, goText.transform.rotation, goText.transform.parent);
        go.GetComponent<Text>().text = msgValue;
        go.SetActive(true);

        var length1 = GetComponent<RectTransform>().rect.width;
        var length2 = go.GetComponent<Text>().preferredWidth;

        // Distance is the mask width plus the text width, and duration divides it by 60. Example:
        // 600 + 300 = 900 gives 15 seconds, or 7.5 with timeScale 2.
        var t = go.transform.DOLocalMoveX(goText.transform.localPosition.x - length1 - length2, (length2 + length1) / 60).SetEase(Ease.Linear).
            OnComplete(() =>
            {
                var netLoudspeaker = NetManager.Instance().netLoudspeaker;
                // Other object names set no flag, but the clone is still destroyed.
                switch (transform.name)
                {
                    case "MaskEn":
                        netLoudspeaker.EnLouderReady = true;
                        break;
                    case "MaskFi":
                        netLoudspeaker.FiLouderReady = true;
                        break;
                    case "NotificationHall":
                        netLoudspeaker.HallLouderReady = true;
                        break;
                    case "NotificationRoom":
                        netLoudspeaker.RoomLouderReady = true;
                        break;
                }
                Destroy(go);
            });
        t.timeScale = timeScale;
        return t;
    }
}
