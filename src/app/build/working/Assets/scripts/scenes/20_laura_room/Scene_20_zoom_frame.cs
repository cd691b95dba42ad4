/*
 * Frame zoom that hides a four-digit combination safe. Taking the frame off reveals the lock. Each
 * digit is a sprite whose frame index is the digit shown, stepped by an up and a down button with
 * wraparound. After every step the four frames are compared with answer, which is parsed from
 * m_winCombination. A match sets the safe flags and, after a 1 s delay with input blocked, reveals
 * the manuscript and its zoom link. The dial is saved as a string on leave and restored when
 * GameCode runs.
 */
using System;
using UnityEngine;

public class Scene_20_zoom_frame : ZoomScene
{
	[SerializeField]
	private ActiveZone m_zoneTakeOffFrame;
	[SerializeField]
	private ActiveZone m_zoneManuscript;
	[SerializeField]
	private ActiveZone m_zoneTipCode;

	[SerializeField]
	private GameContainer m_codeDoor;

	[SerializeField]
	private Sprite m_layerFrame;
	[SerializeField]
	private Sprite m_layerDoorOpen;
	[SerializeField]
	private Sprite m_layerManuscript;

	[SerializeField]
	private Sprite m_layerNums1;
	[SerializeField]
	private Sprite m_layerNums2;
	[SerializeField]
	private Sprite m_layerNums3;
	[SerializeField]
	private Sprite m_layerNums4;

	[SerializeField]
	private Button m_buttonUp1;
	[SerializeField]
	private Button m_buttonUp2;
	[SerializeField]
	private Button m_buttonUp3;
	[SerializeField]
	private Button m_buttonUp4;

	[SerializeField]
	private Button m_buttonDown1;
	[SerializeField]
	private Button m_buttonDown2;
	[SerializeField]
	private Button m_buttonDown3;
	[SerializeField]
	private Button m_buttonDown4;

	[SerializeField]
	private string m_winCombination;
	/// <summary>
	/// One digit per dial, filled by GetWinCombination from the first four characters of
	/// m_winCombination.
	/// </summary>
	private int[] answer = new int[4];

	public override void Awake()
	{
		base.Awake();

		GlobalHint.RegisterMiniQuestInfo(name, m_buttonUp3.name, "20_safe_enable");

		// The tip key is chosen once, here in Awake, from "19_apply_mask".
		ShowTipOnClick(m_zoneTipCode, GameState.Has("19_apply_mask") ? "20_need_code" : "20_find_code");
		CreateLevelLink(m_zoneManuscript, "20_zoom_manuscript", Cursor.Type.Zoom);
		m_layerDoorOpen.Hide();
		m_layerManuscript.Hide();
		m_codeDoor.Hide();
		m_zoneManuscript.Hide();
		m_zoneTipCode.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTakeOffFrame, delegate(Task task) {
			m_zoneTakeOffFrame.Hide();
			// The code tip is offered only while the stencil puzzle in "19_father_room" is
			// unsolved.
			if (!GameState.Has("19_rebus_solve")) {
				m_zoneTipCode.Show();
			}
			m_layerFrame.FadeOutAndHide();
			m_codeDoor.Show();
			if (!task.complete) {
				GameState.Set("20_frame_take_off", true);
				PlaySound("20/zoom_map");
			}
		}, Cursor.Type.HandAnimated);

		// Buttons are wired only while the safe is closed. Otherwise the opened state is shown
		// directly.
		if (!GameState.Has("20_safe_opened")) {
			GameCode();
		} else {
			m_codeDoor.Hide();
			m_layerDoorOpen.Show();
			m_layerManuscript.Show();
			m_zoneManuscript.Show();
		}
	}

	public override void OnLeave()
	{
		// The dial is saved before the base leave logic runs.
		SaveCurCombination();
		base.OnLeave();
	}

	private void GameCode()
	{
		GetCurCombination();
		GetWinCombination();

		m_buttonUp1.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(true, m_layerNums1);
		};
		m_buttonDown1.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(false, m_layerNums1);
		};
		m_buttonUp2.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(true, m_layerNums2);
		};
		m_buttonDown2.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(false, m_layerNums2);
		};
		m_buttonUp3.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(true, m_layerNums3);
		};
		m_buttonDown3.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(false, m_layerNums3);
		};
		m_buttonUp4.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(true, m_layerNums4);
		};
		m_buttonDown4.onMouseClick = delegate (MouseResponder m) {
			SetNewFrameCount(false, m_layerNums4);
		};
	}

	private void SetNewFrameCount(bool sign, Sprite layer)
	{
		PlaySound("20/combination_lock");
		if (sign) {
			// Stepping up from 9 gives 10, which wraps to 0. Stepping down from 0 gives -1, which
			// wraps to 9.
			layer.frame = ClampNumber(++layer.frame);
		} else {
			layer.frame = ClampNumber(--layer.frame);
		}
		// Checked after every press, so the safe opens as soon as the last dial matches.
		IsWin();
	}

	private void IsWin()
	{
		if (m_layerNums1.frame == answer[0]
			&& m_layerNums2.frame == answer[1]
			&& m_layerNums3.frame == answer[2]
			&& m_layerNums4.frame == answer[3]) {
			GameState.Set("20_safe_enable", false);
			GameState.Set("20_safe_opened", true);
			GameState.Set("20_something_in_safe", true);
			// Blocks input during the 1 s delay before the open safe is shown.
			m_inputBlocker.Show();
			AddTimer(1f, delegate(Timer t) {
				PlaySound("20/open_safe");
				m_codeDoor.Hide();
				m_layerDoorOpen.ShowAndFadeIn();
				m_layerManuscript.ShowAndFadeIn();
				m_inputBlocker.Hide();
				m_zoneManuscript.Show();
			});
		}
	}

	private int ClampNumber(int num)
	{
		if (num < 0) {
			return 9;
		}
		if (num > 9) {
			return 0;
		}
		return num;
	}

	private void SaveCurCombination()
	{
		if (!GameState.Has("20_safe_opened")) {
			// The digits sit at indices 1 to 4 after a leading underscore. For example, frames 1,
			// 2, 3 and 4 give "_1234".
			string res = "_" + m_layerNums1.frame + m_layerNums2.frame
				+ m_layerNums3.frame + m_layerNums4.frame;
			GameState.Set("20_current_combination", res);
		}
	}

	private void GetCurCombination()
	{
		// The default applies only when no combination has been saved yet.
		GameState.SetIfNot("20_current_combination", "_7313");
		string cur = (string)GameState.Get("20_current_combination");
		// Subtracting '0' turns a digit character into its value, so '3' becomes 3.
		m_layerNums1.frame = cur[1] - '0';
		m_layerNums2.frame = cur[2] - '0';
		m_layerNums3.frame = cur[3] - '0';
		m_layerNums4.frame = cur[4] - '0';
	}

	private void GetWinCombination()
	{
		// Needs at least four characters. Each is converted the same way as the saved dial.
		if (m_winCombination != null) {
			for (int i = 0; i < 4; i++) {
				answer[i] = m_winCombination[i] - '0';
			}
		} else {
			Debug.Log("there is no win combination...");
		}
	}
}
