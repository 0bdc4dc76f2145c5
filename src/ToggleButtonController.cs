using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that works as an on/off switch: isOn picks which of the two sprites it shows. A click
/// on its Button calls ToggleButtonClick; the owner decides through the callback whether the
/// switch flips.
/// </summary>
public class ToggleButtonController : MonoBehaviour
{
    public bool isOn = true;

    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;

    //点击按钮时调用，由使用者决定是否切换图片
    public System.Action _toggleButtonClickCallBack;

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(ToggleButtonClick);
        }
    }

    public void ToggleButtonClick()
    {
        if (_toggleButtonClickCallBack != null)
        {
            _toggleButtonClickCallBack();
        }
    }

    /// <summary>
    /// 切换开关状态并更换按钮图片
    /// </summary>
    public void ChangeButtonImage()
    {
        isOn = !isOn;
        GetComponent<Image>().sprite = isOn ? onSprite : offSprite;
    }
}
