/*
 * Controls the player character of a side-scrolling minigame: walking, jumping, dying, winning,
 * and tracking contact with barrier objects. Collision callbacks set the ground, wall and beast
 * flags and store the touched barrier's bounds, which Jump, GoRight and GoLeft then read.
 * FixedUpdate turns those flags into sprite frames and starts the dying or win animation.
 * PlayDyingAnim mutes the background noise and saves its volume, which Reset or OnDestroy later
 * restores. Reset must run before a new attempt, because dying leaves the rigidbody kinematic and
 * the collider a trigger.
 */
using UnityEngine;

public class mg28_player : GameElement
{

    public enum JumpType { forward, back, up };

    /// <summary>
    /// Walk, dying and win animations all share this frame index and the m_timeToChange timer, so
    /// switching animation continues from the accumulated time.
    /// </summary>
    private int m_currWalkFrame = 0;

    private float m_timeToChange = 0.0f;

    /// <summary>
    /// Prevents a second fall action from being queued while one is still running; the action's
    /// callback clears it.
    /// </summary>
    private bool m_runedAction = false;

    public bool isWin = false;

    public bool isGameOver = false;

    private bool m_lookRight = true;
    public bool isAlive = true;

    public int lives = 3;
    
    /// <summary>
    /// Holds the background-noise volume so it can be restored after PlayDyingAnim sets it to zero.
    /// </summary>
    private float m_internoise_volume;

    /// <summary>
    /// Flips every physics step to choose the sign of the z nudge in FixedUpdate.
    /// </summary>
    private bool m_ticker;

    private Vector3 m_startPos;

    /// <summary>
    /// Looks up the Sprite component on every access rather than caching it.
    /// </summary>
    private Sprite m_selfSprite { get { return GetComponent<Sprite>(); } }


    public bool isOnGround = false;
    public bool isWallCollide = false;
    public bool isBeastCollide = false;
    public bool isSleapcollider = false;
    public Bounds WallBounds;
    public Bounds GroundBounds;

    public override void Awake()
    {
        base.Awake();
    }

    public void Start()
    {
        m_startPos = transform.localPosition;
        m_internoise_volume = AudioSystem.InternoiseVolume;
    }

    /// <summary>
    /// Restores the state changed by dying or winning, but lives and the ground and wall flags are
    /// left as they are.
    /// </summary>
    public void Reset()
    {
        
            AudioSystem.InternoiseVolume = m_internoise_volume;
        AudioSystem.PlaySound("28/mg/begin_level", false);
        transform.localPosition = m_startPos;
        isAlive = true;
        isGameOver = false;
        isWin = false;
        rigidbody.isKinematic = false;
        collider.isTrigger = false;
        isBeastCollide = false;
        // Starts on the second walk frame, so the next toggle in GoRight or GoLeft goes to frame
        // 0.
        m_currWalkFrame = 1;


    }

    public void Jump(float forceMultiplayer, JumpType jump_type = JumpType.up)
    {
        // The offset moves the explosion origin sideways against the jump direction. For forward
        // it sits at pos.x - 50, which pushes the body up and toward +x; back mirrors this.
        int xOffset = 0;

        switch (jump_type)
        {
            case JumpType.up:
                xOffset = 0;
                break;
            case JumpType.forward:
                xOffset = 50;
                break;
            case JumpType.back:
                xOffset = -50;
                break;
            default:
                xOffset = 0;
                break;
        }



        // Because && binds tighter than ||, touching a wall allows a jump on its own, while ground
        // contact also needs y above the top of the stored ground bounds.
        if (isOnGround && y > GroundBounds.max.y || isWallCollide)
        {
            // A body already rising at 5 or more is not pushed again, which stops jumps from
            // stacking.
            if (rigidbody.velocity.y < 5)
            {
                AudioSystem.PlaySound("28/mg/jump", false);
                // The origin sits 100 units below the body with radius 2000, so most of the force
                // points upward.
                rigidbody.AddExplosionForce(600 * forceMultiplayer, new Vector3(pos.x - xOffset, pos.y - 100, transform.position.z), 2000);
            }
        }



    }

