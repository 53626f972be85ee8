/*
 * Counts frames, and each time updateInterval seconds of real time pass, divides that count by the
 * elapsed time to get an averaged frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    public float updateInterval = 0.5f;

    private double lastInterval;

    private int frames = 0;

    private float currFPS;

    public Text text;

    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // For example, 30 frames over 0.5 s gives 60. Until the first interval ends, the label
            // shows 0.00.
            currFPS = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
        text.text = "FPS:" + currFPS.ToString("f2");
    }
}
