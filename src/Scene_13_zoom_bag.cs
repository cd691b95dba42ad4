/*
 * Runs the bag zoom. Opening the bag shows the bag contents and the beholder eye. Taking the note
 * shows a post card, flies the note to the diary and enables the pin zone. Taking the pin sets
 * "13_take_pin". The zoom closes after 1.5 only once both the pin is taken and eye 27 is found,
 * checked from both sides: the eye click handler checks the pin flag, and the pin task checks the
 * flag built from eyeNum.
 */
using System;
using UnityEngine;

public class Scene_13_zoom_bag : ZoomScene
{
	[SerializeField] Sprite m_layerBagOpen = null;
	[SerializeField] Sprite m_layerPin = null;
	[SerializeField] Sprite m_layerNote = null;
	[SerializeField] ActiveZone m_zoneOpenBag = null;
	[SerializeField] ActiveZone m_zoneTakePin = null;
	[SerializeField] ActiveZone m_zoneTakeNote = null;
	
	[SerializeField] ActiveZone m_zoneEyeHide   = null;
	[SerializeField] ActiveZone m_zoneEyeIdle   = null;
	[SerializeField] CompositionSequence m_eyeCome = null;
	[SerializeField] CompositionSequence m_eyeHide = null;
	[SerializeField] CompositionSequence m_eyeIdle = null;

	public override void Awake()
	{
		base.Awake ();
		m_layerBagOpen.Hide();
		m_layerPin.Hide();
		m_layerNote.Hide();
		m_zoneTakePin.Hide();
		m_zoneTakeNote.Hide();
	}
	
	public override void Start ()
	{
		base.Start ();
		
		int eyeNum = 27;
		Beholder.AddBeholderEye(name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		m_zoneEyeIdle.onMouseClick += delegate(MouseResponder a) {
			if (GameState.Has("13_take_pin"))
			{
				DisableAt(1.5f);
			}
		};
		
		// The eye stays hidden until the bag has been opened; the open task shows it the first
		// time.
		if( !GameState.Has("13_open_bag") )
		{
			m_zoneEyeHide.Hide();
			m_eyeHide.Hide();
		}
		
		AddTriggerTask( m_zoneOpenBag, delegate(Task task)
		{
			m_zoneOpenBag.Hide();
			m_zoneTakeNote.Show();
			
			ShowItemForTask( m_layerBagOpen, task );	
			ShowItemForTask( m_layerPin, task );
			ShowItemForTask( m_layerNote, task );
			
			if ( !task.complete )
			{	
				m_zoneEyeHide.Show();
				m_eyeHide.Show();
				GameState.Set("13_open_bag", true);
				PlaySound("13/bag_open", false);
			}
		}, Cursor.Type.HandAnimated );
		
		AddTriggerTask( m_zoneTakeNote, delegate(Task task)
		{ 
			m_zoneTakeNote.Hide();
			m_zoneTakePin.Show();
			
			if( !task.complete )
			{
				ShowPostCard("chapter_13", delegate {
					FlyToDiary(m_layerNote, "chapter_13");
				});
			}
			else
			{
				// The already-completed path skips the post card and animation, hiding the note
				// and adding the journal page directly.
				m_layerNote.Hide();
				Profiles.current.journal.AddPage ("chapter_13");
			}
		} ,Cursor.Type.HandAnimated);
		
		AddFindToolTask( "13_pin", m_layerPin.gameObject, m_zoneTakePin, delegate(Task task)
		{ 
			if( !task.complete )
			{
				GameState.Set("13_take_pin", true);
				// Builds "find_beholder_27" from eyeNum, matching the eye registered above.
				if (GameState.Has("find_beholder_"+eyeNum))
				{
					DisableAt(1.5f);
				}
			}
		});
	}
}
