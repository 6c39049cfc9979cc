using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's notifications and victory panel, on the object named "GameCanvas".
/// </summary>
public class GameCanvas : MonoBehaviour
{
    public Text notificationText;

    Animator animator;
    float notificationTimer;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // Clears the text once its time is up; a newer notification restarts the timer.
        if (notificationTimer > 0)
        {
            notificationTimer -= Time.deltaTime;
            if (notificationTimer <= 0)
            {
                notificationText.text = string.Empty;
            }
        }
    }

    public void SetNotification(string text, Color color, float time)
    {
        notificationText.text = text;
        notificationText.color = color;
        notificationTimer = time;
    }

    public void OpenVictoryPanel()
    {
        animator.SetBool("victory", true);
    }
}
