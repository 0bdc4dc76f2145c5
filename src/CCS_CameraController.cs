/*
 * Moves and zooms the orthographic main camera. Each frame it runs one of three modes: a smooth
 * move to a tile, a smooth zoom combined with a move, or free mouse control while bCameraIsON is
 * set. In tutorial mode it does nothing. MoveToTile, ZoomInTile and ZoomOutTile start the move and
 * zoom modes, which return to free control when they reach their target; panning is clamped to the
 * board bounds from the tile manager. The canvas scaler's match setting follows the device
 * orientation.
 */
using UnityEngine;
using UnityEngine.UI;


public class CCS_CameraController : MonoBehaviour {

	private enum CameraStatus
	{
		cs_move,
		cs_zoom,
		cs_fingerTouch,
	}

	/// <summary>
	/// Shared across instances; the flag scoring animation clears it while it plays so the mouse
	/// cannot pan or zoom.
	/// </summary>
	internal static bool bCameraIsON = true;

	/// <summary>
	/// Holds the previous and current pinch direction (1 = spreading, -1 = closing).
	/// </summary>
	private int[] inputDir;

    private const float orthographicSizeSpeed = 0.3f;

	Camera m_camera;
	CCS_TilesMgr m_tilesMgr;

	CameraStatus m_eCameraStatus;

	float m_zoomSpeed;

	float m_moveDampTime;
	float m_zoomDampTime;

	Vector3 m_originPosition;
	Vector3 m_destPostion;
	float m_originSize;
	float m_destSize;
	[HideInInspector]
	public float speed = 5.0f;

    private CanvasScaler canvasScaler;
    private DeviceOrientation deviceOrientation;

	void Awake()
	{
		m_camera = GetComponent<Camera> ();
		GameObject goTileRoot = GameObject.Find("TileRoot");
		m_tilesMgr = goTileRoot.GetComponent<CCS_TilesMgr> ();
		
		m_eCameraStatus = CameraStatus.cs_fingerTouch;
		m_destPostion = new Vector3 ();
		m_originPosition = new Vector3 ();

        Input.multiTouchEnabled = true;
        inputDir = new int[2];

        canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        deviceOrientation = Input.deviceOrientation;
    }

