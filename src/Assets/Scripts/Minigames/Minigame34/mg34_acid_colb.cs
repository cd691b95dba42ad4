/*
 * Tracks how many fluid stages the acid flask has filled. Each GoNextFluid call raises
 * fluidStatus, up to 4. For stages 1 to 3 it slides the matching fluid sprite upward, and at stage
 * 4 it raises onWinState. Start resets the count to 0, and Hide hides the fluid sprites with the
 * flask.
 */
using UnityEngine;

public class mg34_acid_colb: Sprite {
	
	[SerializeField] Sprite[] m_fluids;
	public int fluidStatus { get; private set; }
	public System.Action onWinState;
	
	public void GoNextFluid(  )
	{
		if(fluidStatus < 4)
		{
			fluidStatus++;

			if(fluidStatus <=3)
			{
				// Precedence gives -75 + (20*fluidStatus) - 1, so stage 1 moves sprite 0 to y =
				// -56 and stage 2 moves sprite 1 to y = -36.
				m_fluids[fluidStatus-1].RunAction(Actions.LocalMoveTo.Create(.3f, 
				                                                             new Vector3(m_fluids[fluidStatus-1].transform.localPosition.x, 
				            													-75+(20 * fluidStatus-1), 
				            													m_fluids[fluidStatus-1].transform.localPosition.z)));
			}

			if(fluidStatus >= 4)
			{
				if(onWinState != null)
					onWinState();
			}
		}
	}
	
	public override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Start ()
	{
		base.Start ();
		fluidStatus = 0;
	}

	public void Hide()
	{
		base.Hide();
		foreach(Sprite fluid in m_fluids)
			fluid.Hide();
	}
}