    public void PlayDyingAnim()
    {

        isAlive = false;
        // lives is decremented without a lower bound and published to GameState as a float.
        lives--;

        Debug.Log("I AM DIENG !!!");


        m_internoise_volume = AudioSystem.InternoiseVolume;
        AudioSystem.InternoiseVolume = 0;
        AudioSystem.StopInternoise();



        AudioSystem.PlaySound("28/mg/enemy_collide", false);



        GameState.Set("28_mg_player_lives", (float)lives);

        // Entering from any other frame jumps straight to frame 3. Only repeat calls while already
        // on frame 3 or 4 toggle between them every 0.11 seconds.
        if (m_selfSprite.frame < 3 || m_selfSprite.frame > 4)
        {
            m_selfSprite.frame = 3;
            m_currWalkFrame = 3;
        }
        else
        {
            if (this.m_timeToChange >= 0.11f)
            {
                if (m_currWalkFrame == 3)
                {
                    m_currWalkFrame = 4;
                }
                else
                {
                    m_currWalkFrame = 3;
                }
                this.m_timeToChange = 0f;
            }
            this.m_timeToChange += Time.deltaTime;

            m_selfSprite.frame = m_currWalkFrame;
        }


        // The fall path runs for 2 units of duration before the callback marks the game over.
        Actions.BezierConfig bezierConfig;
        bezierConfig.controlPoint2 = transform.localPosition;
        bezierConfig.controlPoint1 = new Vector3(-250, 250, transform.localPosition.z);
        bezierConfig.endPosition = new Vector3(-50, -850, transform.localPosition.z);

        if (!m_runedAction)
        {
            m_runedAction = true;
            RunAction(Actions.Sequence.Create(Actions.BezierBy.Create(2, bezierConfig),
                Actions.CallFunc.Create(() =>
                {
                    m_runedAction = false;
                    isGameOver = true;
                })));
        }

    }



    public void GoRight(bool move)
    {


        if (!m_lookRight)
        {
            m_lookRight = true;
            transform.eulerAngles = new Vector3(0, 0, 0);
        }

        // Walking is blocked only while touching a wall whose centre is right of x and not below
        // y. A wall on the left or underfoot still lets the player go right.
        if (!isWallCollide || (WallBounds.center.x < x || WallBounds.center.y < y))
        {
            if (this.m_timeToChange >= 0.11f)
            {


                if (m_currWalkFrame == 0)
                {
                    m_currWalkFrame = 1;
                }
                else
                {
                    m_currWalkFrame = 0;
                }
                this.m_timeToChange = 0f;
            }
            this.m_timeToChange += Time.deltaTime;
            // The move is a direct 4-unit transform shift per call, so speed depends on how often
            // callers invoke it.
            if (move)
                transform.position = new Vector3(transform.position.x + 4, transform.position.y, transform.position.z);
        }
    }

    public void GoLeft()
    {
        if (m_lookRight)
        {
            m_lookRight = false;
            // Rotating 180 degrees about Y mirrors the sprite to face left.
            transform.eulerAngles = new Vector3(0, 180, 0);
        }
        // Mirrors GoRight's test: a wall to the right or below does not block walking left.
        if (!isWallCollide || (WallBounds.center.x > x || WallBounds.center.y < y))
        {
            if (this.m_timeToChange >= 0.11f)
            {
                if (m_currWalkFrame == 0)
                {
                    m_currWalkFrame = 1;
                }
                else
                {
                    m_currWalkFrame = 0;
                }
                this.m_timeToChange = 0f;
            }
            this.m_timeToChange += Time.deltaTime;
            transform.position = new Vector3(transform.position.x - 4, transform.position.y, transform.position.z);
        }
    }

    public void GoLeft(int i)
    {

    }

    public void PlayWinAnim()
    {




        // Loops frames 7 to 13. After 13 the next 0.11-second tick returns to 7.
        if (m_selfSprite.frame < 7)
        {
            m_selfSprite.frame = 7;
            m_currWalkFrame = 7;
        }
        else
        {
            if (this.m_timeToChange >= 0.11f)
            {
                if (m_currWalkFrame < 13)
                    m_currWalkFrame++;
                else
                    m_currWalkFrame = 7;

                this.m_timeToChange = 0f;
            }
            this.m_timeToChange += Time.deltaTime;

            m_selfSprite.frame = m_currWalkFrame;
        }

    }

