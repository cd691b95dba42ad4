/*
 * A clickable valve that turns, plays one of its fluid animations and turns back. It only does
 * this once the three powder flags and the flintstone flag are all set in GameState. The animation
 * is chosen from the central flask's colour, which lives on the parent's Scene_34_mg_alchemy and
 * is read through centralColbColor. Start prepares every animation and hooks its finish, which
 * unlocks the valve, hides appendix objects and then reports through AnimCompit and onAnimFinish.
 * m_rotation blocks further clicks from the click until the animation finishes.
 */
using UnityEngine;

//Вентель колбы, можно задать порядок включения жидкостей(из массива)
public class mg34_valve : Sprite {

	public CompositionSequence[] fluidAnims;

	/// <summary>
	/// Paired by index with fluidAnims; FindeByColor loops over fluidAnims.Length but reads this
	/// array, so it needs at least as many entries.
	/// </summary>
	[SerializeField] Scene_34_mg_alchemy.ColbStateColor[] m_colors_state;
	[SerializeField] Sprite[] m_SpriteNeedHide; //Массом спрайтов на которые нужно нажать, если данный вентель не влияет на жидкость
	
	[SerializeField] GameElement[] m_ElementsNeedDeactivate; //Массом спрайтов на которые нужно нажать, если данный вентель не влияет на жидкость

	/// <summary>
	/// A central-flask valve ignores clicks while the central colour is none. It only raises
	/// onAnimFinish when the current or saved central colour is green.
	/// </summary>
	[SerializeField] bool m_CentralColb;

	public System.Action<Scene_34_mg_alchemy.ColbStateColor> AnimCompit;
	
	public bool isSwichOn { get; private set; }	

	public System.Action onAnimStart;
	public System.Action onAnimFinish;

	public bool CanBeUsed;
	
	/// <summary>
	/// Serialized colour reported through AnimCompit after an animation; nothing in this class
	/// assigns it.
	/// </summary>
	[SerializeField] Scene_34_mg_alchemy.ColbStateColor m_current = Scene_34_mg_alchemy.ColbStateColor.none;

	public Scene_34_mg_alchemy.ColbStateColor centralColbColor
	{

		get 
		{
			// Requires the parent object to carry Scene_34_mg_alchemy; the colour is stored there
			// so all valves share one value.
			return transform.parent.GetComponent<Scene_34_mg_alchemy>().centrColbFluidColor;
		}
		private set 
		{
			transform.parent.GetComponent<Scene_34_mg_alchemy>().centrColbFluidColor = value;
		}
	}
	[SerializeField] Vector2 m_PosOnIPhone = Vector2.zero;
	bool m_rotation;
	
	public override void Awake ()
	{
		base.Awake ();

	}

    /// <summary>
    /// Returns the first index whose colour matches, or -1 when none does.
    /// </summary>
    public int FindeByColor(Scene_34_mg_alchemy.ColbStateColor colors)
    {
        for (int i = 0; i < fluidAnims.Length; i++)
            if (m_colors_state[i] == colors)
            {
                return i;
            }
        return -1;

    }

	public int ChoseAnim()
	{
		if(m_colors_state.Length > 1)
		{
			int _index = FindeByColor(centralColbColor);
			// Index 0 and "not found" both fall through to 0, so animation 0 is the default. For
			// example, green matched at index 2 returns 2, and no match returns 0.
			if(_index > 0)
			{
				return _index;
			}
			else 
				return 0;
		}
		else
			return 0;
	}
	//скрывает Объекты, требующие взаимодействия с иглой, если данная игла не влияет на жидкость
	public void HideAnimApendix()
	{
		foreach(Sprite sprite in m_SpriteNeedHide)
			sprite.Hide();

		foreach(GameElement sprite in m_ElementsNeedDeactivate)
			sprite.gameObject.SetActiveRecursively(false);
	}

	public void onValveMouseClick(MouseResponder mr)
	{
		if(!m_rotation)
		{
			// Valves that are not central always pass this check; the central one needs a filled
			// flask.
			if(!m_CentralColb || m_CentralColb  && centralColbColor != Scene_34_mg_alchemy.ColbStateColor.none)
			{


				if( GameState.Has("34_blue_powder_applied") && GameState.Has("34_green_powder_applied" ) && GameState.Has("34_pink_powder_applied")
				   &&GameState.Has("34_flintstone_applied"))
				{
					AudioSystem.PlaySound("34/mg/rotate_valve");
					m_rotation = true;
					isSwichOn = true;
					
					// The valve rotates -80° over 0.3 s, starts the chosen animation, waits 0.6 s
					// and rotates back.
					RunAction( Actions.Sequence.Create( 
					                                   Actions.RotateBy.Create(.3f, -80f), 
					                                   Actions.CallFunc.Create(()=>
					                                                           {
						(fluidAnims[ChoseAnim()].GetComponent<CompositionSequence>()).Rewind(false);
						(fluidAnims[ChoseAnim()].GetComponent<CompositionSequence>()).Rewind(true);
						// ChoseAnim reads the shared colour each time, and onAnimStart runs after
						// the animation starts. A handler that clears the colour therefore does
						// not change which animation was picked.
						fluidAnims[ChoseAnim()].ShowAndPlay();
						
						Debug.Log(fluidAnims[ChoseAnim()].name);
						
						if(onAnimStart!= null)
							onAnimStart();
					}),
					Actions.Nop.Create(.6f),
					Actions.RotateBy.Create(.3f, 80f)));
				}
			}
		}
	}


	public override void Start ()
	{
		base.Start ();
		
		isSwichOn = false;

		// On phone the valve uses unit scale and the serialized phone position.
		if(App.isPhone)
		{
			scale = new Vector2(1f, 1f);
			pos = m_PosOnIPhone;
		}

		foreach(CompositionSequence anim in fluidAnims)
		{
			anim.Stop();
			anim.Hide();
			anim.cyclic = false;
			// Each animation plays once, then rewinds, hides and releases the valve for the next
			// click.
			anim.onFinish = (a)=>
			{
				anim.Hide();
				anim.Rewind(true);
				anim.Hide();
				m_rotation = false;
				HideAnimApendix();
				
				if(AnimCompit!=null)
				{
					// Only non-central valves with several colour options report their colour into
					// the flask mix.
					if(m_colors_state.Length > 1 && !m_CentralColb)
						AnimCompit(m_current);
				}
				if(onAnimFinish!=null)
				{
					// Here getTmpColor lets a central valve fire even after the scene cleared the
					// colour at animation start.
					if(!m_CentralColb || m_CentralColb && (centralColbColor == Scene_34_mg_alchemy.ColbStateColor.green || transform.parent.GetComponent<Scene_34_mg_alchemy>().getTmpColor == Scene_34_mg_alchemy.ColbStateColor.green))
					   onAnimFinish();
				}
			};
		}
		onMouseClick = onValveMouseClick;
	}
}
