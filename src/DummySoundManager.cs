/*
 * Plays looping train sounds whose choice and pitch follow the speed read from
 * SplineWalkerDistance.Speed[1]. Start copies this object's AudioSources into static slots and
 * fills the per-engine pitch and volume tables. Update keeps the chosen engine loop playing, with
 * its pitch remapped from a speed range of 0 to 90. It also runs one of four speed-band loops and
 * stops the others.
 */
using UnityEngine;

public class DummySoundManager : MonoBehaviour
{

    public static GameObject SoundObject;

    public static AudioSource[] AS;

    /// <summary>
    /// Only slots 1 to 10 are filled, and several of them share the same source; engineIndex picks
    /// the slot that Update plays.
    /// </summary>
    public static AudioSource[] engine_s = new AudioSource[15];
    public static AudioSource[] horn_s = new AudioSource[15];



    public static AudioSource too_slow_s;
    public static AudioSource slow_s;
    public static AudioSource medium_s;
    public static AudioSource fast_s;

    public static AudioSource brake_s;

    /// <summary>
    /// These arrays are indexed by engineIndex, so engineIndex must be 1 to 4: slot 0 of engine_s
    /// stays empty and these arrays hold five entries.
    /// </summary>
    public static float[] eng_p_min = new float[5];
    public static float[] eng_p_max = new float[5];




    public static float tooslow_p_min = 0.3f;
    public static float tooslow_p_max = 0.5f;


    public static float slow_p_min = 0.5f;
    public static float slow_p_max = 0.7f;

    public static float medium_p_min = 0.7f;
    public static float medium_p_max = 1f;


    public static float fast_p_min = 1;
    public static float fast_p_max = 1;


    //volume variables
    public static float[] eng_v_min = new float[5];
    public static float[] eng_v_max = new float[5];

    public static float tooslow_v_min = 1;
    public static float tooslow_v_max = 1;


    public static float slow_v_min = 1;
    public static float slow_v_max = 1;

    public static float medium_v_min = 1;
    public static float medium_v_max = 1;


    public static float fast_v_min = 1;
    public static float fast_v_max = 1;




    private float trainSpeed;



    public int engineIndex = 3;
    void Start()
    {

        SoundObject = this.gameObject;
        // The object needs at least 13 AudioSources, because indices up to 12 are read.
        AS = SoundObject.GetComponents<AudioSource>();

        engine_s[1] = AS[1];
        engine_s[2] = AS[2];
        engine_s[3] = AS[2];
        engine_s[4] = AS[3];
        engine_s[5] = AS[3];
        engine_s[6] = AS[4];
        engine_s[7] = AS[3];
        engine_s[8] = AS[1];
        engine_s[9] = AS[1];
        engine_s[10] = AS[1];


        too_slow_s = AS[4];
        slow_s = AS[5];
        medium_s = AS[6];
        fast_s = AS[7];
        brake_s = AS[8];

        horn_s[0] = AS[9];
        horn_s[1] = AS[10];
        horn_s[2] = AS[11];
        horn_s[3] = AS[12];

        for(int i = 0; i < DummySoundManager.eng_p_min.Length; i++)
        {

            DummySoundManager.eng_p_min[i] = 0.5f;
            DummySoundManager.eng_p_max[i] = 1f;
            DummySoundManager.eng_v_min[i] = 0.4f;
            DummySoundManager.eng_v_max[i] = 1f;

        }


    }

    void Update()
    {

        trainSpeed = SplineWalkerDistance.Speed[1];

        if (!DummySoundManager.engine_s[this.engineIndex].isPlaying)
        {
            DummySoundManager.engine_s[this.engineIndex].Play();
            DummySoundManager.engine_s[this.engineIndex].loop = true;
        }

        // Example: at speed 45 with the 0.5 to 1 range set in Start, pitch is 45/90 × 0.5 + 0.5 =
        // 0.75. Speeds above 90 push the pitch past the max, because Remap does not clamp.
        DummySoundManager.engine_s[this.engineIndex].pitch = DummySoundManager.Remap(this.trainSpeed, 0f, 90f, DummySoundManager.eng_p_min[this.engineIndex], DummySoundManager.eng_p_max[this.engineIndex]);


        // Below speed 4, all band loops stop.
        if (trainSpeed < 4f)
		{
			if (DummySoundManager.too_slow_s.isPlaying || DummySoundManager.slow_s.isPlaying || DummySoundManager.medium_s.isPlaying || DummySoundManager.fast_s.isPlaying)
			{
				DummySoundManager.too_slow_s.Stop();
				DummySoundManager.slow_s.Stop();
				DummySoundManager.medium_s.Stop();
				DummySoundManager.fast_s.Stop();
			}
			
		} 
		else if (trainSpeed < 10f) 
		{
			
			if (!DummySoundManager.too_slow_s.isPlaying)
            {
                DummySoundManager.too_slow_s.Play();
				DummySoundManager.too_slow_s.loop = true;
			}
            // At speed 6 this gives 0.3 + 6/90 × 0.2 ≈ 0.31.
            DummySoundManager.too_slow_s.pitch = Remap(trainSpeed, 0, 90f, tooslow_p_min, tooslow_p_max);
            DummySoundManager.slow_s.Stop();
			DummySoundManager.medium_s.Stop();
			DummySoundManager.fast_s.Stop();
			
		}
		else if (trainSpeed < 20f)
		{
			
			if (!DummySoundManager.slow_s.isPlaying)
            {
                DummySoundManager.slow_s.Play();
				DummySoundManager.slow_s.loop = true;
			}
            DummySoundManager.slow_s.pitch = Remap(trainSpeed, 0, 90f, slow_p_min, slow_p_max);

            DummySoundManager.too_slow_s.Stop();
			DummySoundManager.medium_s.Stop();
			DummySoundManager.fast_s.Stop();
			
		}
		else if (trainSpeed < 35f)
		{
			
			if (!DummySoundManager.medium_s.isPlaying)
            {
                DummySoundManager.medium_s.Play();
				DummySoundManager.medium_s.loop = true;
			}
            // At speed 30 this gives 0.7 + 30/90 × 0.3 = 0.8.
            DummySoundManager.medium_s.pitch = Remap(trainSpeed, 0, 90f, medium_p_min, medium_p_max);
            DummySoundManager.too_slow_s.Stop();
			DummySoundManager.slow_s.Stop();
			DummySoundManager.fast_s.Stop();
			
		}
		else if (trainSpeed < 50f)
		{
			 
			if (!DummySoundManager.fast_s.isPlaying)
            {
                DummySoundManager.fast_s.Play();
				DummySoundManager.fast_s.loop = true;
			}
            // fast_p_min and fast_p_max are both 1, so the pitch stays 1 here. At 50 or more no
            // branch matches, so whichever band loop was playing keeps its last pitch.
            DummySoundManager.fast_s.pitch = Remap(trainSpeed, 0, 90f, fast_p_min, fast_p_max);

            DummySoundManager.too_slow_s.Stop();
			DummySoundManager.slow_s.Stop();
			DummySoundManager.medium_s.Stop();
			
		}
        
    }

    /// <summary>
    /// Linear map of value from [from1, to1] onto [from2, to2], without clamping. If from1 equals
    /// to1, this is a float division by zero.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
