using UnityEngine;

public class MenuCamera : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Spins about the z axis at 10 degrees per second, independent of frame rate.
        transform.Rotate(0, 0, 10  * Time.deltaTime);
	}
}
