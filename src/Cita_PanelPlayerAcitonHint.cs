using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hint shown while another player acts: hero name, nickname and what the player is doing.
/// </summary>
public class Cita_PanelPlayerAcitonHint : MonoBehaviour
{
    [SerializeField]
    private Text textHeroName;
    [SerializeField]
    private Text textNickName;
    [SerializeField]
    private Text textAction;

    public void ShowAction(string heroName, string nickName, string action)
    {
        textHeroName.text = heroName;
        textNickName.text = nickName;
        textAction.text = action;
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
