/*
 * Drives a crowd character in one of three modes picked by type: walking back and forth along
 * numbered checkpoints, sitting at a point, or idling at a point. Every mode ends in
 * MoveTowardsDoor, which waits for isloaded and for MainController.totalDoors to be nonzero, then
 * walks to the nearest entry of possibleTargets and deactivates the character. Walking is a chain
 * of Traverse coroutines, each starting the next on arrival. A child named Phone is found at start
 * and shown only in the phone idle.
 */
using UnityEngine;
using System.Collections;

public class HumanMovement : MonoBehaviour
{
	public  GameObject 										path;
	private string											playingAnim;
	public  GameObject[] 									checkpoints;
    private int												totalcp;
    private int												nextcp;
    private float                                           speed;
    private bool                                            increment;
    public  bool                                            isloaded;
    public  int                                             type;               // 1 = Walking Human, 2 = Sitting Human, 3 = Idle Human
    private GameObject                                      target;
    /// <summary>
    /// Static, so it is shared by every instance; MoveTowardsDoor reads index 0, so it must hold at
    /// least one target before that coroutine gets past its waits.
    /// </summary>
    public 	static GameObject[] 							possibleTargets;
	private Vector3  										targetPos;
	public  float                                           init_y;
	public  GameObject                                      point;
	public  GameObject                                      phone;
	
	/// <summary>
	/// Static, so it holds whichever Traverse coroutine any walking human started last, not one per
	/// instance.
	/// </summary>
	public  static Coroutine 								traverseCoroutine;
	private string											walk		="walk";
	private string											sitdown		="sitting";
	private string											standup		="standing";
	private string											idle_man	="idle_man";
	private string											idle_woman	="idle_woman";
	private string											idle_phone	="idle_phone";
	private string											idle_arms	="idle_arms";
	
