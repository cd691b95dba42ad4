/*
 * A two-step puzzle. The player first applies the paper sheet and then the mask from the inventory
 * onto their zones. After that, the stencil sprite can be dragged over a grid, and a ghost marker
 * shows the cell it will snap to. Dropping it on column 4, row 2 sets "19_rebus_solve" and
 * "20_safe_enable" and fades the lights in. Start and OnSkip put the stencil into the same solved
 * state.
 */
using UnityEngine;

public class minigame_19_trafaret : MinigameScene
{

	[SerializeField]
	private Sprite m_trafaret;

	[SerializeField]
	private Sprite[] Pappers;

	[SerializeField]
	private Sprite m_ghost;

	[SerializeField]
	private ActiveZone m_zonePapper;

	[SerializeField]
	private ActiveZone m_zoneTrafaret;

	[SerializeField]
	private Sprite[] m_lights;

	/// <summary>
	/// Grid cell of the last snap. X is written only by the column loop and y only by the row loop,
	/// and both stay 0 until the first drag.
	/// </summary>
	private Point m_trafPos;

	public bool IsWin()
	{
		return m_trafPos.x == 4 && m_trafPos.y == 2;
	}

	public override void Awake() 
	{
		base.Awake();

		m_ghost.Hide();
		m_returnLocationID = "19_father_room";
		ShowTipOnClick(m_zonePapper, "19_mg_half_table_click");
		ShowTipOnClick(m_zoneTrafaret, "19_mg_table_click");
		m_zoneTrafaret.Hide();

		m_trafaret.onMouseDown += delegate(MouseResponder _) {
			PlaySound("19/pickup_trafaret");
			App.TrackMouse((v1) => {
				m_ghost.Show();
				m_trafaret.pos = v1;
				// Column i accepts x in (345+54i, 454+54i). These ranges overlap, so the last
				// matching i wins. For example, x=400 matches i=0 and i=1 and ends with column 1
				// and a ghost x of 429.
				if (m_trafaret.x > 355f && m_trafaret.x < 685f) {
					for (int i = 0; i < 7; i++) {
						if (m_trafaret.x > 370 + 54 * i - 25 && m_trafaret.x < 425 + 54 * (i + 1) - 25) {
							m_ghost.x = 370 + 54 * i + 5;
							m_trafPos.x = i;
						}
					}
				}

				if (m_trafaret.y > 240f && m_trafaret.y < 555f) {
					for (int i = 0; i < 7; i++) {
						// Row i accepts y in (220+52i, 272+52i). For example, y=300 gives row 1
						// and a ghost y of 297.
						if (m_trafaret.y > 245 + 52 * i - 25 && m_trafaret.y < 245 + 52 * (i + 1) - 25) {
							m_ghost.y = 245 + 52 * i;
							m_trafPos.y = i;
						}
					}
				}
			}, (v2) => {

				PlaySound("19/picked_trafaret");
				// On release the stencil jumps to the ghost, so the placed stencil sits on a cell.
				m_trafaret.pos = m_ghost.pos;
				if (IsWin()) {
					PlaySound("19/mg_win");
					// Clearing the handler blocks any further drags once the puzzle is won.
					m_trafaret.onMouseDown = null;
					m_trafaret.m_cursor = Cursor.Type.Default;
					Debug.Log("Win");
					MinigamePanel.Hide();
					InventoryPanel.Show();
					readyToPlay = false;
					GameState.Set("19_rebus_solve", true);
					GameState.Set("20_safe_enable", true);
					foreach (var ll in m_lights) {
						ll.ShowAndFadeIn();
					}
				}
			});
		};
	}

	public override void Start() 
	{
		base.Start();
		readyToPlay = false;
		MinigamePanel.Hide();
		InventoryPanel.Show();

		// The mask zone appears only after the paper sheet is applied, which forces this order.
		// Each flag is set only when its task was not already complete.
		var taskComposite = MakeCompositeTask("19_papper_n_trafaret",
			AddApplyToolTask("19_paper_sheet", m_zonePapper, (task) => {
				m_zonePapper.Hide();
				m_zoneTrafaret.Show();
				ShowItemForTask(Pappers[1], task);
				if (!task.complete) {
					GameState.Set("19_apply_paper_sheet", true);
				}
				}, false),
			AddApplyToolTask("19_mask", m_zoneTrafaret, (task) => {
				m_zoneTrafaret.Hide();
				ShowItemForTask(m_trafaret, task);
				if (!task.complete) {
					PlaySound("19/picked_trafaret");
					GameState.Set("19_apply_mask", true);
				}
				}, false)
		);
		// Dragging is enabled only after both tools have been applied.
		taskComposite.onComplete = (a) => {
			readyToPlay = true;
			MinigamePanel.Show();
			InventoryPanel.Hide();
		};

		// When already solved, the lights are shown without a fade and the stencil is fixed at its
		// final position.
		if (GameState.Has("19_rebus_solve")) {
			foreach (var ll in m_lights) {
				ll.Show();
			}
			m_trafaret.transform.localPosition = new Vector3(591, 349, -100);
			m_trafaret.onMouseDown = null;
			m_trafaret.m_cursor = Cursor.Type.Default;
			MinigamePanel.Hide();
			InventoryPanel.Show();
			readyToPlay = false;
		} else {
			foreach (var ll in m_lights) {
				ll.Hide();
			}
		}
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		var activeToolFileName = InventoryPanel.instance.activeTool.name;
		// The mask dropped on the paper zone gets its own tip, and the tool is dropped. Any other
		// wrong tool falls through to the base handling.
		if (task.trigger == m_zonePapper && activeToolFileName == "19_mask") {
			InventoryPanel.instance.DropActiveTool();
			ShowTip("19_mg_wrong_trafaret_click");
			return;
		}
		base.OnWrongTool(task);
	}

	public override void OnSkip()
	{
		// Mirrors the win branch of the drag handler.
		m_trafaret.transform.localPosition = new Vector3(591, 349, -100);
		m_trafaret.onMouseDown = null;
		m_trafaret.m_cursor = Cursor.Type.Default;
		MinigamePanel.Hide();
		InventoryPanel.Show();
		GameState.Set("19_rebus_solve", true);
		GameState.Set("20_safe_enable", true);
		readyToPlay = false;
		foreach (var ll in m_lights) {
			ll.ShowAndFadeIn();
		}
	}
}
