/*
 * Pause overlay that shows localized pause text and fades it together with the screen. The static
 * instance field is set in Awake and cleared in OnLeave.
 */
using UnityEngine;

public class PauseScreen : Screen
{
    [SerializeField]
    TextMesh m_text;

	public override void Awake()
	{
	    base.Awake();
        instance = this;
	}

    public override void Start()
    {
        base.Start();
        m_text.text = Localization.GetString("APP_PAUSE", "common");
        z -= 500;
    }
	
	/// <summary>
	/// Non-null only between Awake and OnLeave, so callers must check it before use.
	/// </summary>
	public static PauseScreen instance = null;

	public override void OnLeave()
	{
	    base.OnLeave();
	    instance = null;
	}
	
	public							override void FadeIn(float to)
    {
        base.FadeIn(to);
		m_text.FadeInOldWay(to, 0.25f);
    }
	public							override void FadeOut()
	{
		base.FadeOut();
		m_text.FadeOutOldWay(0.25f);
	}
}
