/*
 * Lets touch gestures turn and scale the object it is attached to, checked every frame. One finger
 * spins it about its local vertical axis by the horizontal drag. Two fingers pinch to scale it
 * uniformly, comparing against the touches remembered from the previous frame.
 */
using UnityEngine;

public class ModelControl : MonoBehaviour
{
    Touch oldTouch1;
    Touch oldTouch2;

    void Update()
    {
        OnControl();
    
    }

    void OnControl()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }
        //单指触控旋转
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 touchAmount = touch.deltaPosition;
            // Horizontal movement times 0.2 gives degrees: a 50-pixel swipe turns the object 10
            // degrees about its local down axis.
            transform.Rotate(Vector3.down * touchAmount.x * 0.2f, Space.Self);
            return;
        }
        //第二根手指
        Touch newTouch1 = Input.GetTouch(0);
        Touch newTouch2 = Input.GetTouch(1);
        //第二根手指刚放到屏幕的时候，记录第二根手指在屏幕上的位置
        if (newTouch2.phase == TouchPhase.Began)
        {
            oldTouch2 = newTouch2;
            oldTouch1 = newTouch1;
            return;
        }

        //计算老的两点距离旧的距离
        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        //计算老的两点距离新的距离
        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
        //两个两个距离之差，为正般是放大，为负般是缩小
        float offset = newDistance - oldDistance;
        // Each 500 pixels of distance change adds one to every scale axis; spreading the fingers
        // by 100 pixels in a frame adds 0.2.
        float tempScale = offset / 500;
        Vector3 tempScaleNow = this.transform.localScale;
        Vector3 tempScaleNext = new Vector3(tempScaleNow.x + tempScale, tempScaleNow.y + tempScale, tempScaleNow.z + tempScale);
        // A step that would leave the 0.4 to 1.2 range is dropped entirely rather than clamped,
        // though the baseline below still advances.
        if (tempScaleNext.x >= 0.4f && tempScaleNext.y >= 0.4f && tempScaleNext.z >= 0.4f
            && tempScaleNext.x <= 1.2f && tempScaleNext.y <= 1.2f && tempScaleNext.z <= 1.2f)
        {
            this.transform.localScale = tempScaleNext;
        }
        oldTouch1 = newTouch1;
        oldTouch2 = newTouch2;
    }
}
