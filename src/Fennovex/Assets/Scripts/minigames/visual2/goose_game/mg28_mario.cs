/*
 * Runs a side-scrolling platform minigame in which arrow keys and on-screen buttons move a player,
 * and the world container scrolls instead once the player reaches a set x. Jumps are charged: a
 * press starts a timer that DoUpdate advances, and the release passes a scaled time to the player.
 * If the press is held past 0.1 seconds, a jump of 1 fires by itself. Lives are read from
 * GameState in Start, and the last safe place the player stood over is kept in spp so ResetGame
 * can put the player and world back there. FixedUpdate handles game over, and OnDestroy restores
 * the gravity saved in Awake.
 */
using UnityEngine;

public class mg28_mario : MinigameScene
{
    [SerializeField] private mg28_player m_Player;
    [SerializeField] private mg28_WorldConteyner m_GameWorldConteyner;
    [SerializeField] private mg28_button m_buttonRight;
    [SerializeField] private mg28_button m_buttonLeft;
    [SerializeField] private mg28_button m_buttonUp;
    [SerializeField] private Sprite m_GameOverSprite;
    [SerializeField] private mg28_beasts[] m_beasts;
    [SerializeField] private mg28_barriers[] m_SafePlaces;
    [SerializeField] private Sprite[] m_hearts;
    
    [SerializeField] private ActiveRegion m_up_left_zone;
    [SerializeField] private ActiveRegion m_up_right_zone;
    [SerializeField] private mg28_button m_left_up;
    [SerializeField] private mg28_button m_right_up;

    private bool m_is_ios=true;
    /// <summary>
    /// Flips on each scrolling step of PlayerGoRight, so the player's z alternates by plus and
    /// minus 0.00001 while its x stays where it is.
    /// </summary>
    private bool m_toogleMove = true;

    /// <summary>
    /// True from PleyerSetJump until PlayerDoJump or the automatic jump in DoUpdate clears it.
    /// While it is true, DoUpdate adds each frame's time delta to m_timeToJump.
    /// </summary>
    private bool redyToJump = false;
    private float m_timeToJump = 0f;
    /// <summary>
    /// Physics.gravity is global to the whole physics scene, so Awake saves it before overriding it
    /// and OnDestroy puts it back.
    /// </summary>
    private Vector3 m_gravitiRestore;
    private Vector3 m_left_move_button_pos = new Vector3(160.7906f, 100.0639f, -5200.4756f);
    private Vector3 m_right_move_button_pos = new Vector3(300.3667f, 100.0639f, -5250.143f);
    private Vector3 m_jump_button_pos = new Vector3(816.1467f, 100.0639f, -273.1429f);

    /// <summary>
    /// Snapshot that ResetGame uses to respawn. A playerPos equal to Vector3.zero means no safe
    /// place has been recorded yet.
    /// </summary>
    private struct SafePlaceParam
    {
        public Vector3 playerPos;
        public Vector3 worldConteinerCoord;
        public Vector3 moutenPos;

        public void init()
        {
            playerPos = Vector3.zero;
            worldConteinerCoord = Vector3.zero;
            moutenPos = Vector3.zero;
        }

    }

    private SafePlaceParam spp;



    private bool m_overDone = false;  // говорит о том, что игра окончена

