/*
 * Runs a close-up where applying the living flower item stops Laura's idle loop and reveals a
 * diary page and a dreamcatcher piece, which have to be collected in that order. Awake hides the
 * reveal layers and take zones. Start registers three tasks. Each callback either rebuilds the
 * finished layout when task.complete is set, or performs the step now by writing GameState flags
 * and playing effects.
 */
using UnityEngine;

public class Scene_22_zoom_mushroom : ZoomScene
{
    // @ Effects

    [SerializeField] private CompositionSequence m_animationLaura;

    // @ Layers

    [SerializeField] private Sprite m_layerDreamcatcher;
    [SerializeField] private Sprite m_layerDiaryPage  ;

    // @ Zones

    [SerializeField] private ActiveZone m_zoneApplyLivingFlower;
    [SerializeField] private ActiveZone m_zoneTakeDreamcatcher ;
    [SerializeField] private ActiveZone m_zoneTakeDiaryPage    ;

    //==================================================================================================================

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyLivingFlower, "22_zoom_mushroom_laura_click");

        m_animationLaura.Stop();

        m_layerDreamcatcher.Hide();
        m_layerDiaryPage   .Hide();

        m_zoneTakeDreamcatcher.Hide();
        m_zoneTakeDiaryPage   .Hide();
    }

    //==================================================================================================================

    public override void Start()
    {
        base.Start();

        // This class only ever clears this flag. Only a stored true is rewritten, so a missing key
        // stays missing.
        if ((bool)GameState.Get("22_with_dreamcatcher_first_in", false))
        {
            GameState.Set("22_with_dreamcatcher_first_in", false);
        }


        // The idle loop starts only until the flower has been applied. Once
        // "23_living_flower_applied" exists, Laura never animates here again.
        if (!GameState.Has("23_living_flower_applied"))
        {
            PlayRandomAnimationLaura();
        }

        AddApplyToolTask("23_living_flower", m_zoneApplyLivingFlower, task => 
        {
            m_zoneApplyLivingFlower.Hide();

            // With task.complete set, the page zone, both reveal layers and the hidden Laura are
            // put in place at once. Otherwise the flag is stored and the zoom closes.
            if (task.complete)
            {
                m_zoneTakeDiaryPage.Show();

                m_animationLaura  .Hide();

                m_layerDreamcatcher.Show();
                m_layerDiaryPage   .Show();
            }
            else
            {
                // CloseAt(0f) shuts the zoom straight away, so nothing is revealed this time. The
                // reveal happens on a later Start, when this task reports complete.
                GameState.Set("23_living_flower_applied", true);

                CloseAt(0f);
            }
        }, false);

        
        AddTriggerTask(m_zoneTakeDiaryPage, task =>
        {
            m_zoneTakeDiaryPage.Hide();

            if (task.complete)
            {
                // The page counts as collected here, so its sprite is destroyed and the field
                // nulled. The journal page is added, and the dreamcatcher zone opens next to keep
                // the diary-then-dreamcatcher order.
                Destroy(m_layerDiaryPage.gameObject);
                m_layerDiaryPage = null;

                Profiles.current.journal.AddPage("chapter_03");

                m_zoneTakeDreamcatcher.Show();
            }
            else
            {
                GameState.Set("22_take_diary_page", true);

                // The dreamcatcher zone opens only inside this callback, after the page has been
                // sent to the diary.
                ShowPostCard("chapter_03", () => 
                { 
                    FlyToDiary(m_layerDiaryPage, "chapter_03");

                    m_zoneTakeDreamcatcher.Show(); 
                });
            }
            
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneTakeDreamcatcher, task => 
        {
            m_zoneTakeDreamcatcher.Hide();

            if (task.complete)
            {
                Destroy(m_layerDreamcatcher.gameObject);
                m_layerDreamcatcher = null;

                Disable();
            }
            else
            {
                GameState.Set("22_take_dreamcatcher_part_5", true);
                GameState.Set("dreamcatcher_part5", 1f);

                PlaySound("common/dreamcatcher_fly");

                // The flight lasts 1.5 s toward a fixed target position, and DisableAt(1.5f) below
                // uses the same delay so the zoom closes as the flight ends. The panel's
                // dreamcatcher is activated in the flight's completion callback.
                ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985f, 135f, -5750f), tfs => 
                {
                    IngamePanel.instance.ActivateDreamCatcher();
                });

                DisableAt(1.5f);
            }

        }, Cursor.Type.HandAnimated);

    }

    //==================================================================================================================

    private void PlayRandomAnimationLaura()
    {
        // Waits a random 10 to 15 s (bounds as Randomizer.Int treats them), then plays the sound
        // and animation. It re-arms itself from onFinish, so the loop repeats while the scene
        // runs. onFinish is assigned, so it replaces any earlier handler.
        AddTimer((float)Randomizer.Int(10, 15), t => 
        {
            PlaySound("22/zoom_mushroom");
            m_animationLaura.Play();

            m_animationLaura.onFinish = a => { PlayRandomAnimationLaura(); };
        });
    }
}
