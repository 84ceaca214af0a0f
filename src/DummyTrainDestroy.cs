/*
 * Drives one spawned AI train after DummyTrain builds it. It removes the train when it nears the
 * end of its spline or falls behind the player, sounds a horn once when it gets close, and runs a
 * station-stop cycle. The cycle goes selecting, running, slowing, stopped and back to selecting.
 * Along the way it adjusts the train's shared DummyTrainWalker.Speed entry through trainNumber,
 * while DoorsOpen handles the doors.
 */
using UnityEngine;
using System.Collections;
using System;

public class DummyTrainDestroy : MonoBehaviour {

	private float intermediateSpeed;
	private float stoppingDistance;
	private bool hornFlag = true;
	public int trainNumber;
	public int splineNumber;
	private DummyTrainWalker firstCar;
	public AITrainState state;
	
	public enum AITrainState {
		selecting,
		running,
		slowing,
		stopped
	}
	
	void Start(){
		hornFlag = true;
		firstCar = transform.FindChild ("FirstCarDummy").GetComponent<DummyTrainWalker>();
	}
	
	void Update(){
		try {
			// Coming within 60 of the spline end destroys the train. Outside tier 3 this also
			// requests the next spawn; tier 3 spawns on its own timer.
			if (firstCar.mDistance > firstCar.Spline.Length - 60) {
				if (gameObject) {
					Destroy (gameObject);
				}
				if (MainController.getTier () != 3) {
					DummyTrain.waitFlag = true;
				}
			} else if (MainController.getTier () != 3) {
				// Subtracting mDistance from the player's spline length expresses the AI train's
				// position in the player's distance terms. For example, length 10000 and mDistance
				// 6000 give 4000, so a trainPos of 4400 exceeds it by 400 and the train is
				// removed.
				if (SignalMechanism.trainPos - (MainController.splineLength [MainController.spline] - firstCar.mDistance) > 300) {
					if (gameObject) {
						Destroy (gameObject);
					}
					DummyTrain.waitFlag = true;
				}
			}
			// hornFlag limits this to one roll per train, giving a one-in-two chance of the horn.
			if (Vector3.Distance(InputController.FirstCar.transform.position,firstCar.transform.position) < 30 && hornFlag){
				if(UnityEngine.Random.Range(0,2) == (int)Horn.On){
					DummySoundManager.horn_s[2].Play();
				}
				hornFlag = false;
			}
			if (state == AITrainState.selecting) {
				intermediateSpeed = 30;
				if(MainController.getTier() == 1 || MainController.getTier() == 2){
					// Takes the first of the seven station positions that lies more than 200 ahead
					// and aims 40 past it.
					for(int i=0;i<7;i++){					
						if(MainController.stationPos[splineNumber,i] - firstCar.mDistance > 200){
							state = AITrainState.running;
							stoppingDistance = MainController.stationPos [splineNumber, i] + 40;
							break;
						}
					}
				}else{
					switch(splineNumber){
					case 0:
						if(firstCar.mDistance + 200 < 2257){
							stoppingDistance = 2257;
							state = AITrainState.running;
						}else if(firstCar.mDistance + 200 < 4866){
							stoppingDistance = 4866;
							state = AITrainState.running;
						}
						break;
					case 2:
						if(firstCar.mDistance + 200 < 881){
							stoppingDistance = 881;
							state = AITrainState.running;
						}
						break;
					case 3:
						if(firstCar.mDistance + 200 < 800){
							stoppingDistance = 800;
							state = AITrainState.running;
						}else if(firstCar.mDistance + 200 < 3904){
							stoppingDistance = 3904;
							state = AITrainState.running;
						}
						break;
					case 4:
						if(firstCar.mDistance + 200 < 715){
							stoppingDistance = 715;
							state = AITrainState.running;
						}else if(firstCar.mDistance + 200 < 3381){
							stoppingDistance = 3381;
							state = AITrainState.running;
						}else if(firstCar.mDistance + 200 < 5435){
							stoppingDistance = 5435;
							state = AITrainState.running;
						}
						break;
					case 6:
						if(firstCar.mDistance + 200 < 770){
							stoppingDistance = 770;
							state = AITrainState.running;
						}
						break;
					case 7:
						if(firstCar.mDistance + 200 < 3332){
							stoppingDistance = 3332;
							state = AITrainState.running;
						}
						break;
					default:
						break;
					}
				}
				// With no station ahead, pushes the target 1000 further and keeps running, so the
				// train still moves through its states.
				if (state != AITrainState.running){
					stoppingDistance += 1000;
					state = AITrainState.running;
				}
			} else if (state == AITrainState.running) {
				// Once the target is less than 200 away, the train starts slowing.
				if (stoppingDistance - firstCar.mDistance < 200) {
					state = AITrainState.slowing;
				}
				alterSpeed ();
			} else if (state == AITrainState.slowing) {
				reduceSpeed ();
				alterSpeed ();
			}
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}
	
	/// <summary>
	/// Splits the last 200 units into five 40-unit bands, each lowering the target speed by 6. For
	/// example, 150 remaining falls in the 160-120 band, so i is 1 and the target is 18. A distance
	/// exactly on a band edge matches no band and keeps the previous target.
	/// </summary>
	private void reduceSpeed(){
		try {
			float tempDistance = stoppingDistance - firstCar.mDistance;
			float AIDistance = 200;
			int speed_stops = 5;
			float firstSpeed = 30;
			float factor = AIDistance / speed_stops;
			float newSpeedFactor = firstSpeed / speed_stops;
			for (int i=0; i< speed_stops; i++) {
				if (tempDistance < (AIDistance - (factor * i)) && tempDistance > (AIDistance - (factor * (i+1)))) {
					intermediateSpeed = firstSpeed - (newSpeedFactor * (i+1));
					break;
				}
			}
			// Switching to stopped inside waitAtStation keeps Update from calling this again, so
			// the stop coroutine starts only once.
			if (DummyTrainWalker.Speed [trainNumber] <= 0.5f) {
				DummyTrainWalker.Speed [trainNumber] = 0;
				StartCoroutine(waitAtStation());
			}
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}
	
	/// <summary>
	/// Moves the speed 0.3 per frame toward intermediateSpeed.
	/// </summary>
	private void alterSpeed(){
		try {
			if (DummyTrainWalker.Speed [trainNumber] > intermediateSpeed) {				
				DummyTrainWalker.Speed [trainNumber] = DummyTrainWalker.Speed [trainNumber] - 0.3f;
			}
			if (DummyTrainWalker.Speed [trainNumber] < intermediateSpeed) {
				DummyTrainWalker.Speed [trainNumber] = DummyTrainWalker.Speed [trainNumber] + 0.3f;
			}
		} catch (Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}
	
	/// <summary>
	/// The doors stay open for 15 seconds. Two seconds after they close, the train returns to
	/// selecting, which resets its target speed to 30.
	/// </summary>
	IEnumerator waitAtStation(){
		state = AITrainState.stopped;
		GetComponent<DoorsOpen>().openDoors();
		yield return new WaitForSeconds(15);
		GetComponent<DoorsOpen>().closeDoors();
		yield return new WaitForSeconds(2);
		state = AITrainState.selecting;
		yield return null;
	}
}
