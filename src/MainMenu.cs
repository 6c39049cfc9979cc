/*
 * Drives the main menu through an Animator on the same object, whose bool parameters choose the
 * visible panel; most Open methods clear every bool with SetBoolsFalse before setting their own.
 * Start fills the stats text from PlayerPrefs, hides either the buy button or the pro logo
 * depending on GameController.isPro, and picks the help or setup panel from a first-launch flag.
 * Update pulses the buy-pro texts and fades the start text through the colors array. While the
 * colors bool is set, Update also samples the palette texture at each click. OpenColorPicker
 * remembers which button is being edited, and ApplyColor later writes pickedColor back to that
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    GameController gameController;

    Animator animator;
    /// <summary>
    /// Always one step ahead of colorIndex, wrapping round the array, and used as the target of the
    /// fade.
    /// </summary>
    int nextColorIndex;
    int colorIndex;
    /// <summary>
    /// Seconds since the last colour step; dividing it by colorChangeTime gives the fade fraction.
    /// </summary>
    float colorTimer;
    [HideInInspector]
    public enum MenuState
    {
        Main,
        GameSelection,
        Introduction,
        HelpPanel,
        Options,
        ColorPicker,
        Room,
        ProFeatures
    }

    [HideInInspector]
    public Color32 pickedColor;
    public Texture2D colorPalette;
    public MenuState menuState;
    public GameObject[] textPlayers;
    public float colorChangeTime = 2.0f;
    [HideInInspector]
    public Color32[] colors = new Color32[4];
    //player one bhit,plazer 2 plavi, plaver 3 zuti, player4 zeleni
    //order of these colors must be same as those colors in the gamecontroller script. colors are used accross scripts that way
    int colorID;
    public Text buyProText;
    public Text buyProText2;
    public Text startText;
    void Awake()
    {
        animator = GetComponent<Animator>();
        colors[0] = new Color32(225, 20, 20, 255);
        colors[1] = new Color32(40, 110, 225, 255);
        colors[2] = new Color32(225, 195, 0, 255);
        colors[3] = new Color32(25, 205, 20, 255);
       
        
    }

    void Start()
    {
        ApplyStats();
        if (GameController.isPro)
        {
            GameObject.Find("ButtonBuyPro").SetActive(false);

        }
        else
        {
            GameObject.Find("TextLogoPro").SetActive(false);
        }
        gameController = GameObject.Find("GameController").GetComponent<GameController>();  //finding reference to gamecontroller script
        // A missing key reads as 1, so the first launch shows the help panel and stores 0; every
        // later launch opens setup.
        if (PlayerPrefs.GetInt("First Launch", 1) == 1)
        {
            animator.SetBool("help", true);
            PlayerPrefs.SetInt("First Launch", 0);
        }
        else {
            animator.SetBool("setup", true);
        }
        // With colorIndex at 0 and four colours this gives 1, so the first fade runs from
        // colors[0] to colors[1].
        nextColorIndex = (colorIndex + 1) % colors.Length;

    }
    void Update()
    {
        if(!GameController.isPro)
        {
            // Sin swings between -1 and 1, and scaling by 2/6 gives ±0.333, so the grey level
            // moves between about 0.47 and 1.13 with a period of about 2.1 seconds.
            float alpha = Mathf.Sin(Time.time * 3) * 2 / 6 + 0.8f;
            buyProText.color = new Color(alpha, alpha, alpha);
            buyProText2.color = new Color(alpha, alpha, alpha);
        }
        	
        colorTimer += Time.deltaTime;

        if (colorTimer > colorChangeTime)
        {
            // With four colours at index 3, this wraps colorIndex to 0 and nextColorIndex to 1.
            colorIndex = (colorIndex + 1) % colors.Length;
            nextColorIndex = (colorIndex + 1) % colors.Length;
            colorTimer = 0.0f;
        }

        // With colorChangeTime at 2 and colorTimer at 1, the start text sits halfway between the
        // two colours.
        startText.color = Color.Lerp(colors[colorIndex], colors[nextColorIndex], colorTimer / colorChangeTime);
        if (animator.GetBool("colors")&& Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
            }
            
            // mouseXOut is the position times the scale, and scaleX is its inverse, so the integer
            // coordinate is the position divided by the scale; x 300 at scale 0.5 gives 600.
            float mouseXIn = Input.mousePosition.x;
            float mouseYIn = Input.mousePosition.y;
            print("Unconverted " + mouseXIn + " " + mouseYIn);
            float mouseXOut = mouseXIn * GetComponent<RectTransform>().localScale.x;
            float mouseYOut = mouseYIn * GetComponent<RectTransform>().localScale.y;
            float scaleX = mouseXIn / mouseXOut;//set the initial scaling factors.
            float scaleY = mouseYIn / mouseYOut;
            int mouseXIn_int = (int)(mouseXIn * scaleX);
            int mouseYIn_int = (int)(mouseYIn * scaleY);
            print("Converted: " + mouseXIn_int + " " + mouseYIn_int);
            // For a positive scale both sides carry the same factor, so this accepts raw mouse
            // positions below 572 on x and below 400 on y.
            if (mouseXOut < 572 * GetComponent<RectTransform>().localScale.x)
            {
                if (mouseYOut < 400 * GetComponent<RectTransform>().localScale.y)
                {
                    pickedColor = colorPalette.GetPixel(mouseXIn_int, mouseYIn_int);
                    GameObject.Find("TextPickColor").GetComponent<Text>().color = pickedColor;

                }
            }
        }
    }

    /// <summary>
    /// Each Open method calls this first so the previously shown panel's bool is cleared.
    /// </summary>
    void SetBoolsFalse()  //sets every bool to false
    {
        animator.SetBool("setup", false);
        animator.SetBool("options", false);
        animator.SetBool("help", false);
        animator.SetBool("pro", false);
        animator.SetBool("colors", false);
        animator.SetBool("stats", false);
    }


    public void ExitGame()    //invoked by the EXIT button
    {
        OnePF.OpenIAB.unbindService();
        Application.Quit();
    }

    public void OpenOptions()  //Invoked by the OPTIONS button
    {
        SetBoolsFalse();
        animator.SetBool("options", true);
    }

    public void OpenHelp()   //Invoked by the HELP button
    {
        SetBoolsFalse();
        animator.SetBool("help", true);

    }

    public void OpenGameSelection()   //invoked by a START button
    {
        SetBoolsFalse();
        animator.SetBool("setup", true);

    }

    public void OpenPro()
    {
        SetBoolsFalse();
        animator.SetBool("pro", true);
    }

    public void OpenStats()
    {
        SetBoolsFalse();
        animator.SetBool("stats", true);
    }

    /// <summary>
    /// Non-pro players get the pro panel instead. This does not clear the other bools, so the
    /// picker is raised on top of whatever panel is open.
    /// </summary>
    public void OpenColorPicker(int ID)
    {
        if (GameController.isPro)
        {
            Color nextColor = GameObject.Find(ID + "ButtonColor").GetComponent<Image>().color;
            colorID = ID;
            animator.SetBool("colors", true);

        }
        else  {
            SetBoolsFalse();
            animator.SetBool("pro", true);
        }
    }
    
    /// <summary>
    /// Relies on colorID from the last OpenColorPicker call and on the last colour sampled in
    /// Update.
    /// </summary>
    public void ApplyColor()
    {
        animator.SetBool("colors", false);
        GameObject.Find(colorID + "ButtonColor").GetComponent<Image>().color = pickedColor;
    }

    public void ApplyStats()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so each stat reads 0 until it is first
        // stored.
        GameObject.Find("TextStats").GetComponent<Text>().text = "Matches played: " + PlayerPrefs.GetInt("matchesPlayed") + "\n" +
            "Finger swipes: " + PlayerPrefs.GetInt("fingerSwiped") + "\n" +
            "Pickups picked: " + PlayerPrefs.GetInt("pickupsPicked") + "\n" +
             "Players destroyed: " + PlayerPrefs.GetInt("playersDestroyed");
       
    }

    public void StartGame()   //invoked by any PLAY button
    {
       gameController.StartGame();
    }

    /// <summary>
    /// Only updates the pro panel's texts and disables its button; GameController.isPro is not
    /// changed here, which is why the message asks for a restart.
    /// </summary>
    public void BoughtPro()
    {
     
        GameObject.Find("ButtonBuyProInside").GetComponent<Button>().interactable = false;
        
        GameObject.Find("TextProFeaturesTitle").GetComponent<Text>().text = string.Empty;
        GameObject.Find("TextProFeatures").GetComponent<Text>().text = "Thank you for buying Pro version! \n \n Please restart game to make it work as Pro version.";
        GameObject.Find("TextProFeaturesBuy").GetComponent<Text>().text = "*PRO*";
    }


}
