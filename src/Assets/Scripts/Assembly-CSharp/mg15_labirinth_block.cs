/*
 * Moves one labyrinth block under physics while keeping it flat and drives the shared plate-moving
 * sound loop from its motion. The scene's static m_canPlaySound gate keeps blocks silent until
 * play starts. Freeze and unfreeze switch the Rigidbody between kinematic and dynamic, but
 * unfreezing restores physics only after the minigame is active.
 */
using UnityEngine;

public class mg15_labirinth_block
  : MonoBehaviourEx
{
  public const float m_movingSoundlp = 0.8f;
  [SerializeField]
  private Minigame_15_Labirinth m_sceneHandle;
  /// <summary>
  /// The flag is static, so one assignment enables sound for every block at once.
  /// </summary>
  public static bool m_canPlaySound = false;
  private float m_timer;
  private bool m_soundPlayed = true;
  private float m_interval = 0.5f;
  private Vector2 m_oldPos = Vector2.zero;

  public override void DoUpdate(float timeDelta)
  {
    base.DoUpdate(timeDelta);
    // Multiplying by zero clears any x and y tilt from physics, leaving only rotation in the
    // plane.
    Vector3 eulerAngles = this.gameObject.transform.eulerAngles;
    eulerAngles.x *= 0.0f;
    eulerAngles.y *= 0.0f;
    this.gameObject.transform.eulerAngles = eulerAngles;
    // A move of more than 0.8 units on either axis in one frame starts the loop. Stillness stops
    // it after 0.5 seconds. While m_canPlaySound is false, neither branch changes anything.
    if (Mathf.Abs(this.m_oldPos.x - this.transform.localPosition.x) > 0.8f || Mathf.Abs(this.m_oldPos.y - this.transform.localPosition.y) > 0.8f)
    {
      if (!this.m_soundPlayed && mg15_labirinth_block.m_canPlaySound)
      {
        this.m_sceneHandle.PlaySound("15/mg/plate_move", true);
        this.m_soundPlayed = true;
      }
    }
    else if (this.m_soundPlayed && mg15_labirinth_block.m_canPlaySound)
    {
      this.m_timer += timeDelta;
      if (this.m_timer >= this.m_interval)
      {
        this.m_sceneHandle.StopSound("15/mg/plate_move");
        this.m_soundPlayed = false;
        this.m_timer = 0.0f;
      }
    }
    // The position is stored after the check, so the next frame compares against this one.
    this.m_oldPos = this.transform.localPosition;
  }

  public override void OnFreeze()
  {
    base.OnFreeze();
    this.rigidbody.isKinematic = true;
  }

  public override void OnUnFreeze()
  {
    base.OnUnFreeze();
    // Physics is not re-enabled before the octopus is applied, so unfreezing early leaves the
    // block kinematic.
    if (!this.m_sceneHandle.m_activate)
      return;
    this.rigidbody.isKinematic = false;
  }
}