	void Update () {

        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            return;
        }
        // Returns before CheckScreenOrientation as well, so orientation is not tracked in the
        // tutorial.
        if (m_eCameraStatus == CameraStatus.cs_move)
        {
            Move();
        }
        else if( m_eCameraStatus == CameraStatus.cs_zoom )
		{
			Zoom();
		}
		else if ( bCameraIsON )
		{
            MouseControl ();
		}
        CheckScreenOrientation();
	}

    Vector2 oposition1 = new Vector2();
    Vector2 oposition2 = new Vector2();

    void touchControl()
    {
        //选择移动视角
        if (Input.touchCount > 0)
        {
            //如果有一个触点
            if (Input.touchCount == 1)
            {
                //验证，该点是否属性Move
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    // The pan speed scales with zoom: ratio is 1 at size 6.67 and 3 at size 20.01,
                    // and the finger delta is divided by deltaTime.
                    float ratio = m_camera.orthographicSize / 6.67f;
                    transform.Translate(new Vector3(-Input.touches[0].deltaPosition.x / Time.deltaTime * 0.0002f * ratio, -Input.touches[0].deltaPosition.y / Time.deltaTime * 0.0002f * ratio, 0));
                    LimitToRectangle();
                }
            }
            else
            {
                if (Input.touchCount > 1)
                {
                    Vector2 p1 = new Vector2();
                    Vector2 p2 = new Vector2();

                    for (int i = 0; i < 2; i++)
                    {
                        Touch touch = Input.touches[i];
                        // If either finger has just lifted, the method returns before the stored
                        // positions are updated.
                        if (touch.phase == TouchPhase.Ended)
                        {
                            return;
                        }

                        if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
                        {
                            if (i == 0)
                            {
                                p1 = touch.position;
                            }
                            else
                            {
                                p2 = touch.position;
                            }
                        }
                    }

                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        // Distances are truncated to whole pixels before they are compared.
                        int oldTouchDistance = (int)Vector2.Distance(oposition1, oposition2);
                        int newTouchDistance = (int)Vector2.Distance(p1, p2);

                        inputDir[0] = inputDir[1];

                        if (newTouchDistance > oldTouchDistance)
                        {
                            inputDir[1] = 1;
                        }
                        else
                        {
                            inputDir[1] = -1;
                        }

                        // Zoom changes only when two consecutive moved frames agree on direction,
                        // so a single jittery frame does not zoom. Each step changes the size by
                        // 0.3 within the range 6.67 to 20.01.
                        if (inputDir[0] == inputDir[1])
                        {
                            float speed = orthographicSizeSpeed;
                            if (newTouchDistance < oldTouchDistance)
                            {
                                speed = -0.3f;
                            }
                            m_camera.orthographicSize = m_camera.orthographicSize - speed;
                            m_camera.orthographicSize = Mathf.Clamp(m_camera.orthographicSize, 6.67f, 20.01f);
                        }
                    }
                    oposition1 = p1;
                    oposition2 = p2;
                }
            }
        }
    }

    /// <summary>
    /// Within 0.34 units there is nothing to do. The camera keeps its own z and is damped with a
    /// time of 0.15.
    /// </summary>
    public void MoveToTile( CCS_TileController tc )
	{
		if (Vector3.Distance (transform.position, tc.transform.position) < 0.34f)
		{
			return;
		}

		m_eCameraStatus = CameraStatus.cs_move;
		m_moveVelocity = Vector3.zero;
		m_originPosition = transform.position;
		
		//确定目标位置
		m_destPostion = tc.transform.position;
		m_destPostion.z = transform.position.z;

		m_moveDampTime = 0.15f;
	}
		
	/// <summary>
	/// Counts as already zoomed in when the size is within 0.1 of 3. The starting position and size
	/// are saved so ZoomOutTile can return to them.
	/// </summary>
	public void ZoomInTile( CCS_TileController tc )
	{
		//已经放大
		if (Mathf.Abs( m_camera.orthographicSize - 3.0f) < 0.1f)
		{
			return;
		}

		m_eCameraStatus = CameraStatus.cs_zoom;
		m_moveVelocity = Vector3.zero;
		m_originPosition = transform.position;
		m_originSize = m_camera.orthographicSize;
		
		//确定目标位置
		m_destPostion = tc.transform.position;
		m_destPostion.z = transform.position.z;
		m_destSize = 3.0f;


		m_moveDampTime = 0.1f;
		m_zoomDampTime = 0.1f;
	}

	/// <summary>
	/// Returns to the position and size saved by the last ZoomInTile call.
	/// </summary>
	public void ZoomOutTile()
	{
		m_eCameraStatus = CameraStatus.cs_zoom;
		m_moveVelocity = Vector3.zero;

		m_destPostion = m_originPosition;
		m_destSize = m_originSize;
	
		m_moveDampTime = 0.1f;
		m_zoomDampTime = 0.1f;
	}

	Vector3 m_moveVelocity = Vector3.zero;

	void Move()
	{
		// Snaps to the target within 0.1 units and hands control back to free mode.
		transform.position = Vector3.SmoothDamp(transform.position, m_destPostion, ref m_moveVelocity, m_moveDampTime);
		if (Vector3.Distance (transform.position, m_destPostion) < 0.1f) 
		{
			m_eCameraStatus = CameraStatus.cs_fingerTouch;
			transform.position = m_destPostion;
		}
	}

	void Zoom()
	{
		transform.position = Vector3.SmoothDamp(transform.position, m_destPostion, ref m_moveVelocity, m_moveDampTime);
		m_camera.orthographicSize = Mathf.SmoothDamp(m_camera.orthographicSize, m_destSize, ref m_zoomSpeed, m_zoomDampTime);
		// The zoom ends on size alone; the position keeps whatever point the damping had reached.
		if (Mathf.Abs(m_camera.orthographicSize - m_destSize) < 0.01f) 
		{		
			m_eCameraStatus = CameraStatus.cs_fingerTouch;	
			m_camera.orthographicSize = m_destSize;

		}
	}

	void MouseControl()
	{
		float axis;
		float SpeedZoomFactor;

		axis = Input.GetAxis("Mouse ScrollWheel");
		SpeedZoomFactor = 4;

		if (Mathf.Abs(axis) > 0.05f) 
		{     
			// Scrolling up shrinks the size and zooms in: an axis of 0.1 with factor 4 reduces the
			// size by 0.4 before clamping.
			m_camera.orthographicSize = m_camera.orthographicSize - axis * SpeedZoomFactor;
			m_camera.orthographicSize = Mathf.Clamp(m_camera.orthographicSize, 6.67f, 20.01f);
		}

		if (Input.GetAxis("Fire1") > 0.0f)
		{   
			// The ratio is negative so the board follows the drag, and the pan grows with zoom:
			// -0.15 at size 6.67 and -0.3 at size 13.34.
			float ratio = -m_camera.orthographicSize / 6.67f * 0.15f;     
			transform.Translate(Vector3.right * Input.GetAxis("Mouse X") * ratio);
			transform.Translate(Vector3.up * Input.GetAxis("Mouse Y") * ratio);
			LimitToRectangle();
		}

		if (Input.GetKeyUp(KeyCode.Space))
		{
			// Space returns the camera to local position (0, 0, -10).
			transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		}
	}

	void LimitToRectangle()
	{
		Vector2 min = m_tilesMgr.GetMapRangeMin();
		Vector2 max = m_tilesMgr.GetMapRangeMax();

		// The offsets are half-view sizes at the base size 6.67, scaled by the current zoom.
		float ratio = m_camera.orthographicSize / 6.67f;

		float offsetX = 3.75f * ratio;
		float offsetY = 5.67f * ratio;

		min.x = offsetX + min.x;
		min.y = offsetY + min.y;
		max.x -= offsetX;
		max.y -= offsetY;

		// Min and Max handle a board narrower than the view, where the shrunken range inverts. For
		// example, at size 6.67 with x from -2.72 to 2.72, min.x becomes 1.03 and max.x becomes
		// -1.03, so x is clamped to -2.905..2.905 after the half-offset margin of 1.875.
		transform.position = new Vector3(
			Mathf.Clamp( transform.position.x, Mathf.Min(min.x, max.x) - offsetX*0.5f, Mathf.Max(min.x, max.x) + offsetX*0.5f),
			Mathf.Clamp( transform.position.y, Mathf.Min(min.y, max.y) - offsetY*0.5f, Mathf.Max(min.y, max.y) + offsetY*0.5f),
			transform.position.z
			);
	}

    //屏幕方向坚持
    private void CheckScreenOrientation()
    {
        // Compared with the orientation read in Awake. Flat or unknown orientations leave the
        // scaler unchanged; portrait matches width (0) and landscape matches height (1).
        if (Input.deviceOrientation == this.deviceOrientation)
            return;
        switch (Input.deviceOrientation)
        {
            case DeviceOrientation.Unknown:
            case DeviceOrientation.FaceUp:
            case DeviceOrientation.FaceDown:
                break;
            case DeviceOrientation.Portrait:
            case DeviceOrientation.PortraitUpsideDown:
                canvasScaler.matchWidthOrHeight = 0;
                break;
            case DeviceOrientation.LandscapeLeft:
            case DeviceOrientation.LandscapeRight:
                canvasScaler.matchWidthOrHeight = 1;
                break;
        }
    }
}
