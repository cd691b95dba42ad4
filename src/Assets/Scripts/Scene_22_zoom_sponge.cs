/*
 * Runs a close-up where applying the spreader opens a flower and exposes a slingshot to collect.
 * Beholder eyes 54 and 55 are also registered here. Clicking the flower with no item selected
 * plays a click-and-open preview that returns to the closed pose. The zoom closes itself once the
 * slingshot and both eyes are done. Each of the three completion points checks the other two, so
 * whichever finishes last calls DisableAt.
 */
using UnityEngine;

public class Scene_22_zoom_sponge : ZoomScene
{
    // @ Zones

    [SerializeField] private ActiveZone m_zoneApplySpreader;
    [SerializeField] private ActiveZone m_zoneTakeSlingshot;

    // @ Animations

    [SerializeField] private CompositionSequence m_animationFlowerClick  ;
    [SerializeField] private CompositionSequence m_animationFlowerOpening;
    [SerializeField] private CompositionSequence m_animationFlowerOpened ;

    // @ Layers

    [SerializeField] private CompositionElement m_layerSlingshot;

    // @ Beholder

    [SerializeField] private ActiveZone m_zoneEyeWormHide; 
    [SerializeField] private ActiveZone m_zoneEyeWormIdle;

    [SerializeField] private CompositionSequence m_eyeWormHide;
    [SerializeField] private CompositionSequence m_eyeWormCome;
    [SerializeField] private CompositionSequence m_eyeWormIdle;

    [SerializeField] private ActiveZone m_zoneEyeWormHide2; 
    [SerializeField] private ActiveZone m_zoneEyeWormIdle2;

    [SerializeField] private CompositionSequence m_eyeWormHide2;
    [SerializeField] private CompositionSequence m_eyeWormCome2;
    [SerializeField] private CompositionSequence m_eyeWormIdle2;

    //==================================================================================================================

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplySpreader, "22_no_spreader_1", "22_no_spreader_2", "22_no_spreader_3");

        m_animationFlowerOpening.StopAndHide();
        m_animationFlowerOpened .StopAndHide();
        m_animationFlowerClick  .Stop();

        m_zoneTakeSlingshot.Hide();

        // Added with += next to the ShowTipOnClick registration on the same zone. The handler
        // returns at once when an inventory tool is active.
        m_zoneApplySpreader.onMouseClick += OnZoneSlingshotClick;
    }

    //==================================================================================================================

    public override void Start()
    {
        base.Start();

        // @ Beholder

        int eyeWormNum  = 54;
        int eyeWormNum2 = 55;

        // The literals 54 and 55 repeat eyeWormNum and eyeWormNum2. The click handlers and the
        // slingshot callback read the locals, so renumbering an eye means changing both.
        Beholder.AddBeholderEye(name, 54, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);
        Beholder.AddBeholderEye(name, 55, m_zoneEyeWormHide2, m_eyeWormHide2, m_eyeWormCome2, m_zoneEyeWormIdle2, m_eyeWormIdle2);
        
        // Example: slingshot taken and eye 55 found, then a click on eye 54 closes the zoom after
        // 1.5 s. With either one missing, the click does nothing here.
        m_zoneEyeWormIdle.onMouseClick += a => 
        {  
            if (GameState.Has("find_beholder_" + eyeWormNum2) && GameState.Has("22_take_slingshot"))
            {
                DisableAt(1.5f);
            }
        };

        m_zoneEyeWormIdle2.onMouseClick += a => 
        {  
            if (GameState.Has("find_beholder_" + eyeWormNum) && GameState.Has("22_take_slingshot"))
            {
                DisableAt(1.5f);
            }
        };

        // Both branches hide the spreader zone, open the flower and show the slingshot zone. Only
        // an apply that happens now plays the sound and sets "22_open_flower".
        AddApplyToolTask("23_spreader", m_zoneApplySpreader, task => 
        {
            m_zoneApplySpreader.Hide();
            m_zoneTakeSlingshot.Show();

            m_animationFlowerClick .StopAndHide();
            m_animationFlowerOpened.ShowAndPlay();

            if (!task.complete)
            {
                PlaySound("22/wood_flower");

                GameState.Set("22_open_flower", true);
            }

        }, false);

        // When task.complete is set, nothing runs here. Taken now, the slingshot flag is stored
        // and the zoom closes only if both eye flags already exist.
        AddFindToolTask("22_slingshot", m_layerSlingshot.gameObject, m_zoneTakeSlingshot, task => 
        {
            if (!task.complete)
            {
                GameState.Set("22_take_slingshot", true);

                if (GameState.Has("find_beholder_" + eyeWormNum) && GameState.Has("find_beholder_" + eyeWormNum2))
                {
                    DisableAt(1.5f);
                }
            }
        });
    }

    //==================================================================================================================

    private void OnZoneSlingshotClick(MouseResponder m)
    {
        // With no active tool, the zone is hidden for the preview so repeated clicks can't restart
        // it. The chain then runs click animation, opening animation, and back to the click pose,
        // and shows the zone again at the end.
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            m_zoneApplySpreader.Hide();

            PlaySound("22/22_click");
            m_animationFlowerClick.Play();

            m_animationFlowerClick.onFinish = a => 
            {
                m_animationFlowerClick  .Hide();

                PlaySound("22/22_open_flower");
                m_animationFlowerOpening.ShowAndPlay();

                m_animationFlowerOpening.onFinish = b => 
                {
                    m_animationFlowerOpening.Hide();
                    m_animationFlowerClick  .Show();

                    // Rewinding returns the click animation to its start, so the closed pose is
                    // shown and the next preview plays from the beginning.
                    m_animationFlowerClick.Rewind();

                    m_zoneApplySpreader.Show();
                };
            };
        }
    }
}
