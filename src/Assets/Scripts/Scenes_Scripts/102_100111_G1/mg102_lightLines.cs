/*
 * Stretches a line sprite between two points and shows it; isUsing is true from StayBetween until
 * Hide.
 */
using UnityEngine;
using MG_Tools;

public class mg102_lightLines : Sprite {

  public const float spriteWidth = 44f;
  public bool isUsing { get; private set; }

  public override void Awake() {
    base.Awake();
  }

  public override void Start() {
    base.Start();
    isUsing = false;

  }

  public void StayBetween( Vector3 pos1, Vector3 pos2 ) {
    transform.position = MG_Tool_Functions.CalculateContainedPoint( pos1, pos2, (pos1 - pos2).magnitude / 2 );
    z = -50;
    // Width scales against the 44-unit sprite, so points 88 apart give an x scale of 2.
    transform.localScale = new Vector3((pos1 - pos2).magnitude / spriteWidth, 1f, 1f);
    isUsing = true;
    Show();
  }

  public new void Show() {
    base.Show();
    ignoreMouse = true;
  }

  public new void Hide() {
    base.Hide();
    isUsing = false;
  }
}
