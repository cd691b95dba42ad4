/*
 * LogoScreen subclass whose Awake only calls the base Awake.
 */
using UnityEngine;

public class ShamanLogo : LogoScreen {
	
	public override void Awake() {
		base.Awake();
	}

}
