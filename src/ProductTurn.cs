/*
 * Spins the object around target and keeps it at minDistance from it. Horizontal drags only pick
 * the spin direction by flipping the sign of xSpeed; the spin keeps going after the drag ends. All
 * work happens in OnGUI, so the yaw advances once per GUI event rather than once per frame, and
 * pitch stays fixed at yDeg.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductTurn : MonoBehaviour{
    public Transform target;
    public float maxDistance = 20;
    public float minDistance = 3;
    public float xSpeed = 20;
    public float zoomDampening = 5;

    private float xDeg;
    private Quaternion currentRotation;
    private Quaternion desiredRotation;
    private Quaternion rotation;
    /// <summary>
    /// Fixed pitch of 15 degrees.
    /// </summary>
    private float yDeg = 15;
    private Vector3 position;

    private Vector2 startPosition = Vector2.zero;
    private Vector2 endPosition = Vector2.zero;
    private slideVector currentVector = slideVector.nullVector;
    /// <summary>
    /// Drag time that must pass between direction samples.
    /// </summary>
    public float offsetTime = 0.01f;

    float timer;

    private enum slideVector
    {
        nullVector = 0, up = 1, down = 2, left=3, right=4
    }

    void Start() {
    }

    void OnGUI()
    {
        if (Event.current.type == EventType.MouseDown)
        {
            startPosition = Event.current.mousePosition;
        }

        if (Event.current.type == EventType.MouseDrag)
        {
            timer += Time.deltaTime;

            if (timer > offsetTime)
            {
                endPosition = Event.current.mousePosition;
                // Start minus end, e.g. a drag from (100,50) to (60,55) gives (40,-5).
                Vector2 angle = startPosition - endPosition;

                float leftOrRight = angle.x;
                float upOrDown = angle.y;

                // True when x exceeds the size of y, as in (40,-5): xSpeed turns negative; mostly
                // vertical drags match neither branch and keep the current direction.
                if (upOrDown < leftOrRight && upOrDown > -leftOrRight)  //right     
                {
                    if (currentVector == slideVector.right)
                    {
                        // Same direction as before: the event ends here without moving the anchor
                        // or resetting the timer.
                        return;
                    }
                    xSpeed = -Mathf.Abs(xSpeed);
                    currentVector = slideVector.right;
                }
                else if (upOrDown > leftOrRight && upOrDown < -leftOrRight)  //left 
                {
                    if (currentVector == slideVector.left)
                    {
                        return;
                    }
                    xSpeed = Mathf.Abs(xSpeed);
                    currentVector = slideVector.left;
                }

                // The anchor moves to the new point so the next sample measures only the newest
                // movement.
                timer = 0;
                startPosition = endPosition;
            }
        }

        if (Event.current.type == EventType.MouseUp)
        {
            // Release clears the direction so the next drag can set it again; the spin itself
            // continues.
            currentVector = slideVector.nullVector;
        }

        // With xSpeed 20 the yaw moves 0.4 degrees per call.
        xDeg += xSpeed * 0.02f;
        xDeg = ClampAngle(xDeg, -360, 360);
        desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
        currentRotation = transform.rotation;
        // Lerp eases the actual rotation toward the target yaw, faster with higher zoomDampening.
        rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
        transform.rotation = rotation;
        // Placed minDistance back along its own forward axis, so it faces target.
        position = target.position - (rotation * Vector3.forward * minDistance);
        transform.position = position;
    }

    /// <summary>
    /// Wraps by one turn before clamping, e.g. 361 becomes 1 and -361.5 becomes -1.5.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }

        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }
}
