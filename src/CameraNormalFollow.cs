/*
 * Orbits the camera around target. While the left mouse button is held, mouse motion changes yaw
 * and pitch within angle limits, and the scroll wheel changes the wanted distance in proportion to
 * itself. LateUpdate eases the actual rotation and distance toward those values and places the
 * camera back from target along its view direction. OnEnable seeds these values from the current
 * transform, so target must be set before the component is enabled.
 */
using UnityEngine;

public class CameraNormalFollow : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Angle seeds yaw from the angle between world and camera right; any other value seeds it from
    /// the local Y Euler angle.
    /// </summary>
    public RotationType rotationType = RotationType.Angle;

    public float maxDistance = 20f;
    public float minDistance = .1f; 

    public float xMinOffsetLimit;
    public float xMaxOffsetLimit;

    public float yMinOffsetLimit;
    public float yMaxOffsetLimit;

    public float zMinOffsetLimit;
    public float zMaxOffsetLimit;
    //速度
    public float xSpeed = 200.0f;  //vector3 right
    public float ySpeed = 200.0f;   //vector3 Up 

    //极限角度
    public float yMinAngleLimit = -80f;
    public float yMaxAngleLimit = 80f;
    public float xMinAngleLimit = -80f;
    public float xMaxAngleLimit = 80f;

    //摄像机俯仰度
    float xDeg = 0.0f;
    float yDeg = 0.0f;

    //current distance:当前目标和物体的距离
    //desired distance：目标的距离
    float currentDistance;
    float desiredDistance;
    //当前角度
    //想要的到达角度
    Quaternion currentRotation;
    Quaternion desiredRotation;
    Quaternion rotation;
    Vector3 position;

    public float zoomRate = 40.0f;  //缩放速度
    public float zoomDampening = 5.0f;
    public float targetSpeed = 0.02f;//平滑参数，越小越平滑


    float distance = 5.0f;

    private int mouseRotationKey = 0;
    private int mouseMoveKey = 0;

    private bool isOnUI = false;
    /*************************************************************** 
    * 移动端缩放的变量
    ***************************************************************/
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    void OnEnable()
    {
        distance = Vector3.Distance(transform.position, target.position);
        currentDistance = distance;
        desiredDistance = distance;
        //position先赋值
        position = this.transform.position;
        rotation = this.transform.rotation;
        currentRotation = transform.rotation;
        desiredRotation = transform.rotation;
        if (rotationType == RotationType.Angle)
        {
            //相机看物体场景初始相机看的方向
            xDeg = Vector3.Angle(Vector3.right, transform.right);
        }
        else
        {
            xDeg = transform.localEulerAngles.y;
        }

        //场景初始相机看的方向
        yDeg = Vector3.Angle(Vector3.up, transform.up);
    }

    void Update()
    {

        
    }

    void LateUpdate()
    {

        if (Input.GetMouseButton(0)) {

            // With xSpeed 200, a mouse axis value of 1 adds 200 × 0.02 = 4 degrees.
            xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
            yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

            //添加极限角度
            yDeg = ClampAngle(yDeg, yMinAngleLimit, yMaxAngleLimit);
            xDeg = ClampAngle(xDeg, xMinAngleLimit, xMaxAngleLimit);
        }

        // The step scales with the distance: a scroll of 0.1 at distance 10 with zoomRate 40 and
        // deltaTime 0.02 moves 0.8 closer, and the value is clamped a few lines later.
        desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);

        desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);

        currentRotation = transform.rotation;

        // Covers deltaTime × zoomDampening of the remaining turn each frame, 0.1 at 50 fps with a
        // dampening of 5; the start comes from the transform, so turns made by other code are
        // eased from too.
        rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
        transform.rotation = rotation;

        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);

        // Puts the camera currentDistance behind target along its own forward axis, so it faces
        // target.
        position = target.position - (rotation * Vector3.forward * currentDistance);
        transform.position = position;
    }   

    //限制摄像机旋转最大最小角度
    static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by at most one turn before clamping, so 370 becomes 10 and is then clamped to the
        // limits.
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

    /**  
    * 
    * oP1，oP2  旧的两点 
    * nP1，nP2  新的两点 
    * return    放大（true）   缩小(false)
    */
    bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数传入上一次触摸两点的位置，与本次触摸两点的位置计算出用户的手势 
        float oldLength = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float newLength = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));

        // Equal lengths return false, so a pinch that keeps its distance counts as shrinking.
        if (oldLength < newLength)
        {
            //放大手势 
            return true;
        }   
        else
        {
            return false;
        }
    }
}
