/*
 * Fills a station with animated passengers and removes them once the train has taken them on.
 * Start takes nine scene templates, clones extra people from them and stands everyone at distinct
 * random idle points. It then turns some of them into walkers on paths and some into sitters on
 * random seats, each driven by an added HumanMovement. Update steps through its states: 1 waits
 * for this station to become the active one, 3 is Loadppl waiting for MainController.loadPeople to
 * clear, and 2 waits for the train to pass distanceTrigger. A self-restarting checkPeople
 * coroutine switches animations on only when the train is near.
 */
using UnityEngine;
using System.Collections;

public class StationScript : MonoBehaviour {
	GameObject[] idlePos = new GameObject[20];
	GameObject[] sittingPos = new GameObject[20];

	private bool walkCamPosSet;

	public static GameObject train;
	public GameObject peopleParent;
	public GameObject idleParent;
	public GameObject sittingParent;
	public int station;
	public int spline;
	public GameObject[] walkingParent;

	public static bool checkPeopleCall=false;

	GameObject[] people;
	int peopleWalk;
	int peopleIdle;
	int peopleSitting;
	int[] type;
	int[] randomPosition;
	int[] randomSitPosition;
	int uniquePeople;
	int totalPeople;
	int state;
	float distanceTrigger;
	bool waitfortrigger;

	int maxPeople;


	void Start() {
		try {
			maxPeople=12;
			// Integer Random.Range excludes its maximum, so peopleWalk is always 3, peopleSitting
			// is 3 or 4, and totalPeople is 10 or 11.
			peopleWalk = Random.Range (3, 4);
			peopleSitting = Random.Range (3,5);
			totalPeople=Random.Range(10,maxPeople);
			type = new int[totalPeople];
			people = new GameObject[totalPeople];
			randomPosition = new int[totalPeople];
			randomSitPosition = new int[peopleSitting];
			distanceTrigger = MainController.limitPos[spline,station];
			train = InputController.FirstCar;
			state =0;
			uniquePeople=9;

			// The first nine people must exist as children named AI0 to AI8; slots from index 9
			// onward are clones parented under the same object.
			for (int i=0;i<uniquePeople;i++) {
				people[i] = peopleParent.transform.FindChild ("AI" + i).gameObject;
			}

			for (int i = uniquePeople; i < totalPeople; i++) {
				people [i] = (GameObject)Instantiate (people [(Random.Range (0, uniquePeople))]);
				people [i].transform.parent = peopleParent.transform;
			}
			for (int i = 0; i < 20; i++) {
				idlePos [i] = idleParent.transform.FindChild ("cp" + i).gameObject;
			}
			for (int i = 0; i < sittingPos.Length; i++) {

				sittingPos [i] = sittingParent.transform.transform.FindChild ("Sit" + i).gameObject;
			}
			// Idle indices are distinct and drawn from 1 to 19, so no two people share an idle
			// point and cp0 is never chosen.
			randomPosition = assignRandomPos (randomPosition.Length, idlePos.Length);
			randomSitPosition = assignRandomPos (randomSitPosition.Length, sittingPos.Length);

			for (int i = 0; i < totalPeople; i++) {
				people [i].transform.position = idlePos [randomPosition [i]].transform.position;
				people [i].transform.rotation = idlePos [randomPosition [i]].transform.rotation;
				people [i].SetActive (true);
				people [i].AddComponent<HumanMovement> ().type = 3;
				people [i].GetComponent<HumanMovement> ().point = idlePos [randomPosition [i]];
				type [i] = 3;
			}
			int temp = 0;
			// Only people who are still idle (type 3) are converted. temp is incremented before it
			// indexes walkingParent, so walkers use paths 1 to peopleWalk.
			while (temp < peopleWalk) {
				int randomNum = Random.Range (0, totalPeople);
				if (type [randomNum] == 3) {
					temp++;
					// Only the first walker gets a child anchor at head height, and its name
					// carries the station and a route number.
					if (!walkCamPosSet) {
						walkCamPosSet = true;
						GameObject walkCameraPerson=new GameObject();
						walkCameraPerson.transform.parent=people[randomNum].transform;
						walkCameraPerson.transform.localPosition=new Vector3(0f,1.55f,0.024f);
						walkCameraPerson.transform.localEulerAngles=new Vector3(0f,0f,0f);
						if(MainController.getTier()==3){
							int counter;

							if(MenuScript.gameType==1)
								counter=LevelManagement.path[LevelManagement.tier,LevelManagement.scenario];
							else{
								// Example: routeCount 1 with fromCount greater than toCount gives
								// counter 4, so at station 2 the anchor is named walkCamPerson24.
								if(MenuScript.fromCount<MenuScript.toCount)
									counter=MenuScript.routeCount;
								else
									counter=MenuScript.routeCount+3;
							}
							walkCameraPerson.gameObject.name="walkCamPerson"+station+counter;
						}else
							walkCameraPerson.gameObject.name="walkCamPerson"+station+""+spline;
					}
					people [randomNum].GetComponent<HumanMovement> ().type = 1;
					people[randomNum].GetComponent<HumanMovement>().path=walkingParent[temp];
					type [randomNum] = 1;

				}
			}
			temp = 0;
			// Walkers and sitters together number at most 7, fewer than the 10 or more people, so
			// both picking loops always find idle people to convert.
			while(temp<peopleSitting){
				int randomNum=Random.Range(0,totalPeople);
				if (type [randomNum] == 3) {
					people [randomNum].GetComponent<HumanMovement> ().type = 2;
					people [randomNum].GetComponent<HumanMovement> ().point = sittingPos [randomSitPosition[temp]];
					type [randomNum] = 2;
					temp++;
				}
			}
		}catch(System.Exception err){
			PluginManager.handleException(err.StackTrace.ToString());
		}
		StartCoroutine(checkPeople());
	}

