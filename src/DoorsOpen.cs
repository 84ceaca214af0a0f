/*
 * Animates a train's doors. Start classifies each door once, from its name, its parent's name and
 * the signs of its local x and z; openDoors and closeDoors then start one coroutine per selected
 * door. Opening steps a door outward along x, then slides it along z, and closing reverses both
 * steps. doorState is -1 for closed, 0 for moving and 1 for open, and each finished door sets it
 * again. Unless this object is tagged DummyTrain, each change plays a notification sound and calls
 * InputController.doorFunction, and the O and C keys trigger the two calls.
 */
using UnityEngine;
using System.Collections;

public class DoorsOpen : MonoBehaviour
{
    /// <summary>
    /// Must be filled before Start, which reads each door's parent; for train 6 its grandparent is
    /// read too.
    /// </summary>
    public GameObject[] door;

    /// <summary>
    /// 2 for a door under a parent named Double, otherwise 1.
    /// </summary>
    private int[] type;

    /// <summary>
    /// doorLR is 1 for a door at negative local x, which opens toward more negative x, and 2
    /// otherwise. doorFB is 1 for a door that slides toward negative z and 2 for one that slides
    /// toward positive z.
    /// </summary>
    private int[] doorLR;
    private int[] doorFB;


    /// <summary>
    /// Closed positions, taken once in Start; every open and close measures its targets from these.
    /// </summary>
    private float[] origX;
    private float[] origZ;



    public int doorState = -1;


    /// <summary>
    /// Speed in units per second: the 0.1 outward step takes 0.2 s and the 0.89 slide about 1.8 s.
    /// </summary>
    private float incrementValue = 0.5f;
    private float outDistance = 0.1f;
    private float slideDistance = 0.89f;


