using UnityEngine;
using DG.Tweening;

/// <summary>
/// The conflict track on the left. The war flag stands at the conflict indicator: 0 in the
/// middle, positive toward the opponent, one cellHeight a step. The military gold tokens lie on
/// both halves: 0 and 1 (2 and 5 gold) on the opponent's, 2 and 3 on the player's.
/// </summary>
public class Duel_PanelLeftConflict : MonoBehaviour
{
    public delegate void EventAnimFinish();

    public EventAnimFinish eventAnimFinish;

    [SerializeField]
    private Transform warFireFlag;
    [SerializeField]
    private float cellHeight = 30f;
    [SerializeField]
    private GameObject[] goldTokens;

    private const float STEP_TIME = 0.3f;

    private Vector3 FlagPosition(int conflictIndicator)
    {
        return new Vector3(warFireFlag.localPosition.x, conflictIndicator * cellHeight, warFireFlag.localPosition.z);
    }

    public void RefreshPanel(int conflictIndicator)
    {
        warFireFlag.localPosition = FlagPosition(conflictIndicator);
    }

    /// <summary>
    /// Moves the flag step by step from the old place to the new one, then takes away the gold
    /// tokens the move won (militaryGolds: the 2 and the 5) and reports the end.
    /// </summary>
    public void PlayWarFireAnimation(int oldWarFireFlag, int newWarFireFlag, int[] militaryGolds, int playerId)
    {
        RefreshPanel(oldWarFireFlag);
        float time = STEP_TIME * Mathf.Abs(newWarFireFlag - oldWarFireFlag);
        warFireFlag.DOLocalMove(FlagPosition(newWarFireFlag), time).OnComplete(() =>
        {
            int first = newWarFireFlag > 0 ? 0 : 2;
            for (int i = 0; i < 2; i++)
            {
                if (militaryGolds != null && i < militaryGolds.Length && militaryGolds[i] > 0
                    && goldTokens != null && first + i < goldTokens.Length)
                {
                    goldTokens[first + i].SetActive(false);
                }
            }
            if (eventAnimFinish != null)
            {
                eventAnimFinish();
            }
        });
    }
}