    /// <summary>
    /// Inclusive window test. With val2 = 100 and the default range 5, any val1 from 95 to 105
    /// passes, and 105.1 fails.
    /// </summary>
    bool IsSame(float val1, float val2, float range = 5)
    {
        return val1 >= val2 - range && val1 <= val2 + range;
    }

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "28_game_machines";
        // Saved before the override on the next line, so the scene's previous gravity is captured
        // rather than -700.
        m_gravitiRestore = Physics.gravity;
        Physics.gravity = new Vector3(0, -700, 0);
    }

    public override void Start()
    {
        base.Start();
        if (GetChild("portal_back", false))
            GetChild("portal_back", false).GetComponent<ActiveZone>().Hide();

        m_is_ios = false;

        InitPlayerButton();
        Physics.gravity = new Vector3(0, -700, 0);


        PlaySoundAt("28/mg/begin_level", 0.3f);
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
        PlayInternoise("28/mg/idle");


        m_overDone = false;

        // Re-enables collisions between objects on layer 0. This is a global physics setting, not
        // one tied to this scene.
        Physics.IgnoreLayerCollision(0, 0, false);

        spp.init();


        // Lives are stored as a float. If the value is 0 or more, it becomes the player's count
        // and the game resets. A negative value restarts with 3 lives. If no value exists, 3f is
        // written and the player keeps its own lives value. For example, a stored 2f shows the
        // first two hearts.
        if (GameState.Has("28_mg_player_lives"))
        {
            if ((float)GameState.Get("28_mg_player_lives") >= 0)
            {
                m_Player.lives = (int)(float)GameState.Get("28_mg_player_lives");
                ResetGame();
            }
            else
                RestartGame();
        }

        else
            GameState.Set("28_mg_player_lives", 3f);


        //наведение на правые сектора
        m_up_right_zone.onMouseEnter = (a) =>
        {
            // Hovering the combined right-up sector marks the jump, right and right-up buttons as
            // under the mouse together, so all three react as one.
            m_buttonUp.m_underMouse = true;
            m_buttonRight.m_underMouse = true;
            m_right_up.m_underMouse = true;

        };

        m_up_right_zone.onMouseLeave = (a) =>
        {
            m_buttonUp.m_underMouse = false;
            m_buttonRight.m_underMouse = false;
            m_right_up.m_underMouse = false;

        };

        // m_is_ios was assigned false earlier in Start, before this check.
        if (m_is_ios)
        {
            m_buttonLeft.transform.position = m_left_move_button_pos;
            m_buttonRight.transform.position = m_right_move_button_pos;
            m_buttonUp.transform.position = m_jump_button_pos;
            m_up_left_zone.Hide();
            m_up_right_zone.Hide();
            m_left_up.Hide();
            m_right_up.Hide();
        }


        else
        {
            //наведение на левые сектора
            m_up_left_zone.onMouseEnter = (a) =>
            {
                m_buttonUp.m_underMouse = true;
                m_buttonLeft.m_underMouse = true;
                m_left_up.m_underMouse = true;

            };

            m_up_left_zone.onMouseLeave = (a) =>
            {
                m_buttonUp.m_underMouse = false;
                m_buttonLeft.m_underMouse = false;
                m_left_up.m_underMouse = false;

            };


            m_right_up.m_underMouse = false;
            m_left_up.m_underMouse = false;

        }

        // Clears hover flags after the handlers are set, so every button starts out of the hover
        // state.
        m_buttonLeft.m_underMouse = false;
        m_buttonUp.m_underMouse = false;
        m_buttonRight.m_underMouse = false;





    }

    /// <summary>
    /// Both Reset calls run first and the snapshot is applied after them, so the saved safe-place
    /// positions are what remain. The hearts switch covers only 0 to 3 lives. Any other count
    /// leaves the heart sprites as they were.
    /// </summary>
    public void ResetGame()
    {


        m_GameOverSprite.Hide();
        m_Player.Reset();
        m_GameWorldConteyner.Reset();
        if (spp.playerPos != Vector3.zero)
        {
            m_Player.transform.position = spp.playerPos;
            m_GameWorldConteyner.transform.position = spp.worldConteinerCoord;
            m_GameWorldConteyner.moutenPos = spp.moutenPos;
        }

        foreach (mg28_beasts a in m_beasts)
            a.Reset();

        switch (m_Player.lives)
        {
            case 0:
                m_hearts[0].Hide();
                m_hearts[1].Hide();
                m_hearts[2].Hide();
                break;
            case 1:

                m_hearts[0].Show();
                m_hearts[1].Hide();
                m_hearts[2].Hide();
                break;
            case 2:
                m_hearts[0].Show();
                m_hearts[1].Show();
                m_hearts[2].Hide();
                break;
            case 3:
                m_hearts[0].Show();
                m_hearts[1].Show();
                m_hearts[2].Show();
                break;
        }



    }

    /// <summary>
    /// spp is not cleared here, so the player still respawns at the last recorded safe place with
    /// full lives.
    /// </summary>
    public void RestartGame()
    {
        m_Player.lives = 3;
        ResetGame();
    }

    public void PlayerGoLeft()
    {
        if (m_Player.isAlive && !m_Player.isWin)
        {
            // The player walks left only while x is above 180. At 180 or less, left input does
            // nothing.
            if (m_Player.x > 180)
            {
                m_Player.GoLeft();
            }
        }
    }

    /// <summary>
    /// Below x = 600 the player walks on its own. From 600 on, the world container moves by 2.8 on
    /// each call and GoRight(false) is used instead. This runs once per FixedUpdate while the right
    /// arrow is held, and on each OnMousePress of the right buttons.
    /// </summary>
    public void PlayerGoRight()
    {
        if (m_Player.isAlive && !m_Player.isWin)
        {
            if (m_Player.x < 600)
            {
                m_Player.GoRight(true);
            }
            else
            {
                if (m_toogleMove)
                {
                    m_toogleMove = !m_toogleMove;
                    m_Player.rigidbody.MovePosition(new Vector3(m_Player.x, m_Player.y, m_Player.z - 0.00001f));
                }
                else
                {
                    m_toogleMove = !m_toogleMove;
                    m_Player.rigidbody.MovePosition(new Vector3(m_Player.x, m_Player.y, m_Player.z + 0.00001f));
                }

                m_GameWorldConteyner.MoveConteyner(2.8f);
                m_Player.GoRight(false);

            }
        }
    }


    //Метод задает силу прыжка
    public void PleyerSetJump()
    {
        if (m_Player.isAlive && !m_Player.isWin && !redyToJump)
        {
            m_timeToJump = 0;
            redyToJump = true;
        }
    }

    //Выполняет прыжок
    public void PlayerDoJump(mg28_player.JumpType jump_type = mg28_player.JumpType.up)
    {
        redyToJump = false;
        // Equals 10 times the held seconds, capped at 2 below. For example, 0.08 seconds held
        // gives 0.8, and 0.3 seconds gives 3, which is cut to 2.
        m_timeToJump = 1000 * m_timeToJump / 100;

        if (m_timeToJump > 2)
            m_timeToJump = 2;


        Debug.Log(jump_type);


        m_Player.Jump(m_timeToJump, jump_type);
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);


        //Обработка нажатий и прыжка
        if (Input.GetKeyDown(KeyCode.UpArrow) || (Input.GetMouseButtonDown(0) && m_buttonUp.m_boundsState == mg28_button.ButtonState.Mouse0) && !AlphaCast(m_up_right_zone.gameObject))
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
                m_buttonUp.m_pushed = true;
            PleyerSetJump();
            PlaySound("28/mg/button_press", false);

        }

        if (Input.GetKeyUp(KeyCode.UpArrow) || (Input.GetMouseButtonUp(0) && m_buttonUp.m_boundsState == mg28_button.ButtonState.Mouse0))
        {
            m_buttonUp.m_pushed = false;

            PlayerDoJump();

        }

        //Нажатие на правый сектор кнпки вверх
        if (Input.GetMouseButtonDown(0) && !Input.GetKeyDown(KeyCode.UpArrow) && AlphaCast(m_up_right_zone.gameObject) && !m_right_up.m_hided && m_buttonUp.m_boundsState != mg28_button.ButtonState.Mouse0 && m_buttonRight.m_boundsState != mg28_button.ButtonState.Mouse0 && m_buttonLeft.m_boundsState != mg28_button.ButtonState.Mouse0)
        {
            if (!m_right_up.m_pushed)
            {
                PlaySound("28/mg/button_press", false);
            }

            m_buttonUp.m_pushed = true;
            m_buttonRight.m_pushed = true;
            m_right_up.m_pushed = true;
            m_Player.transform.eulerAngles = new Vector3(0, 0, 0);
            PleyerSetJump();
        }

        if (Input.GetMouseButtonUp(0) && !Input.GetKeyDown(KeyCode.UpArrow) && AlphaCast(m_up_right_zone.gameObject) && !m_right_up.m_hided && m_buttonUp.m_boundsState != mg28_button.ButtonState.Mouse0)
        {
            m_right_up.m_pushed = false;
            m_buttonRight.m_pushed = false;
            m_buttonUp.m_pushed = false;

            PlayerDoJump();

        }

        //Нажатие на левый сектор кнпки вверх
        if (Input.GetMouseButtonDown(0) && !Input.GetKeyDown(KeyCode.UpArrow) && AlphaCast(m_up_left_zone.gameObject) && !m_left_up.m_hided && m_buttonUp.m_boundsState != mg28_button.ButtonState.Mouse0 && m_buttonLeft.m_boundsState != mg28_button.ButtonState.Mouse0 && m_buttonLeft.m_boundsState != mg28_button.ButtonState.Mouse0)
        {
            if (!m_left_up.m_pushed)
            {
                PlaySound("28/mg/button_press", false);
            }
            m_buttonUp.m_pushed = true;
            m_buttonLeft.m_pushed = true;
            m_left_up.m_pushed = true;
            m_Player.transform.eulerAngles = new Vector3(0, 180, 0);
            PleyerSetJump();
        }

        if (Input.GetMouseButtonUp(0) && !Input.GetKeyDown(KeyCode.UpArrow) && AlphaCast(m_up_left_zone.gameObject) && !m_left_up.m_hided && m_buttonUp.m_boundsState != mg28_button.ButtonState.Mouse0)
        {
            m_buttonRight.m_pushed = false;
            m_buttonUp.m_pushed = false;
            m_left_up.m_pushed = false;

            PlayerDoJump();

        }


        // Auto-jump: once the charge passes 0.1 seconds, a jump of 1 fires and the charge ends.
        // The timer drops to 0, so the later release passes 0.
        if (m_timeToJump > 0.1f && redyToJump)
        {
            m_timeToJump = 0;
            redyToJump = false;
            m_Player.Jump(1);
        }
        else if (redyToJump)
        {
            m_timeToJump += timeDelta;
        }


        //определение положения игрока и последующее сохранение
        foreach (mg28_barriers a in m_SafePlaces) // Безопасные точки на горе
        {
            if (IsSame(m_Player.transform.position.x, a.transform.position.x) && m_Player.isAlive)
            {
                spp.playerPos = new Vector3(a.transform.position.x, a.collider.bounds.max.y + 1, m_Player.transform.position.z);
                spp.worldConteinerCoord = m_GameWorldConteyner.transform.position;
                spp.moutenPos = m_GameWorldConteyner.moutenPos;
            }

        }



        // Игрок достиг конца
        if (m_Player.isWin)
        {
            // Invoke calls OnComplete by name two seconds later.
            this.GetObject<ActiveZone>("portal_back", false).Hide();
            Invoke("OnComplete", 2);
        }




        //делает неактивным наведение на кнопки при выходе мыши за пределы
        if (!Input.GetKey(KeyCode.LeftArrow) && (!Input.GetMouseButton(0) || (m_buttonLeft.m_boundsState == mg28_button.ButtonState.MouseLeave && !AlphaCast(m_up_left_zone.gameObject))))
            m_buttonLeft.m_pushed = false;

        if (!Input.GetKey(KeyCode.RightArrow) && (!Input.GetMouseButton(0) || (m_buttonRight.m_boundsState == mg28_button.ButtonState.MouseLeave && !AlphaCast(m_up_right_zone.gameObject))))
            m_buttonRight.m_pushed = false;


    }

    //Обработчик на кнопках
    public void InitPlayerButton()
    {

        // In each handler, the press sound plays only when the button reports MouseDown and is not
        // already pushed. This keeps a held button from replaying the sound, while the move method
        // runs on every callback.
        m_buttonLeft.OnMousePress = (mg28_button t_button) =>
        {
            if (t_button.m_buttonState == mg28_button.ButtonState.MouseDown && !t_button.m_pushed)
                PlaySound("28/mg/button_press", false);


            t_button.m_pushed = true;
            PlayerGoLeft();
        };

        m_buttonRight.OnMousePress = (mg28_button t_button) =>
        {
            if (t_button.m_buttonState == mg28_button.ButtonState.MouseDown && !t_button.m_pushed)
                PlaySound("28/mg/button_press", false);

            t_button.m_pushed = true;
            PlayerGoRight();
        };

        //Нажатие на правый сектор
        m_right_up.OnMousePress = (mg28_button t_button) =>
        {
            if (t_button.m_buttonState == mg28_button.ButtonState.MouseDown && !t_button.m_pushed)
                PlaySound("28/mg/button_press", false);

            t_button.m_pushed = true;
            PlayerGoRight();
        };

        m_left_up.OnMousePress = (mg28_button t_button) =>
        {
            if (t_button.m_buttonState == mg28_button.ButtonState.MouseDown && !t_button.m_pushed)
                PlaySound("28/mg/button_press", false);

            t_button.m_pushed = true;
            PlayerGoLeft();
        };

    }
    /// <summary>
    /// At game over, lives of 0 or more reset the game. Negative lives show the game-over sprite
    /// once, guarded by m_overDone, and return to the parent location after 1 second. In the arrow
    /// handling below, the right arrow wins when both arrows are held.
    /// </summary>
    public void FixedUpdate()
    {
        if (m_Player.isGameOver)
        {
            if (m_Player.lives >= 0)
                ResetGame();

            else if (!m_overDone)
            {
                m_overDone = true;
                PlaySound("28/mg/game_over", false);
                m_GameOverSprite.Show();
                Invoke("ReturnToParentLocation", 1);
            }



        }


        //если игрок двигается - выполняем действия связанные с этим
        if (Input.GetKey(KeyCode.RightArrow))
        {
            if (!m_buttonRight.m_pushed)
                PlaySound("28/mg/button_press", false);

            m_buttonRight.m_pushed = true;
            PlayerGoRight();
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            if (!m_buttonLeft.m_pushed)
                PlaySound("28/mg/button_press", false);

            m_buttonLeft.m_pushed = true;
            PlayerGoLeft();
        }

    }

    public override void OnSkip()
    {

        base.OnSkip();
    }

    public override void OnDestroy()
    {
        AudioSystem.StopInternoise();
        Physics.gravity = m_gravitiRestore;
        // Internoise volume is set to 0 along with stopping it, and the base teardown runs last.
        AudioSystem.InternoiseVolume = 0;
        base.OnDestroy();
    }

    /// <summary>
    /// Casts a ray from the mouse position at z = -10000 along +z for 11000 units against only this
    /// object's collider. It returns true on a hit and false if there is no collider or no hit.
    /// </summary>
    bool AlphaCast(GameObject castSprite, float alphaFactor = 0.1f)
    {
        Collider castSpriteCollider = castSprite.GetComponent<Collider>();

        if (castSpriteCollider != null)
        {
            RaycastHit hitInfo;
            Ray hitRay = new Ray(new Vector3(App.mousePosition.x, App.mousePosition.y, -10000), new Vector3(0, 0, 1));

            if (castSpriteCollider.Raycast(hitRay, out hitInfo, 11000))
                return true;
        }
        return false;
    }

}
