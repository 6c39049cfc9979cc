using UnityEngine;

/// <summary>
/// Holds the match state shared across scenes and plays the music and sound effects. Every scene
/// has one, on the object named "GameController".
/// </summary>
public class GameController : MonoBehaviour
{
    public static bool isPro;
    public static bool gameStarted;
    /// <summary>
    /// Cycles in the scene that a person rides.
    /// </summary>
    public static int localPlayerAmount;

    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioClip endMusic;
    public AudioClip destroySound;
    public AudioClip pickupSound;

    void Awake()
    {
        // Runs before any Start, so CameraScript.Start has its divisor.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        CameraScript.playerAmount = players.Length;
        localPlayerAmount = 0;
        foreach (GameObject player in players)
        {
            if (!player.GetComponent<Player>().AI)
            {
                localPlayerAmount++;
            }
        }
    }

    public void StartGame()   //invoked by MainMenu's PLAY
    {
        Stats.matchesPlayed++;
        gameStarted = true;
        Application.LoadLevel("Game");
    }

    public void MusicEnd()
    {
        musicSource.clip = endMusic;
        musicSource.Play();
    }

    public void AudioDestroy(float volume)
    {
        effectsSource.PlayOneShot(destroySound, volume);
    }

    public void AudioPickup(float volume)
    {
        effectsSource.PlayOneShot(pickupSound, volume);
    }
}
