using UnityEngine;

//UI控制器的基类
public class UIControllerBase : MonoBehaviour
{
}
