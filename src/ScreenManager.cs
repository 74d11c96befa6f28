/*
 * Keeps content laid out for a fixed standard resolution when the window's aspect differs. Awake
 * records the standard size and computes shared static scale, offset and view values. A coroutine
 * polls the screen size and, on each change, recomputes those values and pushes the new aspect
 * scale to every ScreenManagerCamera and a fresh GUI matrix to every ScreenManagerGui in the
 * scene. Because the values are static, GetAspectScale and GetGuiMatrix work from anywhere, and
 * the last ScreenManager to compute them wins.
 */
using System.Collections;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public int itsStandardWidth;
    public int itsStandardHeight;

    static float itsAspectScale;
    static float itsGuiScale;
    static Vector2 itsGuiOffset;
    static Vector2 itsGuiView;
    static Vector2 itsStandardSize;
    static Vector2 itsCurrentSize;

    Camera itsCamera;

    int itsCurrentWidth;
    int itsCurrentHeight;
    float itsCurrentAspect;
    float itsStandardAspect;

    public void Awake()
    {
        itsCamera = GetComponent<Camera>();

        itsStandardSize = new Vector2(itsStandardWidth, itsStandardHeight);
        // Width over height, scaled by 90. The factor cancels when two aspects are divided; for
        // example, 1024x768 gives 120.
        itsStandardAspect = 90.0f * itsStandardWidth / itsStandardHeight;

        itsCurrentWidth = itsStandardWidth;
        itsCurrentHeight = itsStandardHeight;

        SetupAspect();
    }

    public IEnumerator Start()
    {
        ScreenManagerCamera[] theScreenManagerCameras = null;

        ScreenManagerGui[] theScreenManagerGuis = null;

        while (true)
        {
            // Cameras and GUIs are searched for again on every change, so objects created since
            // the last change are included.
            if (itsCurrentWidth != Screen.width || itsCurrentHeight != Screen.height)
            {
                itsCurrentWidth = Screen.width;
                itsCurrentHeight = Screen.height;

                SetupAspect();


                theScreenManagerCameras = FindObjectsOfType(typeof(ScreenManagerCamera)) as ScreenManagerCamera[];
                if (theScreenManagerCameras != null)
                {
                    foreach (ScreenManagerCamera theScreenManagerCamera in theScreenManagerCameras) theScreenManagerCamera.ChangeAspect(itsAspectScale);
                }


                theScreenManagerGuis = FindObjectsOfType(typeof(ScreenManagerGui)) as ScreenManagerGui[];
                if (theScreenManagerGuis != null)
                {
                    for (int i = 0; i < theScreenManagerGuis.Length; i++) theScreenManagerGuis[i].ChangeMatrix(GetGuiMatrix(Vector2.zero, 1f, 0f));
                }

            }

            yield return new WaitForSeconds(0.1f);
        }
    }


    void SetupAspect()
    {
        float theViewRatio;


        itsCurrentAspect = 90.0f * itsCurrentWidth / itsCurrentHeight;
        // A value above 1 means the screen is wider than the standard, and below 1 means it is
        // narrower. For example, 1280x720 against 1024x768 gives 160/120 = 1.333.
        itsAspectScale = itsCurrentAspect / itsStandardAspect;
        itsCurrentSize = new Vector2(itsCurrentWidth, itsCurrentHeight);



        // This is an exact float comparison, so only a precise match skips fitting and disables
        // this object's camera.
        if (itsAspectScale == 1)
        {
            if (itsCamera) itsCamera.enabled = false;
            itsGuiScale = 1.0f * itsCurrentWidth / itsStandardWidth;


            itsGuiOffset = Vector2.zero;
            itsGuiView = Vector2.one;

            return;
        }



        if (itsCamera) itsCamera.enabled = true;

        // Here the height sets the scale and the standard area is centred horizontally. For
        // 1280x720 the scale is 0.9375, the view ratio is 960/1280 = 0.75 and the x offset is
        // 0.125.
        if (1 < itsAspectScale) //wider
        {

            itsGuiScale = 1.0f * itsCurrentHeight / itsStandardHeight;
            theViewRatio = (itsStandardWidth * itsGuiScale) / itsCurrentWidth;

            itsGuiOffset = new Vector2((1 - theViewRatio) / 2, 0);
            itsGuiView = new Vector2(theViewRatio, 1);


        }
        else
        {

            // Here the width sets the scale and the area is centred vertically. For 768x1024 the
            // scale is 0.75, the view ratio is 0.5625 and the y offset is 0.21875.
            itsGuiScale = 1.0f * itsCurrentWidth / itsStandardWidth;
            theViewRatio = (itsStandardHeight * itsGuiScale) / itsCurrentHeight;

            itsGuiOffset = new Vector2(0, (1 - theViewRatio) / 2);
            itsGuiView = new Vector2(1, theViewRatio);
        }


    }

    public static float GetAspectScale()
    {
        return itsAspectScale;
    }

    public static Matrix4x4 GetGuiMatrix(Vector2 thePosition, float theSize, float theAngle)
    {

        Vector3 theTranslate;
        Quaternion theRotate;
        Vector3 theScale;



        if (0 < itsGuiScale)
        {
            // thePosition is a fraction of the standard area, mapped into the fitted view and then
            // to pixels. In the 1280x720 case, (0.5, 0.5) lands at (640, 360).
            theTranslate = Vector3.Scale(itsCurrentSize, itsGuiOffset + Vector2.Scale(thePosition, itsGuiView));
            theRotate = Quaternion.Euler(0, 0, theAngle);
            theScale = new Vector3(itsGuiScale, itsGuiScale, 1) * theSize;
            return Matrix4x4.TRS(theTranslate, theRotate, theScale);
        }
        else
        {



            // This branch runs while no positive scale is stored. It stretches the standard size
            // to the screen on each axis separately, with no offset.
            theTranslate = Vector3.zero;
            theRotate = Quaternion.Euler(0, 0, theAngle);
            theScale = new Vector3(1.0f * Screen.width / itsStandardSize.x, 1.0f * Screen.height / itsStandardSize.y, 1) * theSize;


            return Matrix4x4.TRS(theTranslate, theRotate, theScale);
        }



    }


}
