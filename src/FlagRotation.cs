using UnityEngine;

public class FlagRotation : MonoBehaviour {

    private float speed;
	// Use this for initialization
	void Start () {
        speed = 40f;
    }
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(Vector3.forward * speed * Time.deltaTime); 
    }
}
