using UnityEngine;
using UnityEngine.UI;

public class CameraScript : MonoBehaviour {
    public GameObject[] players;
    public float cameraScale = 2;
    public float cameraLevel = 4;
    /// <summary>
    /// Shared by every instance and used as the divisor for the averages. At zero, Update leaves
    /// the camera where it is.
    /// </summary>
    public static int playerAmount;
    public bool menuCamera;
    private float distance;
    private int divideCount;

    private Transform cameraTransform;

    private Vector3 averagePoint = new Vector3(0f, 0f, -10f); // Average point for the camera.

    void Awake() {
        cameraTransform = transform;
    }

    // Use this for initialization
    void Start () {
        // Get an array of all players.
        players = GameObject.FindGameObjectsWithTag("Player");

        // When the scene has no GameController, four players are assumed so the averages below
        // still have a divisor.
        if (GameObject.Find("GameController") == null) {
            playerAmount = 4;
        }

        // Check if the camera is used for the menu background.
        if (menuCamera == true) {
            GameController.localPlayerAmount = 2;
        }

        // Find the average position of all players and their distance.
        for (int i = 0; i < players.Length; i++) {
            averagePoint.x += players[i].transform.position.x;
            averagePoint.y += players[i].transform.position.y;
            for (int j = 1; j < players.Length; j++) {
                distance += Vector3.Distance(players[i].transform.position, players[j].transform.position);
                divideCount++;
            }
        }

        distance = distance / playerAmount;

        // Set the camera position to the first average position for optimization.
        cameraTransform.position = averagePoint / playerAmount;
        divideCount = 0;

        // Set the orthographic size less harsh.
        GetComponent<Camera>().orthographicSize = Mathf.Clamp(distance * cameraScale + cameraLevel, 20f, 80f);

        // Cleared so the first Update starts its sum from zero, with z at -10.
        averagePoint = new Vector3(0f, 0f, -10f);
    }
	
	// Update is called once per frame
	void Update () {
        // Summed from zero each frame, so no earlier frame's distance carries over.
        distance = 0f;
        // Find the average position of all players and their distance.
        for (int i = 0; i < players.Length; i++) {
            if (players[i] != null) {
                // Inactive players are left out of the average and the distance, so eliminated
                // players stop pulling the camera.
                if (players[i].activeSelf == false) {
                    continue;
                }
                averagePoint.x += players[i].transform.position.x;
                averagePoint.y += players[i].transform.position.y;
                for (int j = 1; j < players.Length; j++) {
                    if (players[j] != null && players[j].activeSelf) {
                        distance += Vector3.Distance(players[i].transform.position, players[j].transform.position);
                    }
                }
            }
        }

        distance = distance / playerAmount;

        // Check if one player remains.
        if (playerAmount == 1) {
            // A lerp factor of Time.deltaTime * 5 closes about 8% of the remaining gap per frame
            // at 60 fps, so the camera eases in instead of jumping.
            GetComponent<Camera>().orthographicSize = Mathf.Lerp(GetComponent<Camera>().orthographicSize, 20f, Time.deltaTime * 5);
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, averagePoint, Time.deltaTime * 5);
            // Rotate the camera.
            cameraTransform.Rotate(0, 0, 25f * Time.deltaTime);
        } else if (playerAmount != 0) {
            divideCount = 0;
            // Lerp the camera position to the target position above the average positions.
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, averagePoint / playerAmount, Time.deltaTime * 5);
            
            // Change the camera orthographic size.
            float newClamp = Mathf.Lerp(GetComponent<Camera>().orthographicSize, distance * cameraScale + cameraLevel, Time.deltaTime);
            // The target size is distance * cameraScale + cameraLevel. For example, 10 * 2 + 4 =
            // 24, which is then held between 20 and 80.
            GetComponent<Camera>().orthographicSize = Mathf.Clamp(newClamp, 20f, 80f);
        }

        // Cleared so the next frame's sum doesn't carry over this frame's positions.
        averagePoint = new Vector3(0f, 0f, -10f);
    }
}
