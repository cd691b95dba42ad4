/*
 * Runs the table close-up, which has a battery to take, a note that opens as a postcard, and a
 * link to the "19_mg_trafaret" mini-game. The rebus and trafaret layers show once
 * "19_apply_paper_sheet" or "19_apply_mask" is set, and both are checked only at Start.
 */
using UnityEngine;
using System;

public class Scene_19_zoom_table : ZoomScene
{
	[SerializeField] Sprite 	m_layerBattery;
	[SerializeField] Sprite 	m_layerNote;
	[SerializeField] Sprite 	m_layerNoteBig;
	[SerializeField] Sprite 	m_layerRebusPart;
	[SerializeField] Sprite 	m_layerTrafaret;
	[SerializeField] ActiveZone m_portalMgTrafaret;
	[SerializeField] ActiveZone m_zoneTakeBattery;
	[SerializeField] ActiveZone m_zoneTakeNote;

	public override void Awake()
	{
		base.Awake();

		// The click handler is added with += as well as the mini-game link, so it sees the active
		// tool whenever the portal is clicked.
		m_portalMgTrafaret.onMouseClick += OnPortalMgTrafaretClick;
		CreateMGLink(m_portalMgTrafaret, "19_mg_trafaret", Cursor.Type.Zoom);

		m_layerNoteBig.Hide();
		// The big note and all of its child elements start hidden, until ShowPostCard displays
		// them.
		GameElement[] note = m_layerNoteBig.GetComponentsInChildren<GameElement>();
		foreach (GameElement a in note)
		{
			a.Hide();
		}
		m_layerRebusPart.Hide();
		m_layerTrafaret.Hide();

		m_zoneTakeNote.cursor = Cursor.Type.HandAnimated;
		// Plain assignment replaces any handler already on this zone.
		m_zoneTakeNote.onMouseClick = OnTakeNoteClick;
	}

	public override void Start()
	{
		base.Start();

		if (GameState.Has("19_apply_paper_sheet"))
		{
			m_layerRebusPart.Show();
		}

		if (GameState.Has("19_apply_mask"))
		{
			m_layerTrafaret.Show();
		}

		AddFindToolTask("17_battery#3", m_layerBattery.gameObject, m_zoneTakeBattery, (task) =>
		{
		});
	}

	void OnPortalMgTrafaretClick(MouseResponder m)
	{
		Tool curTool = GenericPanel<InventoryPanel>.instance.activeTool;
		if (curTool != null)
		{
			// Only the "19_paper_sheet" and "19_mask" tools set Scene.m_dontDropTool; other tools
			// and an empty hand leave it unchanged.
			if(curTool.name == "19_paper_sheet" || curTool.name == "19_mask")
			{
				Scene.m_dontDropTool = true;
			}
		}
	}

	void OnTakeNoteClick(MouseResponder m)
	{
		m_zoneTakeNote.Hide();
		// The small note is hidden while the big one is shown; when the postcard closes, its parts
		// reappear and the zone becomes clickable again 0.5 s later.
		GameElement[] elements = m_layerNote.GetComponentsInChildren<GameElement>();;
		foreach (GameElement a in elements)
		{
			a.Hide();
		}

		ShowPostCard(m_layerNoteBig, delegate()
		{
			AddTimer(0.5f, (t)=>
			{
				m_zoneTakeNote.Show();
			});

			elements = m_layerNote.GetComponentsInChildren<GameElement>();
			foreach (GameElement a in elements)
			{
				a.Show();
			}
		});
	}
}
