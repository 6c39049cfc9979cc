using UnityEngine;

public class Obstacle : MonoBehaviour {
    public float rotateSpeed = 1.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Spins about the z axis at 45 degrees per second scaled by rotateSpeed.
        transform.Rotate(0, 0, 45 * Time.deltaTime * rotateSpeed);
	}
}
