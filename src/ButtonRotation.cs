using UnityEngine;

/// <summary>
/// Flips a button half a turn about local Y, at most 15 degrees per frame, so about 12 frames for
/// 180.
/// </summary>
public class ButtonRotation : MonoBehaviour
{
    private float SpeedRotation = 15f;
    private float waitRotation;
    private float angle;
    private bool startRotate;

    /// <summary>
    /// Вращение нужно или нет
    /// </summary>
    public void StartRotation()
    {
        // The target is relative to the current angle, so repeated flips alternate between
        // facings.
        angle = transform.localRotation.eulerAngles.y;
        startRotate = true;
        angle += 180f;
    }

    /// <summary>
    /// Запустить вращение спустя время
    /// </summary>
    public void StartRotationWait(float time)
    {
        waitRotation = time;
    }

    void Update()
    {
        if (waitRotation > 0)
        {
            waitRotation -= Time.deltaTime;
            // Fires only when the countdown crosses below zero; a wait of zero or less never
            // starts a rotation.
            if (waitRotation < 0)
            {
                StartRotation();
            }
        }
        Quaternion old = transform.localRotation;

        // Если вращение нужно
        if (startRotate)
        {
            // То только пока угол не равен нужному
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(0, angle, 0), SpeedRotation);
        }

        // Stops once a frame makes no change, meaning the target is reached.
        if (old == transform.localRotation)
            startRotate = false;
    }
}
