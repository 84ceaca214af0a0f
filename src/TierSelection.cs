/*
 * Slides the level-select trains to target x positions. The trains are found once by name into a
 * static array indexed by tier 1 to 3 and train 1 to 2. tierSwitch moves the first trains, waits
 * five seconds, then moves the second trains.
 */
using UnityEngine;
using System.Collections;

public class TierSelection : MonoBehaviour {

	static GameObject[,] trains=new GameObject[4,3];
	
	// Use this for initialization
	void Start () {
		for(int i=1;i<4;i++){
			for(int j=1;j<3;j++)
				trains[i,j]=GameObject.Find("Tier"+i+"Train"+j);
		}
	}

	/// <summary>
	/// Recurses in 0.5 steps within a single call, so the train lands on its end x in one frame;
	/// going from 470 to 586 takes 232 steps. Train 2 moves toward lower x, the others toward
	/// higher x.
	/// </summary>
	public static void trainSwitch(int tier,int train,float st,float lt){
		trains[tier,train].transform.position=new Vector3(st,trains[tier,train].transform.position.y,trains[tier,train].transform.position.z);
		if(train==2){
			if(st>lt){st-=0.5f;trainSwitch(tier,train,st,lt);}
		}else{
			if(st<lt){st+=0.5f;trainSwitch(tier,train,st,lt);}
		}
	}

	public static IEnumerator tierSwitch(int previousTier,int newTier) {
		if(previousTier==0){
			trainSwitch(newTier,1,470,586);
			yield return new WaitForSeconds(5);
			trainSwitch(newTier,2,748,574);
		}else{
			trainSwitch(newTier,1,470,586);
			trainSwitch(previousTier,1,586,800);
			yield return new WaitForSeconds(5);
			trainSwitch(previousTier,2,574,300);
			trainSwitch(newTier,2,748,574);
		}
		yield return null;
	}
}