    public void OnCollisionEnter(Collision other)
    {





        if (other.gameObject.GetComponent<mg28_barriers>())
        {
            mg28_barriers b = other.gameObject.GetComponent<mg28_barriers>();
            


            if (b.type == mg28_barriers.BarriersType.ground)
            {
                // Ground counts only when the player's local y is above the barrier's, so touching
                // the side or underside does not set isOnGround.
                if (transform.localPosition.y > other.transform.localPosition.y)
                {
                    isOnGround = true;
                    GroundBounds = b.collider.bounds;
                }
            }

            if (b.type == mg28_barriers.BarriersType.wall)
            {
                if (transform.localPosition.y > other.transform.localPosition.y)
                {
                    isWallCollide = true;
                    WallBounds = b.collider.bounds;
                }
            }


            else if (b.type == mg28_barriers.BarriersType.beast)// Столкновение с крысой
                isBeastCollide = true;

            else if (b.type == mg28_barriers.BarriersType.WinTrigger)// Конец игры
            {
                AudioSystem.PlaySound("28/mg/win", false);
                isWin = true;
            }


        }

    }

    /// <summary>
    /// Flags are cleared with no height check, on leaving any barrier of that type.
    /// </summary>
    public void OnCollisionExit(Collision other)
    {
        if (other.gameObject.GetComponent<mg28_barriers>())
        {
            mg28_barriers b = other.gameObject.GetComponent<mg28_barriers>();
            if (b.type == mg28_barriers.BarriersType.ground)
            {
                isOnGround = false;
            }

            if (b.type == mg28_barriers.BarriersType.wall)
            {
                isWallCollide = false;
            }

        }

    }

    /// <summary>
    /// Refreshes the wall flag and bounds each contact step so they stay set after the brief clear
    /// in OnCollisionExit. Ground is not refreshed here.
    /// </summary>
    public void OnCollisionStay(Collision other)
    {

        if (other.gameObject.GetComponent<mg28_barriers>())
        {
            mg28_barriers b = other.gameObject.GetComponent<mg28_barriers>();
            if (b.type == mg28_barriers.BarriersType.beast)// Столкновение с крысой
                isBeastCollide = true;
            if (b.type == mg28_barriers.BarriersType.wall)
            {
                if (transform.localPosition.y > other.transform.localPosition.y)
                {
                    isWallCollide = true;
                    WallBounds = b.collider.bounds;
                }
            }
        }


    }
    


    void FixedUpdate()
    {
        if (!isWin)
        {
            // Ground contact shows the walk frame even when not alive. Airborne and alive shows
            // frame 2.
            if (isOnGround || (isWallCollide && isAlive == true))
                m_selfSprite.frame = m_currWalkFrame;
            else if ((!isOnGround && !isWallCollide) && isAlive == true)
                m_selfSprite.frame = 2;
            // Falling to y 200 or lower counts as death. The body is made kinematic and a trigger
            // so it can follow the fall path without physics.
            if (y <= 200)
            {
                rigidbody.isKinematic = true;
                collider.isTrigger = true;
                if (isAlive)
                    PlayDyingAnim();
            }

            if (isBeastCollide)
            {
                m_selfSprite.frame = 6;
                rigidbody.isKinematic = true;
                collider.isTrigger = true;

                if (isAlive)
                    PlayDyingAnim();
            }
        }
        else
        {
            // Once won, the win animation plays each step, but only while alive. A dead player has
            // isWin cleared back to false.
            if (isAlive)
            {
                isWin = true;
                PlayWinAnim();
            }
            else
                isWin = false;
        }


        // Alternates z by +0.01 and -0.01 on successive physics steps, so over two steps the net z
        // change is zero.
        m_ticker = !m_ticker;
        if (m_ticker)
            rigidbody.MovePosition(new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.01f));
        else
            rigidbody.MovePosition(new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.01f));



    }
   
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // Horizontal and depth velocity are zeroed, including any sideways part of Jump's force,
        // so x motion comes only from the transform shifts in GoRight and GoLeft.
        if (!rigidbody.isKinematic)
            rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);


    }

    protected void OnDestroy()
    {
        // Restores the saved noise volume so the mute set by PlayDyingAnim does not persist after
        // this object is destroyed.
        AudioSystem.InternoiseVolume = m_internoise_volume;
    }


}
