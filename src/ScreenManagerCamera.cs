/*
 * Fits one camera's viewport into the part of the screen that keeps the standard aspect. It reads
 * the aspect scale from ScreenManager at Start and receives it again on each resize. The rect
 * captured in Awake, or later passed to ChangeRect, is kept as a base and placed inside the fitted
 * area.
 */
using UnityEngine;

public class ScreenManagerCamera : MonoBehaviour
{
    Camera itsCamera;
    Rect itsCameraRect;
    Rect itsBaseRect;


    float itsAspectScale;


    public void Awake()
    {
        itsCamera = GetComponent<Camera>();
        itsCameraRect = itsCamera.rect;
        itsBaseRect = itsCameraRect;
    }

    public void Start()
    {

        itsAspectScale = ScreenManager.GetAspectScale();
        ChangeAspect(itsAspectScale);

    }

    public void ChangeRect(Rect theValue)
    {
        itsBaseRect = theValue;
        ChangeAspect(itsAspectScale);
    }

    public void ChangeAspect(float theScale)
    {

        itsAspectScale = theScale;


        if (itsAspectScale == 1)
        {
            itsCameraRect = itsBaseRect;

        }
        else
        {
            // For example, a scale of 1.333 gives a width of 0.75 at x 0.125, and a scale of
            // 0.5625 gives a height of 0.5625 at y 0.21875.
            if (1 < itsAspectScale)
            {
                itsCameraRect.y = 0;
                itsCameraRect.height = 1;

                itsCameraRect.width = 1 / itsAspectScale;
                itsCameraRect.x = (1 - itsCameraRect.width) / 2;
            }
            else
            {
                itsCameraRect.x = 0;
                itsCameraRect.width = 1;

                itsCameraRect.height = itsAspectScale;
                itsCameraRect.y = (1 - itsCameraRect.height) / 2;
            }

            if (itsBaseRect != new Rect(0, 0, 1, 1))
            {

                // These lines use the fitted width and height before those are multiplied below,
                // so they must come first.
                itsCameraRect.x = itsCameraRect.x + itsBaseRect.x * itsCameraRect.width;
                itsCameraRect.y = itsCameraRect.y + itsBaseRect.y * itsCameraRect.height;

                itsCameraRect.width = itsCameraRect.width * itsBaseRect.width;
                itsCameraRect.height = itsCameraRect.height * itsBaseRect.height;

            }

        }

        itsCamera.rect = itsCameraRect;


    }

}
