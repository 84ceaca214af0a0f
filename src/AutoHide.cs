/*
 * Slides a shared sidebar off to the left after a stretch of frames with no edge press, and slides
 * it back when the left edge of the screen is pressed. Update counts frames in a static counter.
 * Two coroutines move the static sidebar object, and each one stops as soon as the other flips the
 * shared hiding flag.
 */
using System.Collections;
using UnityEngine;

public class AutoHide : MonoBehaviour
{


    /// <summary>
    /// Frames since the last edge press. Start sets it to 1 and each press resets it, so at the 30
    /// fps target a hide begins about every 400 frames, roughly 13 seconds.
    /// </summary>
    public static int sidebarcount = 0;
    public static bool isSidebarHiding = false;

    /// <summary>
    /// Local x limits: hiding stops once x is at or below left, and showing stops once x reaches
    /// right. Neither coroutine snaps to the limit, so x can end one step past it.
    /// </summary>
    private float left = -42.73f;
    private float right = -35.53f;



    /// <summary>
    /// Must be assigned before a hide or show coroutine runs.
    /// </summary>
    public static GameObject sidebar = null;

    void Start()
    {
        try
        {
            AutoHide.isSidebarHiding = false;
            Application.targetFrameRate = 30;
            AutoHide.sidebarcount = 1;

        }catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
        
    }

    void Update()
    {
        try
        {
            AutoHide.sidebarcount++;

            if (Input.GetMouseButton(0))
            {
                // Only presses in the left eighth of the screen count, for example x below 240 on
                // a 1920-pixel-wide screen.
                if (Input.mousePosition.x < Screen.width / 8)
                {
                    AutoHide.sidebarcount = 1;
                    if (AutoHide.isSidebarHiding)
                    {
                        StartCoroutine(ShowSideBar());
                    }
                }

            }

            if (AutoHide.sidebarcount % 400 == 0)
            {
                if (!AutoHide.isSidebarHiding)
                {
                    StartCoroutine(HideSideBar());
                }
            }

        }catch(System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
       

    }

    private IEnumerator HideSideBar()
    {

        AutoHide.isSidebarHiding = true;

        // The flag is checked every frame, so ShowSideBar, which clears it, can cut this slide
        // short.
        while (sidebar.transform.localPosition.x > left && AutoHide.isSidebarHiding)
        {
            // Each frame moves 20 times the fixed step, which is 0.4 units at a 0.02 s step, so
            // the 7.2-unit travel takes about 18 frames.
            sidebar.transform.localPosition = new Vector3(sidebar.transform.localPosition.x - 20 * Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);
            yield return null;
        }

        yield return null;
    }

    private IEnumerator ShowSideBar()
    {
        AutoHide.isSidebarHiding = false;

        while (sidebar.transform.localPosition.x < right && (!AutoHide.isSidebarHiding))
        {
            sidebar.transform.localPosition = new Vector3(sidebar.transform.localPosition.x + 20 * Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);

            yield return null;
        }
        yield return null;
    }
}
