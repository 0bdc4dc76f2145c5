/*
 * Shows a short identity message in a popup panel that animates in, holds, fades and then destroys
 * itself. Instance lazily creates the panel through the main UI controller on the popup tip layer,
 * and ShowMsg drives the rest of that panel's life.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MrJack_ShowIdentityPanelController : MonoBehaviour {
    public static MrJack_ShowIdentityPanelController _instance = null;
    public static readonly object _lockHelper = new object();

    public Text _identityTxt;

    public static MrJack_ShowIdentityPanelController Instance{
        get{
            if (_instance == null)
            {
                lock(_lockHelper)//加上线程锁,防止多个进程(线程)同时创建同一个
                {
                    // The second null check inside the lock stops two callers that both passed the
                    // first check from creating two panels.
                    if (_instance == null)
                    {
                        GameObject go = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_PopupTip, "ShowIdentityPanel", 0);
                        _instance = go.GetComponent<MrJack_ShowIdentityPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if(_identityTxt == null){
            _identityTxt = transform.Find("IdentityTxt").GetComponent<Text>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowMsg(string msg, float timeDelay){
        _identityTxt.text = msg;
        // SetUpdate(true) runs each tween on unscaled time, so the sequence still plays while
        // Time.timeScale is zero.
        transform.DOLocalMove(new Vector3(-38,140,0),0.4f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(
            ()=>{
                // Moving to the position already reached changes nothing visible; it only waits
                // timeDelay seconds before the fade.
                transform.DOLocalMove(new Vector3(-38,140,0),timeDelay).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(
                    ()=>{
                        GetComponent<Image>().DOFade(0,1).SetUpdate(true).SetEase(Ease.Linear).OnComplete(
                            ()=>{
                                // Once destroyed, Unity's null comparison treats _instance as
                                // null, so the next Instance call builds a new panel.
                                Destroy(gameObject);
                            }
                        );
                        _identityTxt.DOFade(0,1).SetUpdate(true).SetEase(Ease.Linear); 
                    }
                );
            }
        );
    }
}
