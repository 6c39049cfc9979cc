/*
 * Drives one player: it moves along a single axis at a set speed and drags a wall segment behind
 * it, turning on keys, swipes or raycast-based AI choices. Update waits for
 * GameController.gameStarted (or the menu flag) before GameStart sets the first velocity and
 * spawns the first segment. After that, every turn spawns a new segment at the corner, and each
 * frame fitColliderBetween stretches the current one from lastWallEnd to the player. Powerup
 * pickups change speed on a timer, and touching another wall calls Death. The static
 * playerControlled and CameraScript.playerAmount counters are shared by all players to track
 * humans and to declare the last survivor victorious.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Axis-aligned headings; DirectionToVector2 and DirectionToVector3 map them to unit vectors.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Right,
        Left
    }
    /// <summary>
    /// Per-player effect, active while powerupTimer counts down; Update derives speed from it every
    /// frame.
    /// </summary>
    public enum Powerup
    {
        None,
        Speed,
        Slowdown,
        Inverted
    }
    public enum GlobalPowerup
    {
        None,
        Speed,
        Slowdown,
        Inverted
    }

    /// <summary>
    /// Both are found by object name in Start; gameCanvas stays null for menu players.
    /// </summary>
    private GameCanvas gameCanvas;
    private GameController gameController;

    /// <summary>
    /// Heading given the first velocity in GameStart.
    /// </summary>
    public Direction startDirection;
    /// <summary>
    /// Current heading, kept in step with the velocity by GameStart and MoveDirection; the AI
    /// probes from it.
    /// </summary>
    public Direction moveDirection;
    /// <summary>
    /// Speed with no powerup active. Update recomputes speed from it each frame, e.g. 16 gives 24
    /// with Speed, 8 with Slowdown and -16 with Inverted.
    /// </summary>
    public float baseSpeed = 16;
    /// <summary>
    /// Signed magnitude that MoveDirection multiplies into the velocity; a negative value makes
    /// every turn move the opposite way.
    /// </summary>
    public float speed = 16;
    /// <summary>
    /// Starts negative so the first turn is accepted at once; MoveDirection sets it to 0.065 and
    /// Update counts it down while positive.
    /// </summary>
    public float turnCooldown = -0.2f;
    /// <summary>
    /// Time of the last gap. A gap starts when Time.time passes gapTimer + gapRandom, so with 1.5
    /// and a roll of 6 the first gap comes at 7.5 s.
    /// </summary>
    public float gapTimer = 1.5f;
    /// <summary>
    /// Seconds left on activePowerup; set to 4 on pickup and counted down only while a powerup is
    /// active.
    /// </summary>
    public float powerupTimer;
    public Powerup activePowerup;
    /// <summary>
    /// Cleared each frame a powerup runs, and set once the expiry block has restored base speed.
    /// </summary>
    private bool powerupJustOff;
    /// <summary>
    /// Child particle system, turned to match each new heading and detached in Death so it can keep
    /// playing.
    /// </summary>
    private ParticleSystem deathParticles;
    /// <summary>
    /// Static, so one value is shared by every Player instance.
    /// </summary>
    public static GlobalPowerup activeGlobalPowerup;

    /// <summary>
    /// Menu players start without waiting for the game, skip the canvas lookup, and neither trigger
    /// the victory check nor change the survivor count.
    /// </summary>
    public bool menuPlayer;
    public bool makeGaps = true;
    /// <summary>
    /// Tints the walls, the blink effect and notifications.
    /// </summary>
    public Color playerColor;

    /// <summary>
    /// Corner where the current wall segment begins; reset by spawnWall.
    /// </summary>
    private Vector2 lastWallEnd;
    /// <summary>
    /// Collider of the segment being stretched; OnTriggerEnter2D ignores it so the player does not
    /// die on its own fresh trail.
    /// </summary>
    private Collider2D wall;
    private Rigidbody2D rigidbody2D;
    public KeyCode upKey = KeyCode.UpArrow;
    public KeyCode downKey = KeyCode.DownArrow;
    public KeyCode rightKey = KeyCode.RightArrow;
    public KeyCode leftKey = KeyCode.LeftArrow;
    /// <summary>
    /// (-1, -1) marks no swipe in progress; the Ended branch only fires when a coordinate is at
    /// least 5.
    /// </summary>
    private Vector2 touchOrigin = -Vector2.one;

    /// <summary>
    /// Shown in notifications and, with two or more local players, selects the screen half that
    /// accepts touches.
    /// </summary>
    public int ID;
    public bool AI;
    /// <summary>
    /// When set, touches anywhere on the screen steer this player.
    /// </summary>
    public bool MP;
    /// <summary>
    /// Latched once victory is handled, so the victory block runs once and Update does not restart
    /// the player after started is cleared.
    /// </summary>
    private bool calledDeath;
    /// <summary>
    /// Random 4 to 8 s interval before the next gap; gapRandomCheck marks it as already rolled.
    /// </summary>
    private float gapRandom;
    /// <summary>
    /// True during a gap; spawnWall and fitColliderBetween do nothing while it is set.
    /// </summary>
    private bool gapTime;
    private bool gapRandomCheck;
    /// <summary>
    /// Set once in Update when the game begins; gates input, the AI and wall stretching.
    /// </summary>
    private bool started;

    public GameObject wallPrefab;
    private Vector2 directionSwing;

    private float screenPart;
    /// <summary>
    /// Count of non-AI players, shared by all instances: incremented in Start and decremented in
    /// Death.
    /// </summary>
    public static int playerControlled;
    public GameObject raySign;
    /// <summary>
    /// Layers that the AI's distance probes can hit.
    /// </summary>
    public LayerMask layerMask;
    /// <summary>
    /// How many chained ray legs each AI probe sums; 1 means a single straight ray.
    /// </summary>
    public int jumpChecks = 1;
    /// <summary>
    /// Time of the last random AI turn, limiting these turns to one per 10 s.
    /// </summary>
    public float randomTimer;
    private RaycastHit2D hitForward;
    private RaycastHit2D hit;
    private bool FrontCircleCheck;
    private bool circleCheck;

    /// <summary>
    /// Caches scene objects, starts the blink for non-menu players, tells a lone human player their
    /// color and counts human players.
    /// </summary>
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        deathParticles = GetComponentInChildren<ParticleSystem>();
        // The second assignment replaces the first, so the particles start white.
        deathParticles.startColor = playerColor;
        deathParticles.startColor = Color.white;
        if (!menuPlayer)
        {
            gameCanvas = GameObject.Find("GameCanvas").GetComponent<GameCanvas>();
        }

        if (!menuPlayer)
        {
            StartCoroutine(BlinkColor());
        }
        // The color is announced only with a single local player, and only to the human one.
        if (GameController.localPlayerAmount == 1 && !AI)
        {
            gameCanvas.SetNotification("You are this color!", playerColor, 2);
        }

        if (!AI)
        {
            playerControlled++;
        }
    }

    /// <summary>
    /// Alternates white and playerColor every 0.5 s for 2 s and ends on white, so the renderer
    /// stays white afterwards.
    /// </summary>
    IEnumerator BlinkColor()
    {
        GetComponent<Renderer>().material.color = Color.white;
        yield return new WaitForSeconds(0.5f);
        GetComponent<Renderer>().material.color = playerColor;
        yield return new WaitForSeconds(0.5f);
        GetComponent<Renderer>().material.color = Color.white;
        yield return new WaitForSeconds(0.5f);
        GetComponent<Renderer>().material.color = playerColor;
        yield return new WaitForSeconds(0.5f);
        GetComponent<Renderer>().material.color = Color.white;
    }

    /// <summary>
    /// Sets the first velocity along startDirection at the current speed and spawns the first wall
    /// at the start point, so fitColliderBetween has a segment to stretch from the next frame on.
    /// </summary>
    void GameStart()
    {
        switch (startDirection)
        {
            case Direction.Up:
                GetComponent<Rigidbody2D>().velocity = Vector2.up * speed;
                moveDirection = Direction.Up;
                break;
            case Direction.Down:
                GetComponent<Rigidbody2D>().velocity = -Vector2.up * speed;
                moveDirection = Direction.Down;
                break;
            case Direction.Right:
                GetComponent<Rigidbody2D>().velocity = Vector2.right * speed;
                moveDirection = Direction.Right;
                break;
            case Direction.Left:
                GetComponent<Rigidbody2D>().velocity = -Vector2.right * speed;
                moveDirection = Direction.Left;
                break;
        }

        spawnWall();
    }
    // Update is called once per frame
    void Update()
    {
        // Runs once, either when the game starts or at once for menu players. The calledDeath
        // check keeps a victorious player, whose started flag was cleared, from restarting.
        if ((GameController.gameStarted || menuPlayer) == true && started == false)
        {
            if (!calledDeath)
            {
                print("Started");
                started = true;
                GameStart();
            }
        }

        if (AI && started)
        {
            AIMain();
        }

        // Rolls the next gap interval once per cycle; gapRandomCheck is cleared when a gap fires
        // so that a new interval is drawn.
        if (gapRandomCheck == false)
        {
            gapRandom = Random.Range(4f, 8f);
            gapRandomCheck = true;
        }

        // Gap timing runs even before the start and when makeGaps is off; only the coroutine is
        // skipped.
        if (Time.time > gapTimer + gapRandom)
        {
            gapRandomCheck = false;
            gapTimer = Time.time;
            if (makeGaps)
            {
                StartCoroutine(MakeGap());
            }
        }

        // Counts down only while positive; MoveDirection accepts a new turn once it has fallen
        // below zero.
        if (turnCooldown > 0)
            turnCooldown -= Time.deltaTime;

        #region Powerup
        // Speed follows the powerup every frame, but the velocity itself changes only when
        // MoveDirection runs, so an Inverted speed takes effect at the next turn.
        switch (activePowerup)
        {
            case Powerup.None:
                speed = baseSpeed;
                break;
            case Powerup.Slowdown:
                speed = baseSpeed / 2;
                powerupTimer -= Time.deltaTime;
                this.powerupJustOff = false;
                break;
            case Powerup.Speed:
                speed = baseSpeed + 8;
                powerupTimer -= Time.deltaTime;
                this.powerupJustOff = false;
                break;
            case Powerup.Inverted:
                powerupTimer -= Time.deltaTime;
                this.powerupJustOff = false;
                speed = -baseSpeed;
                break;
        }

        // Runs once when the timer runs out. The forced MoveDirection reapplies base speed along
        // the actual direction of travel, e.g. velocity (24, 0) after Speed becomes (16, 0), and
        // starts a new wall segment there.
        if((powerupTimer < 0) & !powerupJustOff)
        {
            powerupTimer = 0;
            print("POWER OFF DOWN");
            speed = baseSpeed;
            activePowerup = Powerup.None;
            MoveDirection(GetComponent<Rigidbody2D>().velocity, true);
            powerupJustOff = true;
        }
        #endregion
        // Keys only turn onto the other axis, because the velocity component on the target axis
        // must be zero; the else-if chain takes at most one key per frame.
        if (Input.GetKeyDown(upKey) && GetComponent<Rigidbody2D>().velocity.y == 0 && started & !AI)
        {
            MoveDirection(Vector2.up, false);
        }
        else if (Input.GetKeyDown(downKey) && GetComponent<Rigidbody2D>().velocity.y == 0 && started & !AI)
        {
            MoveDirection(-Vector2.up, false);
        }
        else if (Input.GetKeyDown(rightKey) && GetComponent<Rigidbody2D>().velocity.x == 0 && started & !AI)
        {
            MoveDirection(Vector2.right, false);
        }
        else if (Input.GetKeyDown(leftKey) && GetComponent<Rigidbody2D>().velocity.x == 0 && started & !AI)
        {
            MoveDirection(-Vector2.right, false);
        }

        #region Touchcontrol

        // Each touch is filtered by CorrectTouch; a swipe is measured from its Began position to
        // its Ended position.
        if (Input.touchCount > 0 && started && !AI)
        {
            Touch[] touches = Input.touches;
            foreach (var myTouch in touches)
            {
                if (CorrectTouch(myTouch.position))
                {
                    //Store the first touch detected.
                    if (myTouch.phase == TouchPhase.Began)
                    {
                        //Set touchOrigin to the position of the touch
                        touchOrigin = myTouch.position;
                    }

                    //If the touch phase is not Began, and instead is equal to Ended and the x or y of touchOrigin is at least 5:
                    else if (myTouch.phase == TouchPhase.Ended && (touchOrigin.x >= 5 || touchOrigin.y >= 5))
                    {
                        //Set touchEnd to equal the position of this touch.
                        Vector2 touchEnd = myTouch.position;

                        //Calculate the difference between the beginning and end of the touch on the x and y axes.
                        float x = touchEnd.x - touchOrigin.x;
                        float y = touchEnd.y - touchOrigin.y;

                        //Set touchOrigin to (-1, -1) so that our else if statement will evaluate false and not repeat immediately.
                        touchOrigin = -Vector2.one;

                        // The larger axis wins: a swipe from (100, 100) to (160, 120) gives x 60
                        // and y 20, so the player turns right.
                        if (Mathf.Abs(x) > Mathf.Abs(y))
                            directionSwing = x > 0 ? Vector2.right : -Vector2.right;
                        else
                            directionSwing = y > 0 ? Vector2.up : -Vector2.up;

                        // MoveDirection can still reject the turn because of the cooldown or the
                        // axis check, but the swipe is counted in Stats either way.
                        MoveDirection(directionSwing, false);
                        print("TOUCH IN PROGRESS");
                        Stats.fingerSwipes++;
                    }
                }
            }
        }
        #endregion

        // Each frame stretches the current segment from its corner to the player.
        if (started)
            fitColliderBetween(wall, lastWallEnd, transform.position);
        // Death decrements CameraScript.playerAmount and deactivates the loser, so when the count
        // reaches one the still-active player declares victory. calledDeath makes this run once,
        // and started = false halts input, the AI and wall stretching.
        if ((CameraScript.playerAmount == 1) && !menuPlayer)
        {
            started = false;
            if (calledDeath)
                return;
            calledDeath = true;
            gameController.MusicEnd();
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            gameCanvas.SetNotification("Player #" + ID + " is victorious!", playerColor, 10f);
            gameCanvas.OpenVictoryPanel();
            print("Wow!");
        }
    }

    /// <summary>
    /// Turns are rate-limited to one per 0.065 s. forced reapplies the current speed on the same
    /// axis without an axis check or the cooldown, which is used after a speed change.
    /// </summary>
    void MoveDirection(Vector2 direction, bool forced)
    {
        // Once the cooldown has elapsed the turn is accepted and a new 0.065 s cooldown begins; a
        // forced call during the cooldown proceeds without resetting it.
        if (turnCooldown < 0)
        {
            turnCooldown = 0.065f;
        }
        else if (!forced)
        {
            return;
        }

        // A request with an x component is handled as horizontal, and y is examined only
        // otherwise; a zero vector does nothing.
        if (direction.x != 0)
        {
            // Turning is only allowed off the current axis, which blocks reversals. The new
            // segment is spawned before the velocity changes, so its corner sits at the current
            // position.
            if (GetComponent<Rigidbody2D>().velocity.x == 0 || forced)
            {
                spawnWall();
                if (direction.x > 0)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0) * speed;
                    moveDirection = Direction.Right;
                    deathParticles.transform.localRotation = Quaternion.Euler(0, 270, 0);
                }
                else
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 0) * speed;
                    moveDirection = Direction.Left;
                    deathParticles.transform.localRotation = Quaternion.Euler(0, 90, 0);
                }
            }
        }
        else if (direction.y != 0)
        {
            if (GetComponent<Rigidbody2D>().velocity.y == 0 || forced)
            {
                spawnWall();
                if (direction.y > 0)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0, 1) * speed;
                    moveDirection = Direction.Up;
                    deathParticles.transform.localRotation = Quaternion.Euler(90, 0, 0);
                }
                else
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0, -1) * speed;
                    moveDirection = Direction.Down;
                    deathParticles.transform.localRotation = Quaternion.Euler(270, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// With one local player or MP set, every touch counts. Otherwise player 1 takes the left half,
    /// player 2 the right half, and other IDs take none. Screen.width / 2 is integer division, so
    /// on a screen 1080 wide x = 540 belongs to neither player.
    /// </summary>
    private bool CorrectTouch(Vector2 touchPos)
    {
        print("localPlayerAmount: " + GameController.localPlayerAmount);

        if (GameController.localPlayerAmount == 1 || MP)
        {
            return true;
        }
        else if (GameController.localPlayerAmount > 1 && this.ID == 1)
        {
            if (touchPos.x < Screen.width / 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (GameController.localPlayerAmount > 1 && this.ID == 2)
        {
            if (touchPos.x > Screen.width / 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Unit vector for a heading; the default branch only catches values outside the enum.
    /// </summary>
    private Vector2 DirectionToVector2(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return Vector2.up;
            case Direction.Down:
                return -Vector2.up;
            case Direction.Right:
                return Vector2.right;
            case Direction.Left:
                return -Vector2.right;
            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// Same mapping as DirectionToVector2, for offsets added to Vector3 positions.
    /// </summary>
    private Vector3 DirectionToVector3(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return Vector3.up;
            case Direction.Down:
                return -Vector3.up;
            case Direction.Right:
                return Vector3.right;
            case Direction.Left:
                return -Vector3.right;
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Returns a heading on the other axis, Right for vertical and Up for horizontal; AIMain adds
    /// and subtracts its vector to probe both sides.
    /// </summary>
    private Direction HorizontalVertical(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return Direction.Right;
            case Direction.Down:
                return Direction.Right;
            case Direction.Right:
                return Direction.Up;
            case Direction.Left:
                return Direction.Up;
        }
        return Direction.Up;
    }

    /// <summary>
    /// Point one unit from the player's position toward the given heading, used as the start of
    /// probes and overlap checks.
    /// </summary>
    private Vector2 RayCastOriginCalc(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return new Vector2(this.transform.position.x, this.transform.position.y + 1);
            case Direction.Down:
                return new Vector2(this.transform.position.x, this.transform.position.y - 1);
            case Direction.Right:
                return new Vector2(this.transform.position.x + 1, this.transform.position.y);
            case Direction.Left:
                return new Vector2(this.transform.position.x - 1, this.transform.position.y);
        }
        return new Vector2(this.transform.position.x - 1, this.transform.position.y);
    }
    /// <summary>
    /// During a gap no segment is spawned, so the previous segment stays frozen until MakeGap
    /// spawns a fresh one when the gap ends.
    /// </summary>
    void spawnWall()
    {
        if (!gapTime)
        {
            lastWallEnd = transform.position;
            // The new segment starts with zero length at the player and is sized by
            // fitColliderBetween on the following frames.
            var c = (GameObject)Instantiate(wallPrefab, transform.position, Quaternion.identity);
            c.GetComponent<Renderer>().material.color = playerColor;
            wall = c.GetComponent<Collider2D>();
        }
    }

    /// <summary>
    /// Centres the collider midway and scales it along the axis on which the points differ. For
    /// example, a = (0, 0) and b = (5, 0) give position (2.5, 0) and scale (6, 1); equal points
    /// fall to the vertical branch with scale (1, 1).
    /// </summary>
    void fitColliderBetween(Collider2D co, Vector2 a, Vector2 b)
    {
        if (!gapTime)
        {
            co.transform.position = a + (b - a) * 0.5f;
            var distance = Vector2.Distance(a, b);
            if (a.x != b.x)
            {
                co.transform.localScale = new Vector2(distance + 1, 1);
            }
            else
                co.transform.localScale = new Vector2(1, distance + 1);
        }
    }

    /// <summary>
    /// Suspends walls for 0.5 s, a hole of about 8 units at speed 16, then starts a new segment at
    /// the current position.
    /// </summary>
    IEnumerator MakeGap()
    {
        gapTime = true;
        yield return new WaitForSeconds(0.5f);
        gapTime = false;
        spawnWall();
    }

    /// <summary>
    /// Random.Range(0, 3) with ints yields 0, 1 or 2. Speed and Slowdown apply the new velocity at
    /// once through a forced MoveDirection, while Inverted only changes speed, so the reversal
    /// shows at the next turn. Each effect lasts 4 s.
    /// </summary>
    void PowerUpCought()
    {
        this.gameController.AudioPickup(1);
        switch (Random.Range(0, 3))
        {
            case 0:
                activePowerup = Powerup.Speed;
                gameCanvas.SetNotification("Player #" + ID + " has got Speed!", playerColor, 3f);
                speed = baseSpeed + 8;
                powerupTimer = 4f;
                MoveDirection(GetComponent<Rigidbody2D>().velocity, true);
                break;
            case 1:
                activePowerup = Powerup.Slowdown;
                gameCanvas.SetNotification("Player #" + ID + " has got Slowdown!", playerColor, 3f);
                speed = baseSpeed / 2;
                powerupTimer = 4f;
                MoveDirection(GetComponent<Rigidbody2D>().velocity, true);
                break;
            case 2:
                activePowerup = Powerup.Inverted;
                gameCanvas.SetNotification("Player #" + ID + " has got Inverted!", playerColor, 3f);
                speed = -baseSpeed;
                powerupTimer = 4f;
                break;
        }
        Stats.pickupsPicked++;
    }

    /// <summary>
    /// Menu players do not change the survivor count; human players are removed from
    /// playerControlled.
    /// </summary>
    void Death()
    {
        print("Player lost:" + this.name);
        this.gameController.AudioDestroy(1);
        if (!menuPlayer)
        {
            gameCanvas.SetNotification("Player #" + ID + " has lost!", playerColor, 3f);
            CameraScript.playerAmount--;
        }
        if (!AI)
        {
            playerControlled--;
        }
        deathParticles.Play();
        // Detaching keeps the particles alive and playing after the player object is deactivated.
        deathParticles.transform.parent = null;
        gameObject.SetActive(false);
        Stats.playersDestroyed++;
    }

    /// <summary>
    /// Any Lightwall except the segment still being stretched kills the player, including this
    /// player's own older segments.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Lightwall" && collider != wall)
        {
            Death();
        }
        if (collider.tag == "Powerup")
        {
            Destroy(collider.gameObject);
            PowerUpCought();
        }
    }

    /// <summary>
    /// Turns in three cases: a wall directly ahead (onEdge), much more room to either side, or a
    /// rare random turn.
    /// </summary>
    void AIMain()
    {
        if (started == false)
            return;

        hitForward = Physics2D.Raycast(transform.position + DirectionToVector3(moveDirection), DirectionToVector2(moveDirection));
        FrontCircleCheck = Physics2D.OverlapCircle(RayCastOriginCalc(moveDirection), 0.47f, 256);
        // Either an overlap just ahead or a forward hit under 0.5 units counts as blocked.
        if (FrontCircleCheck || hitForward.distance < 0.5f)
        {
            AICheckBest(moveDirection, true);
        }
        else if (hitForward.distance * 4 + 3 < Physics2D.Raycast(transform.position + DirectionToVector3(HorizontalVertical(moveDirection)), DirectionToVector2(HorizontalVertical(moveDirection))).distance || hitForward.distance * 4 + 3 < Physics2D.Raycast(transform.position - DirectionToVector3(HorizontalVertical(moveDirection)), DirectionToVector2(HorizontalVertical(moveDirection))).distance)
        {
            // Reached when either sideways ray, cast from one unit off each side, sees more than
            // four times the forward distance plus three; e.g. 2 units ahead needs over 11
            // sideways.
            AICheckBest(moveDirection, false);
        }
        else if (Random.Range(0, 100f) > 98f && Time.time > randomTimer + 10f)
        {
            // About a 2% chance per frame, and at most once every 10 s.
            randomTimer = Time.time;
            AICheckBest(moveDirection, true);
        }
    }

    /// <summary>
    /// Compares the room ahead with the room on each side of the perpendicular axis and turns
    /// toward the better side. Each probe casts jumpChecks legs: after a hit it backs up one unit
    /// from the hit point and turns toward whichever perpendicular ray is longer, summing the leg
    /// lengths. With onEdge the forward room is a single ray.
    /// </summary>
    private void AICheckBest(Direction direction, bool onEdge)
    {
        float distanceFront = 0;
        if (DirectionToVector2(direction).x != 0)
        {
            float distanceUp = 0;
            float distanceDown = 0;
            // The forward probe starts one unit ahead of the player.
            Vector2 origin = RayCastOriginCalc(moveDirection);
            Direction newDirection = moveDirection;
            if (!onEdge)
            {
                for (int i = 0; i < jumpChecks; i++)
                {
                    hit = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask);
                    distanceFront = distanceFront + hit.distance;
                    origin = hit.point - DirectionToVector2(newDirection);
                    if (newDirection == Direction.Up || newDirection == Direction.Down)
                    {
                        if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Right), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Left), Mathf.Infinity, layerMask).distance)
                        {
                            newDirection = Direction.Right;
                        }
                        else
                        {
                            newDirection = Direction.Left;
                        }
                    }
                    else
                    {
                        if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Up), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Down), Mathf.Infinity, layerMask).distance)
                        {
                            newDirection = Direction.Up;
                        }
                        else
                        {
                            newDirection = Direction.Down;
                        }
                    }
                }
            }
            else
            {
                distanceFront = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask).distance;
            }
            origin = RayCastOriginCalc(Direction.Up);
            newDirection = Direction.Up;
            // Probes upward from one unit above the player; the downward probe below mirrors it.
            for (int i = 0; i < jumpChecks; i++)
            {
                hit = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask);
                distanceUp = distanceUp + hit.distance;
                origin = hit.point - DirectionToVector2(newDirection);
                if (newDirection == Direction.Up || newDirection == Direction.Down)
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Right), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Left), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Right;
                    }
                    else
                    {
                        newDirection = Direction.Left;
                    }
                }
                else
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Up), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Down), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Up;
                    }
                    else
                    {
                        newDirection = Direction.Down;
                    }
                }
            }
            origin = RayCastOriginCalc(Direction.Down);
            newDirection = Direction.Down;
            for (int i = 0; i < jumpChecks; i++)
            {
                hit = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask);
                distanceDown = distanceDown + hit.distance;
                origin = hit.point - DirectionToVector2(newDirection);
                if (newDirection == Direction.Up || newDirection == Direction.Down)
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Right), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Left), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Right;
                    }
                    else
                    {
                        newDirection = Direction.Left;
                    }
                }
                else
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Up), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Down), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Up;
                    }
                    else
                    {
                        newDirection = Direction.Down;
                    }
                }
            }
            // && binds tighter than ||, so the player keeps going straight when twice the forward
            // room exceeds the up room, or exceeds the down room while something overlaps just
            // ahead. For example, front 5 and up 8 give 10 > 8 and no turn; front 3, up 8 and down
            // 20 fall through to a down turn if that side is clear.
            if (distanceFront * 2 > distanceUp || distanceFront * 2 > distanceDown && Physics2D.OverlapCircle(RayCastOriginCalc(moveDirection), 0.5f, layerMask))
            {
                return;
            }
            else if (distanceUp > distanceDown && !Physics2D.OverlapCircle(RayCastOriginCalc(Direction.Up), 0.45f, 256))
            {
                MoveDirection(DirectionToVector2(Direction.Up), false);
            }
            else if (!Physics2D.OverlapCircle(RayCastOriginCalc(Direction.Down), 0.45f, 256))
            {
                MoveDirection(DirectionToVector2(Direction.Down), false);
            }
            else
            {
                return;
            }
        }
        else if (DirectionToVector2(direction).y != 0)
        {
            // Vertical heading: the same procedure, with right and left as the sides.
            float distanceRight = 0;
            float distanceLeft = 0;
            Vector2 origin = RayCastOriginCalc(moveDirection);
            Direction newDirection = moveDirection;
            if (!onEdge)
            {
                for (int i = 0; i < jumpChecks; i++)
                {
                    hit = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask);
                    distanceFront = distanceFront + hit.distance;
                    origin = hit.point - DirectionToVector2(newDirection);
                    if (newDirection == Direction.Up || newDirection == Direction.Down)
                    {
                        if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Right), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Left), Mathf.Infinity, layerMask).distance)
                        {
                            newDirection = Direction.Right;
                        }
                        else
                        {
                            newDirection = Direction.Left;
                        }
                    }
                    else
                    {
                        if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Up), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Down), Mathf.Infinity, layerMask).distance)
                        {
                            newDirection = Direction.Up;
                        }
                        else
                        {
                            newDirection = Direction.Down;
                        }
                    }
                }
            }
            else
            {
                distanceFront = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask).distance;
            }
            origin = RayCastOriginCalc(Direction.Right);
            newDirection = Direction.Right;
            for (int i = 0; i < jumpChecks; i++)
            {
                hit = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask);
                distanceRight = distanceRight + hit.distance;
                origin = hit.point - DirectionToVector2(newDirection);
                if (newDirection == Direction.Up || newDirection == Direction.Down)
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Right), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Left), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Right;
                    }
                    else
                    {
                        newDirection = Direction.Left;
                    }
                }
                else
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Up), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Down), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Up;
                    }
                    else
                    {
                        newDirection = Direction.Down;
                    }
                }
            }
            origin = RayCastOriginCalc(Direction.Left);
            newDirection = Direction.Left;
            for (int i = 0; i < jumpChecks; i++)
            {
                hit = Physics2D.Raycast(origin, DirectionToVector2(newDirection), Mathf.Infinity, layerMask);
                distanceLeft = distanceLeft + hit.distance;
                origin = hit.point - DirectionToVector2(newDirection);
                if (newDirection == Direction.Up || newDirection == Direction.Down)
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Right), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Left), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Right;
                    }
                    else
                    {
                        newDirection = Direction.Left;
                    }
                }
                else
                {
                    if (Physics2D.Raycast(origin, DirectionToVector2(Direction.Up), Mathf.Infinity, layerMask).distance > Physics2D.Raycast(origin, DirectionToVector2(Direction.Down), Mathf.Infinity, layerMask).distance)
                    {
                        newDirection = Direction.Up;
                    }
                    else
                    {
                        newDirection = Direction.Down;
                    }
                }
            }
            // Same precedence as in the horizontal case: front * 2 > right alone is enough to keep
            // going straight.
            if (distanceFront * 2 > distanceRight || distanceFront * 2 > distanceLeft && Physics2D.OverlapCircle(RayCastOriginCalc(moveDirection), 0.5f, layerMask))
            {
                return;
            }
            else if (distanceRight > distanceLeft && !Physics2D.OverlapCircle(RayCastOriginCalc(Direction.Right), 0.45f, 256))
            {
                MoveDirection(DirectionToVector2(Direction.Right), false);
            }
            else if (!Physics2D.OverlapCircle(RayCastOriginCalc(Direction.Left), 0.45f, 256))
            {
                MoveDirection(DirectionToVector2(Direction.Left), false);
            }
        }
    }
}
