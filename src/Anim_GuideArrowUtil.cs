/*
 * Moves a guide finger back and forth along one chosen axis every frame. moveDistance tracks the
 * offset from the start point, and the direction flips when that offset passes MaxDistance or
 * drops below zero.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 引导高亮区域中的手指滑动动画
/// 带移动、边界反转功能
/// </summary>
public class Anim_GuideArrowUtil : MonoBehaviour
{
    public enum Direction
    {
        Left, Right, Up, Down
    }

    public Direction direction = Direction.Left;

    public int MoveSpeed = 40;
    float moveDistance = 0;
    float tempMoveDistance = 0;
    float MaxDistance = 30;
    /// <summary>
    /// True while moving away from the start point, false while moving back toward it.
    /// </summary>
    bool isOutter = true;

    void Update()
    {
        // The flip is checked before each step, so the offset can go past 30 or below 0 by one
        // frame's step: at MoveSpeed 40 and 60 fps that is about 0.67 units.
        if (MaxDistance < moveDistance)
        {
            isOutter = false;
        }
        else if (moveDistance < 0)
        {
            isOutter = true;
        }

        if (isOutter)
        {
            tempMoveDistance = MoveSpeed * Time.deltaTime;
        }
        else
        {
            tempMoveDistance = -MoveSpeed * Time.deltaTime;
        }

        moveDistance += tempMoveDistance;
        // Left and Right use Vector3.left with opposite signs, so a positive step always moves
        // toward the named direction. Translate works in local space.
        switch (direction)
        {
            case Direction.Up:
                transform.Translate(Vector3.up * tempMoveDistance);
                break;
            case Direction.Down:
                transform.Translate(-Vector3.up * tempMoveDistance);
                break;
            case Direction.Left:
                transform.Translate(Vector3.left * tempMoveDistance);
                break;
            case Direction.Right:
                transform.Translate(-Vector3.left * tempMoveDistance);
                break;
        }
    }

    /// <summary>
    /// Stop this instance.
    /// </summary>
    public void Stop()
    {
        // Kills only DOTween tweens on this transform; the per-frame motion in Update keeps
        // running while the component is enabled.
        if (transform != null)
        {
            transform.DOKill();
        }
    }
}
