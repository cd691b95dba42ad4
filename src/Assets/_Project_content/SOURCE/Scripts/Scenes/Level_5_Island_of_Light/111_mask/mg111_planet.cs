/*
 * One planet of the 111 mask minigame: a sprite with its own light sprite and a name label.
 * Setting swiched sets the material's _Shininess to 1 or 0 and fades the label in or out. lightOn
 * shows or hides the light, and Hide and Show keep the light's remembered state. The static
 * selectedPlanet is one slot shared by every planet.
 */
using UnityEngine;


public class mg111_planet : GameElement
{
    [SerializeField]
    private Sprite m_light;
    [SerializeField]
    private int m_index = -1;
    [SerializeField]
    private Vector3 m_winPos = Vector3.zero;
    [SerializeField]
    private TextMesh m_textName;

    /// <summary>
    /// Looks up the Sprite component on every access.
    /// </summary>
    public Sprite selfSprite { get { return GetComponent<Sprite>(); } }
    public TextMesh textName
    {
        get
        {
            return m_textName; ;
        }
    }
    public float textOpacity
    {
        get
        {
            return m_textName.GetComponent<GameElement>().opacity;
        }
        set
        {
            m_textName.GetComponent<GameElement>().opacity = value;
        }
    }
    public int index { get { return this.m_index; } }
    public bool swiched
    {
        get
        {
            return m_swiched;
        }
        set
        {
            if (value)
            {
                // The label fade starts from its current opacity, so switching mid-fade continues
                // from there.
                renderer.material.SetFloat("_Shininess", 1f);
                FadeInText();
            }
            else
            {
                renderer.material.SetFloat("_Shininess", 0f);
                FadeOutText();
            }
            m_swiched = value;
        }
    }

    public bool selected = false;
    public int placeIndex = 0;
    private bool m_swiched = false;
    private bool m_lightOn = false;

    public static mg111_planet selectedPlanet = null;

    public bool lightOn
    {
        get
        {
            return m_lightOn;
        }
        set
        {
            if (value)
            {
                m_light.Show();
                // ignoreMouse stops the light sprite from taking mouse input.
                m_light.ignoreMouse = true;
            }
            else
            {
                m_light.Hide();
            }
            m_lightOn = value;
        }
    }
    public Vector3 startPos { get { return m_winPos; } }


    public override void Awake()
    {
        base.Awake();
    }
    public void Start()
    {
        // Labels start invisible, and only swiched = true fades them in.
        textOpacity = 0;
    }

    public void Hide()
    {
        selfSprite.Hide();
        m_light.Hide();
    }
    /// <summary>
    /// The light comes back only if lightOn is still true, because Hide leaves m_lightOn unchanged.
    /// Show also turns mouse input back on.
    /// </summary>
    public void Show()
    {
        selfSprite.Show();
        if (lightOn)
        {
            m_light.Show();
        }
        this.ignoreMouse = false;
    }
    public void FadeInText()
    {
        float cur = textOpacity;
        // FloatAction drives the textOpacity property by name over 0.3 from the current value (for
        // example 0.4 up to 1). The CallFunc then writes the end value 1 directly.
        RunAction(Actions.Sequence.Create
            ( Actions.FloatAction.Create("textOpacity", this, 0.3f, cur, 1f)
            , Actions.CallFunc.Create(delegate
                {
                    textOpacity = 1;
                })
                ));
    }
    public void FadeOutText()
    {

        float cur = textOpacity;
        RunAction(Actions.Sequence.Create
            (Actions.FloatAction.Create("textOpacity", this, 0.3f, cur, 0f)
            , Actions.CallFunc.Create(delegate
            {
                textOpacity = 0;
            })
                ));
    }
} // class mg111_planet 
