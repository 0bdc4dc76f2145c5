using UnityEngine;
using DG.Tweening;

public class MrJack_InnocentRoleCard : MonoBehaviour {
    public ChessUnitKind chessUnitKind;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Shows the face and blocks further clicks on the whole list, so only one card can be drawn
    /// per phase.
    /// </summary>
    public void BackCardChoosed(){
        GameObject front =  transform.Find("front").gameObject;
        GameObject back =  transform.Find("back").gameObject;
        front.SetActive(true);
        back.SetActive(false);
        transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
