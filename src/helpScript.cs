/*
 * Shows one-time driving hints while help is enabled for the session. init binds the static UI
 * references, clears the queue and decides from the saved helpCounter and tutorial settings
 * whether help is required. Each frame, Update queues a hint id the first time its game condition
 * holds, and shows the oldest queued id whenever none is on screen. helpMessage fills both text
 * fields with the translated hint, places the arrow and starts helpArrowMove. That coroutine
 * sweeps the arrow fifteen times, then hides the menu so the next id can show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class helpScript : MonoBehaviour {

	public static GameObject HelpMenu;
	public static GameObject helpArrow;
	public static GameObject arrowParent;
	public static GameObject skipHelp;
	public static Text helpText;
	public static Text helpText2;
	public static TextMesh arrowText;
	public static TextMesh arrowText2;
	/// <summary>
	/// Indexed by hint id 1 to 11; true means the hint has not been queued yet. Index 0 is never
	/// read.
	/// </summary>
	public static bool[] helpFlag;
	/// <summary>
	/// init fills only slots 1 to 9, so hints 10 and 11 reuse points 9 and 8.
	/// </summary>
	public static GameObject[] arrowPoint=new GameObject[10];

	float incrementValue=0.25f;
	/// <summary>
	/// Static sweep count shared with helpArrowMove; helpMessage resets it before each hint.
	/// </summary>
	public static int counter=0;
	public static bool arrowFlag=true;
	public static bool helpDisplayed=false;
	public static bool helpRequired=false;
	public static List<int> helpQueue=new List<int>();


	/// <summary>
	/// Must run before Update, which dereferences helpFlag and the UI objects set here.
	/// </summary>
	public static void init(){
		helpFlag=new bool[]{true, true,true,true,true,true,true,true,true,true,true,true};
		helpText=GameObject.Find("helpText").GetComponent<Text>();
		helpText.text=string.Empty;
		helpText2=GameObject.Find("helpText2").GetComponent<Text>();
		helpText2.text=string.Empty;
		arrowText=GameObject.Find("arrowTex").GetComponent<TextMesh>();
		arrowText.text=string.Empty;
		arrowText2=GameObject.Find("arrowTex2").GetComponent<TextMesh>();
		arrowText2.text=string.Empty;
		for(int i=1;i<=9;i++){
			arrowPoint[i]=GameObject.Find("ArrowPoint"+i);
		}
		SelectLanguage.changeFont(helpText);
		SelectLanguage.changeFont(helpText2);
		skipHelp=GameObject.Find("skipHelp");
		HelpMenu=GameObject.Find("HelpMenu");
		helpArrow=GameObject.Find("helpArrow");
		arrowParent=GameObject.Find("arrowParent");
		helpDisplayed=false;
		helpQueue.Clear();
		helpQueue.TrimExcess();
		HelpMenu.SetActive(false);
		skipHelp.SetActive(false);
		helpRequired = false;
		// Help is on for the first five sessions as the stored counter goes from 0 to 5. The value
		// 10 written by removeHelp keeps help off afterwards.
		if(PlayerPrefs.GetInt("helpCounter")<5){
			PlayerPrefs.SetInt("helpCounter",PlayerPrefs.GetInt("helpCounter")+1);
			helpRequired = true;
		}
		// A pending tutorial request forces help once and is cleared in the saved settings so it
		// does not repeat.
		if(MainController.tutorial==1){
			MainController.tutorial=0;
			PlayerPrefs.SetInt("tutorial",0);
			helpRequired=true;
		}
	}

	void messageQueue(int q){
		helpQueue.Add(q);
	}

	void Update(){
		try{
			// helpDisplayed holds back the next id until helpArrowMove finishes the current one.
			if(helpQueue.Count>0 && !helpDisplayed){
				helpMessage(helpQueue[0]);
				helpQueue.RemoveAt(0);
				helpQueue.TrimExcess();
			}
			if(helpRequired){
				// Hint 10 is checked only after hint 9 has been queued, so the close-door hint
				// cannot appear before the open-door one.
				if(helpFlag[9]){
					if(MainController.trainObject.GetComponent<DoorsOpen>().doorState==-1){
						messageQueue(9);
						helpFlag[9]=false;
					}
				}else if(helpFlag[10] && MainController.trainObject.GetComponent<DoorsOpen>().doorState==1){
					messageQueue(10);
					helpFlag[10]=false;
				}
			}
			if(helpRequired && InputController.isRunning){
				if(helpFlag[1]){
					if(InputController.isRunning){
						messageQueue(1);
						helpFlag[1]=false;
					}
				}if(helpFlag[2] && SignalMechanism.trainPos>SignalMechanism.cautionID[MainController.spline,SignalMechanism.cautionCounter]-150){
					if(SignalMechanism.caution[SignalMechanism.cautionCounter].transform.renderer.materials[1].mainTexture==SignalMechanism.yel1){
						messageQueue(2);
						helpFlag[2]=false;
					}
				}if(helpFlag[3] && InputController.appliedSpeed>SignalMechanism.speedLimit[MainController.spline,SignalMechanism.speedCounter]){ 
					messageQueue(3);
					helpFlag[3]=false;
				}if(helpFlag[4] && SignalMechanism.trainPos >SignalMechanism.interID[MainController.spline,SignalMechanism.interCounter]-150){
					if(SignalMechanism.inter[SignalMechanism.interCounter].transform.renderer.materials[1].mainTexture==SignalMechanism.red){
						messageQueue(4);
						helpFlag[4]=false;
					}
				}if(helpFlag[5] && MainController.stationDistance<100){
					messageQueue(5);
					helpFlag[5]=false;
				}if(helpFlag[6] &&SignalMechanism.timeLeft< SignalMechanism.travelTime[MainController.spline,SignalMechanism.signalCounter]/2){
					messageQueue(6);
					helpFlag[6]=false;
				}if(helpFlag[7] && SignalMechanism.brakeP>0){
					messageQueue(7);
					helpFlag[7]=false;
				}if(helpFlag[8] && SignalMechanism.timeLeft< SignalMechanism.travelTime[MainController.spline,SignalMechanism.signalCounter]/3){
					messageQueue(8);
					helpFlag[8]=false;
				}if (helpFlag[11] && !SignalMechanism.statPenFlag){
					
					messageQueue(11);
					helpFlag[11]=false;
					
				}
			}
		}catch{}
	}

	void helpMessage(int a){
		try{
		helpDisplayed=true;
		HelpMenu.SetActive(true);
		// The skip button appears only in the session where the saved counter has just reached 2.
		if(PlayerPrefs.GetInt("helpCounter")==2){
			skipHelp.SetActive(true);
		}
		
		if(a==11){
			helpArrow.transform.position=arrowPoint[8].transform.position;
		}else if(a==10){
			helpArrow.transform.position=arrowPoint[9].transform.position;
		}else{
			helpArrow.transform.position=arrowPoint[a].transform.position;
		}
		// Resetting the offset and the direction makes every hint's arrow start its sweep from the
		// same place.
		arrowParent.transform.localPosition=new Vector3(0,0,0);
		arrowFlag=true;
		switch(a){
		case 1:
			helpText.text="PUSH ACCELERATOR UP TO MOVE TRAIN";
			// The English sentence is the lookup key for the translation. Both Text fields show
			// the same result, and both arrow meshes show the same letter.
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="C";
			arrowText2.text="C";
			break;
		case 2:
			helpText.text="YELLOW LIGHT DENOTES THAT UPCOMING SIGNAL IS RED";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="B";
			arrowText2.text="B";
			break;
		case 3:
			helpText.text="ALWAYS DRIVE WITHIN SPEED LIMITS TO AVOID DERAILMENT";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="D";
			arrowText2.text="D";
			break;
		case 4:
			helpText.text="NOT STOPPING AT RED SIGNAL WILL RESULT IN PENALTY";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="B";
			arrowText2.text="B";
			break;
		case 5:
			helpText.text="STOP THE TRAIN WHEN DISTANCE IS LESS THAN 15";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="D";
			arrowText2.text="D";
			break;
		case 6:
			helpText.text="REACH NEXT STATION IN TIME";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="C";
			arrowText2.text="C";
			break;
		case 7:
			helpText.text="USE OF EMERGENCY BRAKE RESULTS IN PENALTY";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="B";
			arrowText2.text="B";
			break;
		case 8:
			helpText.text="TO REVERSE THE TRAIN STOP AND PRESS HERE";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="A";
			arrowText2.text="A";
			break;
		case 9:
			helpText.text="PRESS BUTTON TO OPEN DOOR";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="A";
			arrowText2.text="A";
			break;
		case 10:
			helpText.text="PRESS BUTTON TO CLOSE DOOR";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="A";
			arrowText2.text="A";
			break;
		case 11:
			helpText.text="REVERSE THE TRAIN TO REACH THE MISSED STATION";
			helpText.text=SelectLanguage.messageTranslate(helpText.text);
			helpText2.text=helpText.text;
			arrowText.text="A";
			arrowText2.text="A";
			break;
		default:
			break;
		}
		counter=0;
		}catch{}
		// Starts even if the setup above threw, so the menu is still hidden and helpDisplayed
		// cleared after the sweeps.
		StartCoroutine(helpArrowMove(a));
	}

	/// <summary>
	/// Hints 2, 4 and 7 to 11 sweep along x and the others along z, between 0 and 5. Each frame
	/// moves by 0.25 × deltaTime × 60, about 0.25 at 60 fps. One sweep therefore takes about 20
	/// frames, and fifteen sweeps about 5 seconds.
	/// </summary>
	IEnumerator helpArrowMove(int ap){

		while(counter<15){
			if(ap==2 || ap==4 || ap==7 ||ap==8 || ap==9 || ap==10 || ap==11){
				if(arrowFlag){
					while(arrowParent.transform.localPosition.x<5){
						arrowParent.transform.localPosition=new Vector3(arrowParent.transform.localPosition.x+incrementValue*Time.deltaTime*60,arrowParent.transform.localPosition.y,arrowParent.transform.localPosition.z);
						yield return null;
					}
					arrowFlag=false;
					counter++;
				}
				else{
					while(arrowParent.transform.localPosition.x>0){
						arrowParent.transform.localPosition=new Vector3(arrowParent.transform.localPosition.x-incrementValue*Time.deltaTime*60,arrowParent.transform.localPosition.y,arrowParent.transform.localPosition.z);
						yield return null;
					}
					arrowFlag=true;
					counter++;
				}
			}else{
				if(arrowFlag){
					while(arrowParent.transform.localPosition.z<=5){
						arrowParent.transform.localPosition=new Vector3(arrowParent.transform.localPosition.x,arrowParent.transform.localPosition.y,arrowParent.transform.localPosition.z+incrementValue*Time.deltaTime*60);
						yield return null;
					}
					arrowFlag=false;
					counter++;
				}
				else{
					while(arrowParent.transform.localPosition.z>=0){
						arrowParent.transform.localPosition=new Vector3(arrowParent.transform.localPosition.x,arrowParent.transform.localPosition.y,arrowParent.transform.localPosition.z-incrementValue*Time.deltaTime*60);
						yield return null;
					}
					arrowFlag=true;
					counter++;
				}
			}
		}
		// Clearing helpDisplayed lets Update dequeue the next hint.
		helpText.text=string.Empty;
		helpText2.text=string.Empty;
		HelpMenu.SetActive(false);
		skipHelp.SetActive(false);
		helpDisplayed=false;
		yield return null;
	}


	/// <summary>
	/// Turns help off for this session and later ones; a hint already on screen still finishes its
	/// sweeps.
	/// </summary>
	public void removeHelp(){
		helpRequired=false;
		skipHelp.SetActive(false);
		helpQueue.Clear();
		PlayerPrefs.SetInt("helpCounter",10);
	}
}
