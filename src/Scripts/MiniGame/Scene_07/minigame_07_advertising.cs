/*
 * A rotating-wheel puzzle. Clicking any item rotates every item whose index its ItemToRotate
 * accepts, and the puzzle counts as solved once all items share one state. Solving or skipping
 * slides the items down, sets a saved flag and shows the sleeping figure with a push zone. Pushing
 * it plays a getting-out movie and reveals the ring zone, and finding the ring completes the scene
 * after 1.6 s. Saved GameState flags let a later visit restore these stages without replaying
 * them.
 */
using UnityEngine;

public class minigame_07_advertising : MinigameScene
{
	[SerializeField] private mg07_Item[] m_items;
	[SerializeField] private ActiveZone m_zone_ring;
	[SerializeField] private ActiveZone m_zonePushBenny;
	[SerializeField] private ActiveZone m_zoneTipWall;
	[SerializeField] private Sprite m_ring;
	[SerializeField] private Sprite m_animationBennySleep;
	[SerializeField] private Sprite m_layerBennyShadow;
	[SerializeField] private Sprite m_videoBennyGetout;
	/// <summary>
	/// Latches the solve so DoUpdate runs the slide-down sequence only once.
	/// </summary>
	private bool win;
	public static bool m_isRotated = false;

	public override void Awake ()
	{
		base.Awake ();
		ShowTipOnClick (m_zoneTipWall, "07_mg_on_wall_symbol");

		m_videoBennyGetout.Hide();
		m_layerBennyShadow.Hide();
		// A saved awake flag keeps the sleeping animation hidden on return visits.
		if (GameState.Has ("07_mg_adv_benniawake")) {
			m_animationBennySleep.Hide ();
		} else {
			m_animationBennySleep.Show ();
		}

		m_zonePushBenny.Hide();

		m_zoneTipWall.Hide();

		m_returnLocationID = "07_zoom_graves";
		m_zone_ring.Hide ();
	}

	/// <summary>
	/// Compares each item's state with the first item's, so any mismatch fails. An empty array
	/// skips the loop and counts as solved.
	/// </summary>
	public bool IsWin ()
	{
		foreach (var item in m_items)
		{
			if (item.state != m_items[0].state) {
				return false;
			}
		}
		return true;
	}

	public override void Start ()
	{
		base.Start ();
		// On a return visit after solving, items are moved down 600 at once instead of by the
		// 1-second MoveBy tween.
		if (GameState.Has ("07_mg_adv_facecomplit")) {
			MinigamePanel.Hide ();
			InventoryPanel.Show ();
			foreach (var item in m_items)
			{
				item.transform.localPosition = new Vector3 (item.transform.localPosition.x, item.transform.localPosition.y - 600, item.transform.localPosition.z);
			}
			if (!GameState.Has ("07_mg_adv_benniawake")) {
				ShowBennySleep ();
			}
		}
		readyToPlay = true;
		AddFindToolTask ("06_ring#2", m_ring.gameObject, m_zone_ring, delegate(Task task) {
			m_zone_ring.Hide ();
			Invoke("OnComplete", 1.6f);
		});

		foreach (var item in m_items)
		{
			item.onMouseClick = delegate(MouseResponder m) {
				PlaySound("07/07_mg_rotate", false);
				var mgWheel = m.GetComponent<mg07_Item>();
				// Indices 0 to 4 are fixed, so m_items needs at least five entries.
				for (int i = 0; i < 5; i++)
				{
					if (mgWheel.ItemToRotate(i)) {
						m_items [i].Rotate();
					}
				}
			};
		}

		AddTriggerTask (m_zonePushBenny, delegate(Task task) {
			m_zonePushBenny.Hide();
			StopSound("07/07_mg_benny_sleep");
			// The first push saves the awake flag and plays the movie. A task already complete
			// from a saved state only applies the movie's end result.
			if (!task.complete) {
				GameState.Set ("07_mg_adv_benniawake", true);
				m_movieFade.ShowAndFadeIn();
				// Waits 0.3 s after the fade starts before sound and movie begin.
				AddTimer(0.3f, delegate(Timer t) {
					PlaySound("07/07_mg_benny_getout", false);
					PlayMovie ("07_benny_getout", 6.04f).onFinish = delegate {
						StopSound("07/07_mg_benny_getout");
						m_movieFade.FadeOutAndHide();
						m_animationBennySleep.StopAnimation();
						m_animationBennySleep.Hide();
						m_layerBennyShadow.Hide();
						m_zone_ring.Show ();
						ShowTip ("07_benny_run_away");
						AchievementsScreen.FindNewAchievementPart (0, 5.5f);
					};
				});
			}
			else {
				m_animationBennySleep.StopAnimation();
				m_animationBennySleep.Hide();
				m_layerBennyShadow.Hide();
				m_zone_ring.Show ();
			}
		}, Cursor.Type.HandAnimated);
	}

	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate (timeDelta);
		if (!win) {
			if (IsWin()) {
				ShowTip ("07_after_down_prism");
				win = true;
				foreach (var item in m_items)
				{
					item.RunAction(Actions.MoveBy.Create(1f, new Vector3(0f, -600f, 0f)));
					PlaySound ("07/07_mg_open", false);
				}
				ShowBennySleep ();
				// Saving this flag makes Start restore the solved layout next time.
				if (!GameState.Has ("07_mg_adv_facecomplit")) {
					GameState.Set ("07_mg_adv_facecomplit", true);
				}
			}
		}
	}

	public override void OnSkip ()
	{
		// Skip forces every item to its win state, then slides them down after a 1-second Nop so
		// the rotation is seen first.
		foreach (var item in m_items)
		{
			item.RotateToWinState();
		}
		ShowTip ("07_after_down_prism");
		win = true;
		foreach (var item in m_items)
		{
			item.RunAction(Actions.Sequence.Create(Actions.Nop.Create (1f), Actions.MoveBy.Create(1f, new Vector3(0f, -600f, 0f))));
		}
		ShowBennySleep ();
		GameState.Set ("07_mg_adv_facecomplit", true);
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	/// <summary>
	/// Shared by the restore path in Start, the solve in DoUpdate and OnSkip. It starts the looping
	/// sleep sound that the push handler stops.
	/// </summary>
	private void ShowBennySleep ()
	{
		m_layerBennyShadow.Show ();
		m_animationBennySleep.Show ();
		m_animationBennySleep.PlayAnimation (ChangeType.StartToEndCycled);
		m_zonePushBenny.Show ();

		m_zoneTipWall.Show ();

		PlaySound ("07/07_mg_benny_sleep", true);
		MinigamePanel.Hide ();
		InventoryPanel.Show ();
	}
}