	/// <summary>
	/// Update calls this every frame in state 1, but Loadppl switches the state to 3 at once, so
	/// the coroutine starts only once per arrival.
	/// </summary>
	void loadP(){
		if(MainController.loadPeople){
			for(int i=0;i<totalPeople;i++){
				people[i].GetComponent<HumanMovement>().isloaded=true;
			}
			StartCoroutine(Loadppl());
		}
	}


	void Update() {
		try{
			if (state == 0) {
				state = 1;
			}
			if (state == 1) {
				// In tier 3 the station matches stCamCount directly when spline is 3; otherwise it
				// matches the mirrored 7 - stCamCount, so stCamCount 2 selects station 5.
				if(MainController.getTier()==3){
					if(MainController.spline==3){
						if(station==MainController.stCamCount){
							loadP();
						}
					}else{
						if(station==7-MainController.stCamCount){
							loadP();
						}
					}
				}else{
					if(station==MainController.stCamCount && spline==MainController.spline){
						loadP();
					}
				}


			}
			if (state == 2) {
				// Once the train passes this station's limit position, the cycle returns to state
				// 0 and checkPeople resumes toggling animations.
				if (SignalMechanism.trainPos > distanceTrigger) {
					state = 0;
					waitfortrigger = false;
				}
			}
		}catch(System.Exception err){PluginManager.handleException(err.StackTrace.ToString());}
	}

	/// <summary>
	/// Setting waitfortrigger stops checkPeople from toggling animations during loading. After
	/// loadPeople clears, the whole group is hidden and every HumanMovement is removed.
	/// </summary>
	IEnumerator Loadppl(){

		waitfortrigger=true;
		state=3;
		while(MainController.loadPeople){
			yield return new WaitForSeconds(0.1f);
		}
		peopleParent.SetActive(false);
		state=2;
		for(int i=0;i<totalPeople;i++){
			Destroy(people[i].GetComponent<HumanMovement>());
		}
	}

	/// <summary>
	/// Returns ranLen distinct random values from 1 to pos_array_len - 1. The -10 fill keeps
	/// unfilled slots from matching any candidate. ranLen must not exceed pos_array_len - 1, or the
	/// loop never ends.
	/// </summary>
	int[] assignRandomPos(int ranLen,int pos_array_len){
		int[] temp=new int[ranLen];
		try{
		for(int i=0;i<temp.Length;i++)
			temp[i]=-10;
		int j=0;
		while(j<temp.Length){
			bool flag=false;
			int r=Random.Range(1,pos_array_len);
			for(int i=0;i<temp.Length;i++){
				if(temp[i]==r){
					flag=true;
					break;
				}
			}
			if(!flag){
				temp[j]=r;
				j++;
			}
		}
		}catch(System.Exception err){
			PluginManager.handleException(err.StackTrace.ToString());
		}
		return temp;
	}

	/// <summary>
	/// Waits for the first car, then checks every 5 seconds by starting a fresh copy of itself
	/// instead of looping.
	/// </summary>
	IEnumerator checkPeople(){
		while(InputController.FirstCar==null){
			yield return null;
		}
		yield return new WaitForSeconds(5f);
		if(!waitfortrigger){
			if(Vector3.Distance (peopleParent.transform.position,InputController.FirstCar.transform.position)<300){
				for (int i = 0; i < people.Length; i++) {
					if(!people[i].animation.enabled)
						people[i].animation.enabled=true;
				}
			}else{
				for (int i = 0;i<people.Length;i++){
					if(people[i].animation.enabled)
						people[i].animation.enabled=false;
				}
			}
		}
		StartCoroutine(checkPeople());
	}

}
