/*
 * Pressing S saves a screenshot at four times screen resolution.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour
{
	int i;
    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            // i counts from 0 per component instance, giving "Image 0", "Image 1" and so on.
            Application.CaptureScreenshot("Image " + i, 4);
            i++;
        }
    }
}
