/*
 * Drives this object's light through random lightning bursts. GenerateLightning picks when the
 * next burst starts, how long each flash lasts and how many flashes it has. Update switches
 * between the lit and dark states. StartLightning lights a flash and may play a random clip from
 * LightningSounds at the main camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lightning : MonoBehaviour {

	public float MinLightningTimeDistance = 5.0f;
	public float MaxLightningTimeDistance = 25.0f;
	public float MinLightningFlashLength = 0.2f;
	public float MaxLightningFlashLength = 0.8f;
	public int MaxLightningFlashes = 2;
	public float MinFlashTimeDistance = 0.3f;
	public float MaxFlashTimeDistance = 0.6f;
	public float FlashStartIntensity = 1.5f;
	public List<AudioClip> LightningSounds;
	
	private float lastTime;
	private float CurrentFlashLength;
	private float NextLightningTime;
	private int NextLightningFlashes;
	private float NextLightningLength;
	private float FlashCooldown;
	private float FlashIntensityStep;
	
	void Start() {
		
	}
	
	/// <summary>
	/// Schedules the first burst before any Update runs, counted from the time the object wakes.
	/// </summary>
	void Awake ()
	{
		GenerateLightning();
	}
	
	public void GenerateLightning() {
		NextLightningTime = Random.Range(MinLightningTimeDistance, MaxLightningTimeDistance) + Time.time;
		NextLightningLength = Random.Range(MinLightningFlashLength, MaxLightningFlashLength);
		// The integer Random.Range excludes its upper bound, so the +1 makes MaxLightningFlashes
		// reachable: with 2, a burst has 1 or 2 flashes.
		NextLightningFlashes = Random.Range(1, MaxLightningFlashes + 1);
	}

	void Update () {
		if(light.enabled)
		{
			CurrentFlashLength += Time.deltaTime;
			if(CurrentFlashLength >= NextLightningLength)
			{
				CurrentFlashLength = 0.0f;
				light.enabled = false;
				NextLightningFlashes--;
				if(NextLightningFlashes == 0) {
					GenerateLightning();
				}
				else {
					// Short dark gap before the next flash of the same burst, which reuses the
					// same flash length.
					FlashCooldown = Random.Range(MinFlashTimeDistance, MaxFlashTimeDistance);
					
				}
			}
			else
			{
				light.intensity -= FlashIntensityStep * Time.deltaTime;
			}
		}
		else
		{
			// While a gap is counting down, the return skips the burst-time check.
			if(FlashCooldown > 0.0f) {
				FlashCooldown -= Time.deltaTime;
				if(FlashCooldown <= 0.0f) StartLightning();
				return;
			}
			if(Time.time >= NextLightningTime) {
				StartLightning();
			}
		}
	}
	
	private void StartLightning() {
		// Fades the intensity linearly to about zero over one flash: with 1.5 and a 0.5 s flash,
		// the step is 3 per second.
		FlashIntensityStep = FlashStartIntensity / NextLightningLength;
		light.intensity = FlashStartIntensity;
		light.enabled = true;
		if(LightningSounds != null && LightningSounds.Count > 0) {
			AudioSource.PlayClipAtPoint(LightningSounds[Random.Range(0, LightningSounds.Count)], Camera.main.transform.position);
		}
	}
	
}
