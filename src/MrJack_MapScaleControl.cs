/*
 * Pans and pinch-zooms the map from touch input. This only happens on frames with at least one
 * touch while the main UI's PanelMask is inactive. One finger moves this transform, and two
 * fingers change map_root's scale within 1 to 2. Panning is clamped to a rectangle with
 * half-extents of 447 and 375 times the distance of the scale from 1, so at scale 1 the map cannot
 * move. UpdateEditorControl gives arrow-key panning and W/S zoom steps of 0.2, but Update here
 * does not call it. ResetMap returns map_root to scale one at the origin.
 */
using UnityEngine;
/// <summary>
/// 地图缩放和拖动的脚本
/// </summary>
public class MrJack_MapScaleControl : MonoBehaviour
{
	float lastDistance;//上一次的距离
	float twoTouchDistance;//两个手指头之间的距离
	public RectTransform map_root;//地图缩放的最外层父物体
	Vector2 firstTouch=Vector2.zero;//第一个手指头
	Vector2 secondTouch=Vector2.zero;//第二个手指头
	/// <summary>
	/// Set when the second finger lands and cleared when it lifts. Pinch scaling runs only while it
	/// is true.
	/// </summary>
	bool isTwoTouch;//用来判断第二个手指头是否为刚刚按下
	public float speed = 1f;//地图拖动的速度

	// Use this for initialization
	void Start()
	{
		Input.multiTouchEnabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.touchCount <= 0)//如果手机屏幕上没有手指头直接返回
		{
			return;
		}
        MapControl();
	}

    /// <summary>
	/// 安卓发布版本地图控制
	/// </summary>
	void MapControl()
    {
        if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            if (Input.touchCount == 1)
            {
                //单指移动
                Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;
                // Translate uses the touch's screen-pixel delta times speed, in world space,
                // before the local clamp below.
                transform.Translate(deltaPosition.x * speed, deltaPosition.y * speed, 0);
                // Bounds follow map_root's zoom. Example: at scale 1.5, x is kept in [-223.5,
                // 223.5] and y in [-187.5, 187.5].
                transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -447 * Mathf.Abs(1 - map_root.localScale.x), 447 * Mathf.Abs(1 - map_root.localScale.x)),           //本该的移动范围
                    Mathf.Clamp(transform.localPosition.y, -375 * Mathf.Abs(1 - map_root.localScale.y), 375 * Mathf.Abs(1 - map_root.localScale.y)),
                    transform.localPosition.z);
            }
            else if (Input.touchCount > 1)//如果手指头的数量大于一个那么认为是在操作缩放
            {
                // The baseline distance is taken as the second finger lands, so the first pinch
                // frame adds nothing and the map does not jump.
                if (Input.GetTouch(1).phase == TouchPhase.Began)//判断第二个手指头是否为刚刚按下
                {
                    isTwoTouch = true;
                    firstTouch = Input.touches[0].position;//获取第一个手指头的位置
                    secondTouch = Input.touches[1].position;//获取第二个手指头的位置
                    lastDistance = Vector2.Distance(firstTouch, secondTouch);//获取上次手指头之间的距离
                }
                if (isTwoTouch)
                {
                    firstTouch = Input.touches[0].position;//获取第一个手指头的位置
                    secondTouch = Input.touches[1].position;//获取第二个手指头的位置
                    twoTouchDistance = Vector2.Distance(firstTouch, secondTouch);//获取此次手指头之间的距离
                    Vector3 temp = new Vector3(map_root.localScale.x, map_root.localScale.y, 1);//缩放范围
                    // Each 100 pixels of change in finger spread moves the scale by 1. Example: a
                    // spread going from 200 to 250 adds 0.5, so 1.2 becomes 1.7, and the clamp
                    // then keeps the result in 1 to 2.
                    float value = (twoTouchDistance - lastDistance) / 100;
                    Vector3 deltaVector = new Vector3(value, value, 0);
                    map_root.localScale = temp + deltaVector;
                    map_root.localScale = new Vector3(Mathf.Clamp(map_root.localScale.x, 1f, 2f),      //范围大小 变化范围
                        Mathf.Clamp(map_root.localScale.y, 1f, 2f), 1);//clamp进行数值的限定

                    // Storing this frame's distance makes each frame scale by its own change only,
                    // not by the total since the pinch began.
                    lastDistance = twoTouchDistance;
                }
                // Only the second finger ending resets the pinch. Lifting the first finger leaves
                // isTwoTouch as it was.
                if (Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    isTwoTouch = false;
                    firstTouch = Vector2.zero;
                    secondTouch = Vector2.zero;
                }
            }
        }
    }

    /// <summary>
    /// 电脑编辑器 地图控制
    /// </summary>
    void UpdateEditorControl()
	{
		// |||||||||||||||||||||||||||||||||||||||||
		//         电脑编译器上使用的控制地图         ||
		// |||||||||||||||||||||||||||||||||||||||||
		if (Input.GetKey(KeyCode.RightArrow))
		{
            transform.Translate(Vector3.right * speed);
            LimitToRectangle();
        }
		if (Input.GetKey(KeyCode.LeftArrow))
		{
            transform.Translate(Vector3.right * -speed);
            LimitToRectangle();
        }
		if (Input.GetKey(KeyCode.UpArrow))
		{
			transform.Translate(Vector3.up * speed);
            LimitToRectangle();
        }
		if (Input.GetKey(KeyCode.DownArrow))
		{
            transform.Translate(Vector3.up * -speed);
            LimitToRectangle();

        }
        // **_**_**_**_**_**_**_**_**_**_**_**_**_**_**_**_**_**_
        //               电脑编译上的缩放代码                  *
        // **_**_**_**_**_**_**_**_**_**_**_**_**_**_**_**_**_**_
        if (Input.GetKeyDown(KeyCode.W))//放大
        {
			Vector3 temp = new Vector3(map_root.localScale.x, map_root.localScale.y, 1);
			// The addition makes z equal 2, but the next line rebuilds the scale with z set back
			// to 1.
			map_root.localScale = temp + new Vector3(0.2f, 0.2f, 1f);
			map_root.localScale = new Vector3(Mathf.Clamp(map_root.localScale.x, 1f, 2f),      //大小
					Mathf.Clamp(map_root.localScale.y, 1f, 2f), 1);//clamp进行数值的限定
		}

		if (Input.GetKeyDown(KeyCode.S))//缩小
		{
			Vector3 temp = new Vector3(map_root.localScale.x, map_root.localScale.y, 1);
			map_root.localScale = temp + new Vector3(-0.2f, -0.2f, 1f);
			map_root.localScale = new Vector3(Mathf.Clamp(map_root.localScale.x, 1f, 2f),      //大小
					Mathf.Clamp(map_root.localScale.y, 1f, 2f), 1);//clamp进行数值的限定
		}
	}

    //local控制 移动控制
    void LimitToRectangle()
    {
        // These are the same zoom-dependent bounds as touch panning, applied after each arrow-key
        // step.
        transform.localPosition = new Vector3(Mathf.Clamp(transform.localPosition.x, -447 * Mathf.Abs(1 - map_root.localScale.x), 447 * Mathf.Abs(1 - map_root.localScale.x)),           //本该的移动范围
                    Mathf.Clamp(transform.localPosition.y, -375 * Mathf.Abs(1 - map_root.localScale.y), 375 * Mathf.Abs(1 - map_root.localScale.y)),
                    transform.localPosition.z);
    }

    public void ResetMap()
    {
        map_root.localScale = Vector3.one;
        map_root.localPosition = Vector3.zero;
    }
}
