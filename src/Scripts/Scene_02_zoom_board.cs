/*
 * Runs the board close-up, where the hammer can be taken and the sponge applied. The task
 * callbacks set 02_take_hammer and 02_board_clean, which the storage room and lock zoom read. Each
 * callback also runs for an already-complete task, restoring the finished look without setting
 * flags or playing sounds. While the tutorial is open, this scene handles steps 8 to 11, ending
 * with the hammer's help image rendered into a texture for the hint screen.
 */
using System;
using UnityEngine;

public class Scene_02_zoom_board : ZoomScene
{
  [SerializeField]
  private ActiveZone m_zoneTakeHammer;

  [SerializeField]
  private ActiveZone m_zoneApplySponge;

  [SerializeField]
  private Sprite m_layerHammer;

  [SerializeField]
  private CompositionSequence m_animationApplySponge;

  public override void Awake()
  {
    base.Awake();
    ShowTipOnClick(m_zoneApplySponge, new string[2]
    {
      "02_zoom_apply_sponge_1",
      "02_zoom_apply_sponge_2"
    });
    ShowTipOnClick("tip_board", new string[1]
    {
      "02_zoom_clean_board"
    });
    m_animationApplySponge.Stop();
  }

  public override void Start()
  {
    base.Start();
    AddTutorial();
    AddFindToolTask("02_hammer", m_layerHammer.gameObject, m_zoneTakeHammer, task =>
    {
      m_zoneTakeHammer.Hide();
      // The zone hides in both cases, but the flag is set only on a fresh pickup.
      if (task.complete)
        return;
      GameState.Set("02_take_hammer", true);
    });
    AddApplyToolTask("02_sponge", m_zoneApplySponge, task =>
    {
      m_zoneApplySponge.Hide();
      if (!task.complete)
      {
        GameState.Set("02_board_clean", true);
        PlaySound("02/zoom_board_clear");
        // A fresh use plays from 1.43 s into the sequence. A completed task instead rewinds twice,
        // the second time with true, to restore the finished state silently.
        m_animationApplySponge.PlayFrom(1.43f);
      }
      else
      {
        m_animationApplySponge.Rewind();
        m_animationApplySponge.Rewind(true);
      }
    }, false);
    RecalcTasksFlag();
  }

  private void AddTutorial()
  {
    if ((bool) GameState.Get("tutorial_closed", true))
      return;
    Tutorial.CreateTutorial(this);
    PrepareInfoForTutorial();
    if (Tutorial.GetCurrentStep() == 8)
    {
      Tutorial.CurrentStepDone(8);
      Tutorial.ShowCurrentStep();
    }
    if (Tutorial.GetCurrentStep() == 9)
      Tutorial.ShowCurrentStep();
    if (Tutorial.GetCurrentStep() == 10)
    {
      GenericPanel<InventoryPanel>.instance.IgnoreMouse = false;
      InventoryPanel.DoOpen();
      // Mouse input is allowed only for DoOpen and is blocked again right after. This leaves the
      // inventory open but unclickable during step 10.
      GenericPanel<InventoryPanel>.instance.IgnoreMouse = true;
      IngamePanel.instance.hintCooldown = 0.0f;
      Tutorial.ShowSecondArrow(new Vector2(867f, 106f), 326f, new Vector3?(new Vector3(1.8f, 1f, 1f)));
      Tutorial.ShowCurrentStep();
    }
    if (Tutorial.GetCurrentStep() != 11)
      return;
    // Step 11 shows the hammer's help image after 0.5 s. If HintScreen.DoShow reports failure, the
    // hint_screen scene is loaded instead.
    AddTimer(0.5f, (Timer t) =>
    {
      Texture toolHelpTexture = this.GetToolHelpTexture("02_hammer");
      if (!HintScreen.DoShow(toolHelpTexture))
        App.LoadScreen("hint_screen");
    });
  }

