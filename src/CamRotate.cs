/*
 * Turns the object with one-finger drags: each drag adds to yaw and pitch angles, which are
 * clamped and written as the local rotation every frame. While InputController.camCount is 0, the
 * yaw is held within 15 degrees either side of camPos0's local yaw.
 */
using UnityEngine;

public class CamRotate : MonoBehaviour
{

    public float yMinLimit;
    public float yMaxLimit;
    public float xMinLimit;
    public float xMaxLimit;
    public float xSpeed = 80f;
    public float ySpeed = 40f;
    Touch touch;
    private float x;
    private float y;

    private void Awake()
    {

    }

    private void Update()
    {

        

        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {

            // Drags right of five sixths of the screen width are ignored; the position is read
            // through Input.mousePosition.
            if (Input.mousePosition.x < Screen.width / 1.2f)
            {
                touch = Input.GetTouch(0);
                x += touch.deltaPosition.x * this.xSpeed * 0.5f * Time.fixedDeltaTime;
                y -= touch.deltaPosition.y * this.ySpeed * 0.5f * Time.fixedDeltaTime;

            }


        }

        if (InputController.camCount == 0)
        {


            this.xMinLimit = InputController.camPos0.transform.localEulerAngles.y - 15f;
            this.xMaxLimit = InputController.camPos0.transform.localEulerAngles.y + 15f;
            x = ClampAngle(x, this.xMinLimit, this.xMaxLimit);
            y = ClampAngle(y, this.yMinLimit, this.yMaxLimit);

        }


        y = ClampAngle(y, this.yMinLimit, this.yMaxLimit);


        Quaternion rotation = Quaternion.Euler(y, x, 0f);

        transform.localRotation = rotation;


    }


    /// <summary>
    /// Wraps an angle by one turn when it lies beyond ±360, then clamps it; 370 becomes 10 before
    /// clamping.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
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
