/*
 * Drives a group of light sprites plus two lamp sprites, hiding them all on Awake and switching
 * them as a group or one at a time. Start creates the blinking list, so it must run before
 * Blinking. Blinking fills that list from the lights visible at the moment it is empty, then each
 * call flips those lights between shown and hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class mg11seted_ligths:Sprite {
	[SerializeField] private Sprite[] lights;
	[SerializeField] private Sprite BLight;
	[SerializeField] private Sprite SLight;
	[SerializeField] private int[] startFrame;
	[SerializeField] private int[] endFrame;
	public List<int> ligthBlinking;
	public bool lightsOn;
	public override void Awake () {
		base.Awake ();
		foreach (var children in lights) {
			children.visible = false;
			children.ignoreMouse = true;
		}
		BLight.visible = false;
		BLight.ignoreMouse = true;
		SLight.visible = false;
		SLight.ignoreMouse = true;

	}
	public void SetLampLight(bool value) {
		BLight.visible = value;
		BLight.ignoreMouse = true;
		SLight.visible = value;
		SLight.ignoreMouse = true;
	}
	public Sprite[] getLights {
		get { return lights; }
		set { lights = value;}
	}
	public int[] getStartFrame {
		get { return startFrame; }
	}
	public int[] getEndFrame {
		get { return endFrame; }
	}
	public void SetLigth (bool dd) {

		foreach (var children in lights) {
			children.visible = dd;
			children.ignoreMouse = true;
		}
		BLight.visible = dd;
		BLight.ignoreMouse = true;
		SLight.visible = dd;
		SLight.ignoreMouse = true;

	}
	public override void Start () {
		base.Start ();
		ligthBlinking = new List<int> ();
	}
	/// <summary>
	/// A linear scan, used so that an index is never added to the blinking list twice.
	/// </summary>
	public bool InBlinkingList(int i){
		foreach (var item in ligthBlinking) {
			if (item==i) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Example: with lights 0 and 2 visible and an empty list, the first call records [0, 2] and
	/// shows them. The next call hides them. Nothing here empties the list, so later calls keep
	/// toggling those same lights.
	/// </summary>
	public void Blinking(){

		if (ligthBlinking.Count <= 0) {
			lightsOn = false;

			for (int i = 0; i < lights.Length; i++) {
				if (lights [i].visible && !InBlinkingList (i)) {
					ligthBlinking.Add (i);
				}
			}
		}
		foreach (var item in ligthBlinking) {
			if (lightsOn) {
				lights [item].Hide ();
			} else {
				lights [item].Show ();
			}
		}
		if (lightsOn) {
			lightsOn = false;
		} else {
			lightsOn = true;
		}
	}

	public void SetLigthtVisible(int indexLight,bool value){
		// Negative or too-large indices are ignored rather than throwing.
		if (indexLight>=0 && indexLight<lights.Length) {
			lights [indexLight].visible = value;
			lights [indexLight].ignoreMouse = true;

		}
	}
}
