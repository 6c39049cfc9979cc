using UnityEngine;

/// <summary>
/// Spins a pickup and pulses its size.
/// </summary>
public class PowerUp : MonoBehaviour
{

    public float speed = 5.0f;
    public float waveHeight = 5.0f;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, 45 * Time.deltaTime);
        // Scale swings around 1 by waveHeight/6; with 5 that is about 0.17 to 1.83.
        float z = Mathf.Sin(Time.time * speed) * waveHeight / 6 + 1;
        transform.localScale = new Vector3(z, z, z);
    }

}