    /// <summary>
    /// Static, so it is shared by every DoorsOpen. Each Start clears it and sets it again when its
    /// own setup ends without an exception.
    /// </summary>
    public static bool initialized = false;
    void Start()
    {
        try{

            doorState = -1;
            initialized = false;

            type = new int[door.Length];
            doorLR = new int[door.Length];
            doorFB = new int[door.Length];
            origX = new float[door.Length];
            origZ = new float[door.Length];

            for (int i = 0; i < door.Length; i++)
            {
                
                if (door[i].transform.parent.name == "Double")
                {
                    type[i] = 2;
                }
                else
                {
                    type[i] = 1;
                }

                origX[i] = door[i].transform.localPosition.x;
                origZ[i] = door[i].transform.localPosition.z;

                if (origX[i] < 0)
                {
                    doorLR[i] = 1;
                }
                else
                {
                    doorLR[i] = 2;
                }

                if (type[i] == 1)
                {
                    // A single door at positive z gets 1 and slides toward negative z; one at zero
                    // or negative z slides toward positive z.
                    if (origZ[i] > 0)
                    {
                        doorFB[i] = 1;
                    }
                    else
                    {
                        doorFB[i] = 2;
                    }

                }
                else if (type[i] == 2)
                {

                    // Double doors are classified by name instead. A name other than DoorL or
                    // DoorR leaves 0, which the coroutines treat like 2.
                    if (door[i].name == "DoorL")
                    {
                        doorFB[i] = 1;
                    }
                    else if (door[i].name == "DoorR")
                    {
                        doorFB[i] = 2;
                    }

                }
                
                // The rename comes after the name test, so DoorL and DoorR are recognised only in
                // this first pass.
                door[i].name = "Door " + i;
            }

            initialized = true;

        }catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }

    }

    public IEnumerator DoorOpen(GameObject d, int DLR, int DFB, float OGX, float OGZ)
    {


        if(this.gameObject.tag != "DummyTrain")
        {
            SoundManager.NotifSound[3].Play();
        }
        


        // The loops start from the door's current position, not from OGX. The final assignment
        // snaps the door to the exact target, so per-frame overshoot never accumulates.
        float door_x = d.transform.localPosition.x;

        //in cases where we want the door to slide 
        if (DLR == 1)
        {
            while(door_x > OGX - outDistance)
            {
                door_x -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(door_x, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }

            d.transform.localPosition = new Vector3(OGX - outDistance, d.transform.localPosition.y, d.transform.localPosition.z);
        }
        else
        {
            while (door_x < OGX + outDistance)
            {
                door_x += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(door_x, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }

            d.transform.localPosition = new Vector3(OGX + outDistance, d.transform.localPosition.y, d.transform.localPosition.z);
        }

        // Read after the x phase has finished, so the z movement begins only once the door stands
        // clear.
        float door_z = d.transform.localPosition.z;

        if (DFB == 1)
        {

            while (door_z > OGZ - slideDistance)
            {
                door_z -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, door_z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ - slideDistance);
        }
        else
        {
            while (door_z < OGZ + slideDistance)
            {
                door_z += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, door_z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ + slideDistance);
        }

        // Each door sets this when it finishes, so with several doors the state is written, and
        // doorFunction is called, once per door.
        doorState = 1;
        if(this.gameObject.tag != "DummyTrain")
        {
            InputController.doorFunction();
        }
            yield return null;
    }

    public IEnumerator DoorClose(GameObject d, int DLR, int DFB, float OGX, float OGZ)
    {


        if(this.gameObject.tag != "DummyTrain")
        {
            SoundManager.NotifSound[4].Play();
        }
        


        // Closing runs z back first and then x, the reverse of opening, so the door moves back
        // inward only once it is realigned.
        float door_z = d.transform.localPosition.z;

        if (DFB == 1)
        {
            while (door_z < OGZ)
            {
                door_z += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, door_z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ);

        }
        else
        {
            while (door_z > OGZ)
            {
                door_z -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, door_z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ);
        }

        float door_x = d.transform.localPosition.x;
        //in cases where we want the door to slide 
        if (DLR == 1)
        {
             
            while (door_x < OGX)
            {
                door_x += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(door_x, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }

            d.transform.localPosition = new Vector3(OGX, d.transform.localPosition.y, d.transform.localPosition.z);
        }
        else
        {
            
            while (door_x > OGX)
            {
                door_x -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(door_x, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }

            d.transform.localPosition = new Vector3(OGX, d.transform.localPosition.y, d.transform.localPosition.z);
        }

        doorState = -1;
        if(this.gameObject.tag != "DummyTrain")
        {
            InputController.doorFunction();
        }
        yield return null;
    }

    public void openDoors()
    {
        try
        {

            // 0 marks the doors as moving until the coroutines finish.
            doorState = 0;
            if (this.gameObject.tag != "DummyTrain")
            {
                InputController.doorFunction();
            }
            

            for (int i = 0; i < door.Length; i++)
            {

                // For a DummyTrain, train 6 is read from DummyTrainDestroy.trainNumber; otherwise
                // it is read from MainController.train. A DummyTrain without that component throws
                // here, and the catch reports it.
                if((this.gameObject.tag == "DummyTrain" && this.gameObject.GetComponent<DummyTrainDestroy>().trainNumber == 6) || (this.gameObject.tag != "DummyTrain" && MainController.train == 6))
                {
                    // Doors in a car named LastCarMain open regardless of side, always outward
                    // toward positive x.
                    if (door[i].transform.parent.transform.parent.name == "LastCarMain")
                    {
                        StartCoroutine(DoorOpen(door[i], 2, doorFB[i], origX[i], origZ[i]));
                    }else if (doorLR[i] == getDoorSide())
                    {
                        StartCoroutine(DoorOpen(door[i], doorLR[i], doorFB[i], origX[i], origZ[i]));
                    }
                        
                }else if(doorLR[i] == getDoorSide())
                {
                    // Otherwise, only doors on the side that getDoorSide returns will move.
                    StartCoroutine(DoorOpen(door[i], doorLR[i], doorFB[i], origX[i], origZ[i]));
                }
                
            }

        }catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
       


    }


    /// <summary>
    /// Picks the platform side. On tier 3, spline 3 gives 1 when stCamCount is 4 and 2 otherwise,
    /// and spline 6 gives 2 when stCamCount is 3 and 1 otherwise; every other case gives 1.
    /// Example: tier 3, spline 6 and stCamCount 3 open the doors with doorLR 2, which are those at
    /// positive x.
    /// </summary>
    int getDoorSide()
    {
       
        if (MainController.getTier() == 3)
        {
            if (MainController.spline == 3)
            {
                if (MainController.stCamCount == 4)
                    return 1;
                else
                    return 2;
            }
            else if (MainController.spline == 6)
            {

                if (MainController.stCamCount == 3)
                    return 2;
                else
                    return 1;
            }
            else
            {
                return 1;
            }
        }
        else{
            

            return 1;
        }
    }

    public void closeDoors()
    {

        try
        {

            doorState = 0;

            if (this.gameObject.tag != "DummyTrain")
            {
                InputController.doorFunction();
            }


            for (int i = 0; i < door.Length; i++)
            {
                // Uses the same door selection as openDoors, so a close reaches the doors an open
                // moved, as long as getDoorSide returns the same side.
                if ((this.gameObject.tag == "DummyTrain" && this.gameObject.GetComponent<DummyTrainDestroy>().trainNumber == 6) || (this.gameObject.tag != "DummyTrain" && MainController.train == 6))
                {
                    if(door[i].transform.parent.transform.parent.name == "LastCarMain")
                    {
                       StartCoroutine(DoorClose(door[i], 2, doorFB[i], origX[i], origZ[i])); 
                    }else if (doorLR[i] == getDoorSide())
                    {
                        StartCoroutine(DoorClose(door[i], doorLR[i], doorFB[i], origX[i], origZ[i]));
                    }
                        
                }else if (doorLR[i] == getDoorSide())
                {
                    StartCoroutine(DoorClose(door[i], doorLR[i], doorFB[i], origX[i], origZ[i]));
                }
                    

            }

        }catch (System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }

    }

    void Update()
    {

        try
        {
            // GetKeyUp fires once per release, so each release starts one set of coroutines, even
            // while an earlier set is still moving.
            if (Input.GetKeyUp(KeyCode.O))
            {
                openDoors();
            }

            if (Input.GetKeyUp(KeyCode.C))
            {
                closeDoors();
            }

        }catch(System.Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }


    }
}
