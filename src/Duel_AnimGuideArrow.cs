/*
 * Bobs a guide arrow back and forth along the direction it points. Start rotates the object once
 * so that its local up axis faces the chosen direction. Because of that, Update can translate
 * along local up for all four directions.
 */
using UnityEngine;
using DG.Tweening;

public class Duel_AnimGuideArrow : MonoBehaviour {
    public enum Direction { Left, Right, Up, Down };
    private float moveDistance = 0; //移动总距离   
    private float tempMoveDistance = 0; //本次移动距离  
    public int MoveSpeed = 40;  //移动速度系数
    private float MaxDistance = 30; //最大移动距离  
    private bool isOutter = true; //是否外移
    public Direction direction;
    private void Start() {
        switch (direction) {
            case Direction.Up:
                break;
            case Direction.Down:
                this.transform.Rotate(new Vector3(0, 0, 180));
                break;
            case Direction.Left:
                this.transform.Rotate(new Vector3(0, 0, 90));
                break;
            case Direction.Right:
                this.transform.Rotate(new Vector3(0, 0, -90));
                break;
        }
    }

    void Update() {
        // moveDistance swings between 0 and MaxDistance: above 30 it turns inward, and below 0 it
        // turns outward. At MoveSpeed 40 each leg takes about 0.75 seconds. The frame that crosses
        // a bound overshoots slightly before the direction reverses.
        if (MaxDistance < moveDistance) {
            isOutter = false;
        } else if (moveDistance < 0) {
            isOutter = true;
        }

        if (isOutter) {
            // Scaling by Time.deltaTime keeps the speed in units per second, whatever the frame
            // rate.
            tempMoveDistance = MoveSpeed * Time.deltaTime;
        } else {
            tempMoveDistance = -MoveSpeed * Time.deltaTime;
        }
        moveDistance += tempMoveDistance;
        switch (direction) {
            case Direction.Up:
                this.transform.Translate(Vector3.up * tempMoveDistance);
                break;
            case Direction.Down:
                this.transform.Translate(Vector3.up * tempMoveDistance);
                break;
            case Direction.Left:
                this.transform.Translate(Vector3.up * tempMoveDistance);
                break;
            case Direction.Right:
                this.transform.Translate(Vector3.up * tempMoveDistance);
                break;
        }
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop() {
        // Kills any DOTween tweens that target this transform.
        if(this.transform != null) {
            this.transform.DOKill();
        }
    }
}
