/*
 * Slides a sprite between the position it had at Start and a serialized shown position, tracking
 * whether it is visible and whether a move is running. Show and Hide set both flags at once, then
 * run a 0.6-second move whose callback clears isAnimate. Start must run first so the hide target
 * is recorded.
 */
using Actions;
using UnityEngine;

public class mg105_character : Sprite
{
    public bool charVisible
    {
        get;
        private set;
    }

    public bool isBad
    {
        get
        {
            return m_isBad;
        }
    }

    public bool isAnimate
    {
        get;
        private set;
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        charVisible = false;
        // Hide target; it stays zero until Start runs.
        m_startPos = transform.position;
        isAnimate = false;
    }

    public void ShowCharacter()
    {
        charVisible = true;
        // This stays true until the callback at the end of the move runs.
        isAnimate = true;
        RunAction(Sequence.Create(new SingleAction[]
        {
            MoveTo.Create(0.6f, m_secondPos),
            CallFunc.Create(delegate
            {
                charVisible = true;
                isAnimate = false;
            })
        }));
    }

    public void HideCharacter()
    {
        charVisible = false;
        isAnimate = true;
        RunAction(Sequence.Create(new SingleAction[]
        {
            MoveTo.Create(0.6f, m_startPos),
            CallFunc.Create(delegate
            {
                charVisible = false;
                isAnimate = false;
            })
        }));
    }

    [SerializeField]
    private bool m_isBad;

    /// <summary>
    /// Shown position, zero unless set in the Inspector.
    /// </summary>
    [SerializeField]
    private Vector3 m_secondPos = Vector3.zero;

    private Vector3 m_startPos = Vector3.zero;
}