	void Start()
	{
		try
		{
			speed = 2.0f;
			
			//Initialize the human looping / sitting
			if (type == 1)
			{
				WalkingHumanInit();
			}
			else if (type == 2)
			{
				SittingHumanInit();
			}
			else if (type == 3)
			{
				StartCoroutine (IdleHumanInit());
			}
			// Runs after the type setup, so the phone is hidden here; the idle coroutine shows it
			// only after its random wait, which comes later.
			findPhone();
			phone.SetActive(false);
		}
		catch (System.Exception e)
		{
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	private void findPhone()
	{
		try
		{
			// find transforms of the object
			Transform[] objTransforms = gameObject.GetComponentsInChildren<Transform>();
			GameObject[] gameObjectList = new GameObject[objTransforms.Length];

			int count = 0;
			// GetComponentsInChildren includes this object's own Transform; the loop stops at the
			// first "Phone", and if none matches, phone keeps its previous value.
			foreach (Transform trans in objTransforms)
			{
				gameObjectList[count] = trans.gameObject;
				
				if (gameObjectList[count].name == "Phone")
				{
					phone =  gameObjectList[count];
					break;
				}
				count++;
			}
		}
		catch (System.Exception e)
		{
			PluginManager.handleException(e.StackTrace.ToString());
		}
		
		
	}
	
	IEnumerator IdleHumanInit()
	{
		transform.position = point.transform.position;
		transform.rotation = point.transform.rotation;
		
		// The integer overload excludes the upper bound, so rand is 0 or 1.
		int rand = Random.Range(0,2);
		float waitTime = Random.Range(0f,0.5f);
		
		yield return new WaitForSeconds (waitTime);
		if (rand == 0)
		{
			animation.Play (idle_woman);		
		}
		if (rand == 1)
		{
			animation.Play (idle_phone);	
			playingAnim			= idle_phone;
			phone.SetActive(true);
		}
		StartCoroutine (MoveTowardsDoor());
		yield return null;
	}
	
	private void SittingHumanInit()
	{
		try
		{
			transform.position = point.transform.position;			
			transform.rotation = point.transform.rotation;			
			animation.Play (sitdown);
			StartCoroutine (MoveTowardsDoor());
		}
		catch (System.Exception e)
		{
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	private void WalkingHumanInit()
	{
		try
		{
			nextcp = 0;
			increment = true;
			
			// The count is reduced by one because the path's own Transform is included; children
			// must be named "0", "1", …, so a path with children "0" to "3" gives 4 checkpoints.
			checkpoints = new GameObject[path.GetComponentsInChildren<Transform>().Length - 1];
			
			for (int i = 0; i < checkpoints.Length; i++)
			{
				checkpoints[i] 		= path.transform.FindChild ( "" + i ).gameObject;
			}
			
			float dist 	= Vector3.Distance (transform.position, checkpoints[0].transform.position);
			nextcp 			= 0;
			totalcp 		= checkpoints.Length;
			
			// Starts the walk at the checkpoint nearest to the character's current position.
			for (int i = 1; i < checkpoints.Length; i++)
			{
				if (dist > Vector3.Distance (transform.position, checkpoints[i].transform.position))
				{
					dist 	= Vector3.Distance (transform.position, checkpoints[i].transform.position);
					nextcp 	= i;
				}
			}
			
			traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));
		}
		catch (System.Exception e)
		{
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	IEnumerator Traverse(GameObject from, GameObject to)
	{
		Quaternion targetRotation 	= Quaternion.LookRotation(to.transform.position - from.transform.position);
		float lerpfloat 			= 0.0f;
		yield return null;

		// Ends once within 1 unit of the checkpoint, or as soon as isloaded is set.
		while(Vector3.Distance(gameObject.transform.position, to.transform.position) > 1.0f && !isloaded)
		{
			if (animation.isActiveAndEnabled)
			{		
				//Play the walk animation
				if (!animation.IsPlaying (walk))
				{
					float animTime = Random.Range(0f,0.5f);
					yield return new WaitForSeconds(animTime);
					animation.Play (walk);
				}	
				//Rotate and move forward
				
				//Rotation between Check Points
				lerpfloat += 0.02f;
				// Traverse is always started with this object as from, so each frame slerps from
				// the current rotation with t growing by 0.02; after 50 moving frames it switches
				// to LookAt.
				transform.position   += transform.forward * speed * Time.deltaTime;
				if (lerpfloat > 1.0f)
				{
					transform.LookAt(to.transform.position);
				}
				else
					transform.rotation = Quaternion.Slerp(from.transform.rotation, targetRotation, lerpfloat);
			}
		
			yield return null;
		}
		// Ping-pong over the checkpoints: with 4 of them the order is 0,1,2,3,2,1,0,1…, since at 3
		// nextcp drops to 2 and increment flips to false.
		if (increment) 
		{
			if(nextcp < totalcp - 1)
			{
				nextcp++;
			}
			else
			{
				nextcp--;
				increment = false;
			}
		}
		else
		{
			if (nextcp > 0)
			{
				nextcp--;
			}
			else
			{
				nextcp++;
				increment = true;
			}
		}
		// Once isloaded is set, the chain stops and the door walk takes over.
		if(!isloaded)
		{	
			traverseCoroutine = StartCoroutine(Traverse(gameObject,checkpoints[nextcp]));	
		}
		else
		{
			StartCoroutine(MoveTowardsDoor());
		}
	}
	
	IEnumerator MoveTowardsDoor()
	{
		while (!isloaded)
		{
			yield return null;
		}
		while(MainController.totalDoors == 0)
		{
			yield return null;	
		}
		if (type == 2)
		{
			animation.Play (standup);
			// Gives the stand-up animation 1.1 seconds before walking.
			yield return new WaitForSeconds (1.1f);
		}
		
		float distance 			    = Vector3.Distance(transform.position, possibleTargets[0].transform.position);
		target 					    = possibleTargets[0];
	
		int count = 0;

		// Keeps the target nearest to the character; index 0 is compared again, which changes
		// nothing.
		while((count < possibleTargets.Length)) 
		{
			if (distance > Vector3.Distance(transform.position, possibleTargets[count].transform.position))	
			{
				distance 		= Vector3.Distance(transform.position, possibleTargets[count].transform.position);
				target 			= possibleTargets[count];
			}
			count++;	
		}
		
		
		//Move towards door
		while(Vector3.Distance(transform.position, targetPos) > 1.0f) 
		{
			targetPos 		=	target.transform.position;
			// Keeps the character at its own height, so it moves only horizontally.
			targetPos.y		=	transform.position.y;
			Quaternion rotationTarget = Quaternion.LookRotation((targetPos - transform.position).normalized);
			// Turns gradually toward the target at a rate of 5 per second while moving at speed.
			transform.rotation = Quaternion.Lerp(transform.rotation, rotationTarget, Time.deltaTime * 5f);
			transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
			if(!animation.IsPlaying(walk))
			{
				animation.Play(walk);
			
				// The phone is hidden as soon as walking starts.
				if (phone.activeInHierarchy)
				{
					phone.SetActive(false);
				}
			}
			yield return null;
		}
	
		//Character when dissapears
		gameObject.SetActive(false);
		

		// The child name joins both numbers as text; for example, stCamCount 2 and spline 3 give
		// "walkCamPerson23". Above spline 5, 7 - stCamCount is used instead. When the child
		// exists, the camera is set to index 6 and repositioned.
		if (MainController.spline <= 5)
		{
			if (gameObject.transform.FindChild("walkCamPerson" + MainController.stCamCount + MainController.spline))
			{
				InputController.camCount = 6;
				InputController.camRepos();
			}
		}
		else
		{
			if (gameObject.transform.FindChild("walkCamPerson" + (7 - MainController.stCamCount) + MainController.spline))
			{
				InputController.camCount = 6;
				InputController.camRepos();
			}
		}
		yield return null;
	}		
}
