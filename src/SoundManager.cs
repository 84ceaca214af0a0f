/*
 * Plays train engine and running sounds from AudioSources on its own object. Start maps those
 * sources to named roles and reads the saved engine volume; Update keeps the engine loop for
 * MenuScript.trainCount playing, sets its pitch from applied speed, and switches among four
 * running loops by speed band, each with its own volume factor. volumeControl sets the quiet or
 * normal levels and must run after Start.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	
    public static GameObject SoundObject;

    public static AudioSource[] engine_s = new AudioSource[15];
    public static AudioSource too_slow_s, slow_s, medium_s, fast_s, crashSmall, crash;
    public static AudioSource[] AS = new AudioSource[5];
    public static AudioSource[] horn_s = new AudioSource[15];
    public static AudioSource[] NotifSound = new AudioSource[5];
    float trainSpeed;
    int ev = 5;
    public static bool ismusic = true;
    public static float[] eng_p_min = new float[15], eng_p_max = new float[15];
    public static float tooslow_p_min = 0.3f, tooslow_p_max = 0.5f;
    public static float slow_p_min = 0.5f, slow_p_max = 0.7f;
    public static float medium_p_min = 0.7f, medium_p_max = 1.0f;
    public static float fast_p_min = 1.0f, fast_p_max = 1.0f;
    public static float[] eng_v_min = new float[15], eng_v_max = new float[15];
    public static float tooslow_v_min = 1.0f, tooslow_v_max = 1.0f;
    public static float slow_v_min = 1.0f, slow_v_max = 1.0f;
    public static float medium_v_min = 1.0f, medium_v_max = 1.0f;
    public static float fast_v_min = 1.0f, fast_v_max = 1.0f;
    public static float engineVol;
    public static float volumeFactor;

    void Start()
    {
        SoundObject = this.gameObject;
        // Start replaces the preallocated array with this object's sources; the indices below need
        // at least 13 of them.
        AS = SoundObject.GetComponents<AudioSource>();

        // Train numbers 1 to 14 share three engine sources; slot 0 is not set here.
        engine_s[1] = AS[0];
        engine_s[2] = AS[1];
        engine_s[3] = AS[1];
        engine_s[4] = AS[1];
        engine_s[5] = AS[1];
        engine_s[6] = AS[2];
        engine_s[7] = AS[1];
        engine_s[8] = AS[0];
        engine_s[9] = AS[0];
        engine_s[10] = AS[0];
        engine_s[11] = AS[0];
        engine_s[12] = AS[0];
        engine_s[13] = AS[0];
        engine_s[14] = AS[0];

        crash = AS[3];
        crashSmall = AS[8];
        too_slow_s = AS[5];
        slow_s = AS[4];
        medium_s = AS[6];
        fast_s = AS[7];
        too_slow_s.volume = 0.6f;
        slow_s.volume = 0.6f;
        medium_s.volume = 0.6f;
        fast_s.volume = 0.6f;
        too_slow_s.loop = true;
        slow_s.loop = true;
        medium_s.loop = true;
        fast_s.loop = true;

        horn_s[0] = AS[9];
        horn_s[1] = AS[10];
        horn_s[2] = AS[11];
        horn_s[3] = AS[12];

        for (int i = 0; i < eng_p_min.Length; i++)
        {
            eng_p_min[i] = 0.5f;
            eng_p_max[i] = 1.0f;
            eng_v_min[i] = 0.4f;
            eng_v_max[i] = 1.0f;
        }

        // GetInt gives 0 when the key was never saved, which mutes the engine while idle.
        ev = PlayerPrefs.GetInt("engineV");
        volumeFactor = ev;
        volumeControl(1);
    }
    /// <summary>
    /// Mode 0 gives the quiet levels and any other value the normal ones; engine volume is
    /// engineVol times the current volumeFactor, e.g. 0.3 × 2 = 0.6.
    /// </summary>
    public static void volumeControl(int i)
    {
        if (i == 0)
        {
            too_slow_s.volume = 0.2f;
            slow_s.volume = 0.2f;
            medium_s.volume = 0.2f;
            fast_s.volume = 0.2f;
            engineVol = 0.05f;
        }
        else
        {
            too_slow_s.volume = 0.6f;
            slow_s.volume = 0.6f;
            medium_s.volume = 0.6f;
            fast_s.volume = 0.8f;
            engineVol = 0.3f;
        }
        // MenuScript.trainCount is the index here, so it must be 1 to 14 for a source to exist.
        engine_s[MenuScript.trainCount].volume = engineVol * volumeFactor;
    }
    void Update()
    {
        trainSpeed = SplineWalkerDistance.Speed[2];
        if (!engine_s[MenuScript.trainCount].isPlaying)
        {
            engine_s[MenuScript.trainCount].Play();
            engine_s[MenuScript.trainCount].loop = true;
        }
        // Pitch maps |appliedSpeed| 0 to 50 onto the train's pitch range without clamping: with
        // the default 0.5 to 1.0, speed 25 gives 0.75 and 60 gives 1.1.
        engine_s[MenuScript.trainCount].pitch = Remap(Mathf.Abs(InputController.appliedSpeed), 0.0f, 50.0f, eng_p_min[MenuScript.trainCount], eng_p_max[MenuScript.trainCount]); //set engine pitch
        // Bands below 2, 10, 20, 35 and above act only when the state changes, detected through
        // isPlaying: they start one running loop, stop the rest and set volumeFactor to ev plus 0,
        // 1, 2, 2.5 or 3.
        if (trainSpeed < 2)  //set idle noise
        {
            if (too_slow_s.isPlaying || slow_s.isPlaying || medium_s.isPlaying || fast_s.isPlaying)
            {
                too_slow_s.Stop();
                slow_s.Stop();
                medium_s.Stop();
                fast_s.Stop();
                volumeFactor = ev;
                engine_s[MenuScript.trainCount].volume = engineVol * volumeFactor;
            }
        }
        else if (trainSpeed < 10)  //set idle noise
        {
            if (!too_slow_s.isPlaying)
            {
                too_slow_s.Play();
                slow_s.Stop();
                medium_s.Stop();
                fast_s.Stop();
                volumeFactor = ev + 1;
                engine_s[MenuScript.trainCount].volume = engineVol * volumeFactor;
            }
        }
        else if (trainSpeed < 20)  //set slow noise
        {
            if (!slow_s.isPlaying)
            {
                slow_s.Play();
                too_slow_s.Stop();
                medium_s.Stop();
                fast_s.Stop();
                volumeFactor = ev + 2;
                engine_s[MenuScript.trainCount].volume = engineVol * volumeFactor;
            }
        }
        else if (trainSpeed < 35)  //set medium noise
        {
            if (!medium_s.isPlaying)
            {
                medium_s.Play();
                too_slow_s.Stop();
                slow_s.Stop();
                fast_s.Stop();
                // Example: ev 2 and engineVol 0.3 give an engine volume of 0.3 × 4.5 = 1.35 in
                // this band.
                volumeFactor = ev + 2.5f;
                engine_s[MenuScript.trainCount].volume = engineVol * volumeFactor;
            }
        }
        else //set fast noise
        {
            if (!fast_s.isPlaying)
            {
                fast_s.Play();
                too_slow_s.Stop();
                slow_s.Stop();
                medium_s.Stop();
                volumeFactor = ev + 3;
                engine_s[MenuScript.trainCount].volume = engineVol * volumeFactor;
            }
        }
    }
    /// <summary>
    /// Linear map of value from [from1, to1] to [from2, to2]; equal from1 and to1 divide by zero.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
