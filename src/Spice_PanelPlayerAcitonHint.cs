using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hint shown while another player acts: nickname and what the player is doing.
/// </summary>
public class Spice_PanelPlayerAcitonHint : MonoBehaviour
{
    [SerializeField]
    private Text textNickName;
    [SerializeField]
    private Text textAction;

    public void ShowAction(string nickName, string action)
    {
        textNickName.text = nickName;
        textAction.text = action;
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
