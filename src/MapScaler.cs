/*
 * Pans and zooms the board transform for touch and mouse input. It keeps the position inside
 * xRange and yRange and the uniform scale between minSize and maxSize. Pan speed is multiplied by
 * the current scale, so a zoomed-in board moves further per unit of input. Each range array is
 * read as [0] lower bound and [1] upper bound, so both need at least two elements. MoveToPosition
 * places the board directly under the same position limits.
 */
using UnityEngine;

public class MapScaler : MonoBehaviour
{
    public bool isOpen;
    public Transform targetTransform;
    public float maxSize;
    public float minSize;
    public float[] xRange;
    public float[] yRange;
    /// <summary>
    /// Last pinch distance between two touches; a value near zero is treated as no pinch recorded
    /// yet.
    /// </summary>
    private float oldDistance;

    private void Start()
    {
        // Enables reporting more than one touch at a time, which a two-point pinch needs.
        Input.multiTouchEnabled = true;
    }

    void Update()
    {
        if (isOpen)
        {
        }

    }

    private void PhoneMove(Vector3 dp)
    {
        if (dp != Vector3.zero)
        {
            Vector3 targetPosition = targetTransform.position;
            // The step is delta times frame time times scale x times 0.2. For example, dp (100, 0,
            // 0) at 0.02 seconds and scale 2 moves 0.8 units right. Each axis is then clamped
            // separately.
            targetPosition += dp * Time.deltaTime * targetTransform.localScale.x * 0.2f;
            targetTransform.position = targetPosition;
            if (targetTransform.position.x < xRange[0])
            {
                Vector3 t_position = targetTransform.position;
                t_position.x = xRange[0];
                targetTransform.position = t_position;
            }
            if (targetTransform.position.x > xRange[1])
            {
                Vector3 t_position = targetTransform.position;
                t_position.x = xRange[1];
                targetTransform.position = t_position;
            }
            if (targetTransform.position.y < yRange[0])
            {
                Vector3 t_position = targetTransform.position;
                t_position.y = yRange[0];
                targetTransform.position = t_position;
            }
            if (targetTransform.position.y > yRange[1])
            {
                Vector3 t_position = targetTransform.position;
                t_position.y = yRange[1];
                targetTransform.position = t_position;
            }
        }
    }

    private void PhoneScale(Vector2 a, Vector2 b)
    {
        float distance = Vector2.Distance(a, b);
        // The first call only records the distance, so the next call has something to compare
        // with.
        if (Mathf.Abs(oldDistance) < 0.001f)
        {
            oldDistance = distance;
            return;
        }
        float t = distance - oldDistance;
        // Each 1000 units of change in finger spacing changes scale by 1; for example, spreading
        // from 300 to 400 adds 0.1 to x and y. z is left alone unless a clamp sets it to 1.
        float s = t / 1000;
        targetTransform.localScale += new Vector3(s, s, 0);
        if (targetTransform.localScale.x < minSize)
        {
            targetTransform.localScale = new Vector3(minSize, minSize, 1);
        }
        if (targetTransform.localScale.x > maxSize)
        {
            targetTransform.localScale = new Vector3(maxSize, maxSize, 1);
        }
        oldDistance = distance;
    }


    private void PCMove()
    {
        // Drags only while the Fire1 axis is held. Translate moves along the transform's local
        // axes, and x is clamped before the y move is applied.
        if (Input.GetAxis("Fire1") > 0)
        {
            float s = targetTransform.localScale.x * 0.2f;
            targetTransform.Translate(Vector3.right * Input.GetAxis("Mouse X") * s);
            Vector3 v = targetTransform.position;
            if (v.x < xRange[0])
            {
                v.x = xRange[0];
                targetTransform.position = v;
            }
            if (v.x > xRange[1])
            {
                v.x = xRange[1];
                targetTransform.position = v;
            }
            targetTransform.Translate(Vector3.up * Input.GetAxis("Mouse Y") * s);
            v = targetTransform.position;
            if (v.y < yRange[0])
            {
                v.y = yRange[0];
                targetTransform.position = v;
            }
            if (v.y > yRange[1])
            {
                v.y = yRange[1];
                targetTransform.position = v;
            }
        }

        // Releasing Space recentres x and y on 0, keeps z and resets scale to 1 without applying
        // the ranges.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            Vector3 targetPosition = targetTransform.position;
            targetPosition.x = 0;
            targetPosition.y = 0;
            targetTransform.position = targetPosition;
            targetTransform.localScale = new Vector3(1, 1, 1);
        }
    }

    private void PCScale()
    {
        float f = Input.GetAxis("Mouse ScrollWheel");

        // Scroll values of 0.05 or less in size are ignored; larger ones are added straight onto x
        // and y scale and then clamped.
        if (Mathf.Abs(f) > 0.05f)
        {
            targetTransform.localScale += new Vector3(f, f, 0);

            if (targetTransform.localScale.x < minSize)
            {
                targetTransform.localScale = new Vector3(minSize, minSize, 1);
            }
            if (targetTransform.localScale.x > maxSize)
            {
                targetTransform.localScale = new Vector3(maxSize, maxSize, 1);
            }
        }
    }

    public void MoveToPosition(Vector3 toPosition)
    {
        // The board is placed at the point, kept inside the same ranges as a pan.
        toPosition.x = Mathf.Clamp(toPosition.x, xRange[0], xRange[1]);
        toPosition.y = Mathf.Clamp(toPosition.y, yRange[0], yRange[1]);
        // z is taken from toPosition as given.
        targetTransform.position = toPosition;
    }

}
