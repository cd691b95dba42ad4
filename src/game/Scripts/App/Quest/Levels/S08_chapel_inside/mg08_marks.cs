/*
 * A sprite that carries an inspector-set colour number, readable through getMarkColor, and three
 * public fields, with a FadeOut that steps its opacity down from a timer.
 */
using UnityEngine;


//................................................................
public class mg08_marks : Sprite
{
	[SerializeField] private int markColor;
	public bool canBeUsed;
	public bool startNext;
	public int m_isRight;

	public override void Awake ()
	{
		base.Awake ();
	}
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate (timeDelta);

	}
	public override GameElement CloneElement ()
	{
		return base.CloneElement ();
	}

	public int getMarkColor
	{
		get
		{
			return markColor;
		}
	}

	public override void FadeOut ()
	{
		// Each tick lowers opacity by 0.1, so from full opacity it takes about ten ticks before
		// the timer freezes and destroys itself.
		AddTimer (0.001f, time =>
		{
			opacity -= 0.1f;
			if (opacity <= 0f)
			{
				time.Freeze ();
				Destroy (time);
			}
		}, true);
	}
} //class mg08_marks
