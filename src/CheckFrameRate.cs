/*
 * Counts frames and elapsed time until the refresh interval has passed, then stores frames divided
 * by seconds in m_lastFramerate and starts a new window.
 */
using UnityEngine;

public class CheckFrameRate : MonoBehaviour
{
    public float m_refreshTime = 0.5f;

    private int m_frameCounter = 0;
    private float m_timeCounter = 0.0f;
    private float m_lastFramerate = 0.0f;

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            //This code will break if you set your m_refreshTime to 0, which makes no sense.
            m_lastFramerate = m_frameCounter / m_timeCounter;
            // The frame that computes the rate adds neither its time nor its count.
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }

    }
}
