/*
 * Keeps a running mean frame time in seconds in the static average while the static running flag
 * is set, sampling only every tenth frame's delta.
 */
using UnityEngine;

public class CalculateFrameRate : MonoBehaviour
{
    public static float average;
    private float total_time;
    private int total_frames;
    
    public static bool running = false;

    private int counter;

    void Start()
    {
        CalculateFrameRate.average = 0;
       
    }

    void Update()
    {
        if (CalculateFrameRate.running)
        {
            counter++;

            if (counter % 10 == 0)
            {
                total_time += Time.deltaTime;
                total_frames++;
                
                CalculateFrameRate.average = total_time / total_frames;
            }
        }
    }
}