  /// <summary>
  /// When a help prefab exists under tools_help, it is instantiated under a temporary root at z
  /// 1000. A temporary orthographic camera renders it once into a new RenderTexture sized to the
  /// sprite, and the root is destroyed while the texture is returned. Otherwise App.GetHelpTexture
  /// is used, falling back to the gag2 texture when that returns null.
  /// </summary>
  private Texture GetToolHelpTexture(string toolName)
  {
    UnityEngine.Object original = Resources.Load("tools_help/" + App.GetHelpTextureName(toolName));
    if (original)
    {
      GameObject tempRoot = new GameObject("temp");
      tempRoot.transform.position = new Vector3(0.0f, 0.0f, 1000f);
      GameObject helpObject = (GameObject) UnityEngine.Object.Instantiate(original);
      helpObject.transform.parent = tempRoot.transform;
      helpObject.transform.localPosition = new Vector3(512f, 384f, -100f);
      foreach (TextMesh textMesh in helpObject.GetComponentsInChildren<TextMesh>())
        textMesh.renderer.sharedMaterial = textMesh.font.material;
      SerializedSprite component = helpObject.GetComponent<SerializedSprite>();
      GameObject cameraObject = new GameObject("temp_camera");
      cameraObject.transform.parent = tempRoot.transform;
      cameraObject.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -500f);
      Camera camera = cameraObject.AddComponent<Camera>();
      camera.orthographic = true;
      // Half the sprite height as orthographic size makes the view exactly the sprite's height.
      // For example, a 400-unit sprite gives size 200 and a 400-pixel-high texture.
      camera.orthographicSize = component.height / 2f;
      camera.far = 5000f;
      camera.clearFlags = CameraClearFlags.SolidColor;
      camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
      camera.cullingMask = 134217728;
      camera.depth = -10f;
      RenderTexture renderTexture = new RenderTexture((int) component.width, (int) component.height, 32, RenderTextureFormat.ARGB32);
      camera.targetTexture = renderTexture;
      camera.Render();
      UnityEngine.Object.Destroy(tempRoot);
      return renderTexture;
    }
    Texture helpTexture = App.GetHelpTexture(toolName);
    if (helpTexture == null)
      helpTexture = Resources.Load("tools_help/texture/gag2") as Texture;
    return helpTexture;
  }

  private void PrepareInfoForTutorial()
  {
    Tutorial.AddTutorialStep(9, "02_tools", "02_tools_click", new Vector2(670f, 450f), new Vector2(425f, 265f), 225f, m_zoneTakeHammer);
    Tutorial.AddTutorialStep(10, "02_tool_help", "02_tool_help_click", new Vector2(555f, 285f), new Vector2(285f, 110f), 225f, null);
    // Step 9 completes when the hammer zone is clicked. The arrow moves to the same inventory
    // position step 10 uses, the hint cooldown is reset, and inventory mouse input is blocked
    // after 0.5 s.
    m_zoneTakeHammer.onMouseClick += a =>
    {
      if (Tutorial.GetCurrentStep() != 9)
        return;
      AddTimer(0.5f, (Timer t) => GenericPanel<InventoryPanel>.instance.IgnoreMouse = true);
      IngamePanel.instance.hintCooldown = 0.0f;
      Tutorial.ShowSecondArrow(new Vector2(867f, 106f), 326f, new Vector3?(new Vector3(1.8f, 1f, 1f)));
      Tutorial.CurrentStepDone(9);
      Tutorial.ShowCurrentStep();
    };
  }

  public override void OnBecameTop()
  {
    if (!(bool) GameState.Get("tutorial_closed", true))
    {
      Tutorial.CreateTutorial(this);
      if (Tutorial.GetCurrentStep() == 9 || Tutorial.GetCurrentStep() == 10)
        Tutorial.FadeInTutorial();
    }
    base.OnBecameTop();
  }

  public override void OnResignTop()
  {
    if (!(bool) GameState.Get("tutorial_closed", true))
      Tutorial.FadeOutTutorial();
    base.OnResignTop();
  }
}
