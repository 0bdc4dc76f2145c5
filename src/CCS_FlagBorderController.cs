using UnityEngine;

//地块上可放旗子的位置框，记录该位置的旗子数据
public class CCS_FlagBorderController : MonoBehaviour
{
    public CCS_FlagData flagData;
}
