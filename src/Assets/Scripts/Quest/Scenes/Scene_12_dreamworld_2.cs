/*
 * Runs the snowy state of the dreamworld location. Awake wires tool drops, tips and level and zoom
 * links, and hides every layer that belongs to later progress. Start registers three watching
 * eyes, starts the ambient loop, plays the one-time lift intro and brings the layers up to date
 * from GameState. ValidateLayer reads progress flags, such as the snow and door flags the door
 * zoom sets, and runs again whenever a zoom closes, so changes made inside a zoom show on return.
 * Five decorative sequences reschedule themselves from their own onFinish.
 */
using UnityEngine;

public class Scene_12_dreamworld_2 : QuestScene
{
    [SerializeField] private Sprite m_layerDoorWithSnow;
    [SerializeField] private Sprite m_layerDoorWithoutSnow;
    [SerializeField] private Sprite m_layerDoorOpen;
    [SerializeField] private Sprite m_layerBagClosed;
    [SerializeField] private Sprite m_layerBagOpened;
    [SerializeField] private Sprite m_layerPaperGirl;

    [SerializeField] private ActiveZone m_zoneDoor;
    [SerializeField] private ActiveZone m_zoneRail;
    [SerializeField] private ActiveZone m_zoneTipOwl;
    [SerializeField] private ActiveZone m_zoneTipBoard;

    [SerializeField] private CompositionSequence m_animationLightDoorCold;
    [SerializeField] private CompositionSequence m_animationLightDoorNoCold;
    [SerializeField] private CompositionSequence m_animationIcicle2;
    [SerializeField] private CompositionSequence m_animationIcicle4;
    [SerializeField] private CompositionSequence m_animationIcicle5;
    [SerializeField] private CompositionSequence m_animationPaper1;
    [SerializeField] private CompositionSequence m_animationPaper2;

	[SerializeField] private ActiveZone   m_zoneEye1Hide;
	[SerializeField] private ActiveZone   m_zoneEye1Idle;
	[SerializeField] private CompositionSequence m_eye1Come;
	[SerializeField] private CompositionSequence m_eye1Hide;
	[SerializeField] private CompositionSequence m_eye1Idle;

	[SerializeField] private ActiveZone   m_zoneEye2Hide;
	[SerializeField] private ActiveZone   m_zoneEye2Idle;
	[SerializeField] private CompositionSequence m_eye2Come;
	[SerializeField] private CompositionSequence m_eye2Hide;
	[SerializeField] private CompositionSequence m_eye2Idle;

	[SerializeField] private ActiveZone   m_zoneEye3Hide;
	[SerializeField] private ActiveZone   m_zoneEye3Idle;
	[SerializeField] private CompositionSequence m_eye3Come;
	[SerializeField] private CompositionSequence m_eye3Hide;
	[SerializeField] private CompositionSequence m_eye3Idle;

    public override void Awake()
    {
        base.Awake();

        // The same "11_strip" tool is also registered on the ice zone inside the door zoom scene.
        RegisterClosesApplyTool("11_strip", m_zoneDoor);

        AudioSystem.PlayInternoise("12/12_idle");

        ShowTipOnClick(m_zoneTipBoard, "12_click_board");
        ShowTipOnClick(m_zoneTipOwl, "12_click_wol1", "12_click_wol2");

        CreateLevelLink("portal_back", "11_lift", Cursor.Type.MoveDown);
        CreateFSZoomLink(m_zoneDoor, "12_zoom_door", Cursor.Type.MoveRightUp);
        CreateZoomLink(m_zoneRail, "12_zoom_rail");

        // These layers belong to later states; ValidateLayer only shows them when their flag is
        // set, so without these hides the snowy and snowless door would both be visible.
        m_layerDoorWithoutSnow.Hide();
        m_layerDoorOpen.Hide();
        // The no-cold light is stopped as well as hidden; ValidateLayer restarts it once the snow
        // flag exists.
        m_animationLightDoorNoCold.Stop();
        m_animationLightDoorNoCold.Hide();
        m_layerBagOpened.Hide();
        m_layerPaperGirl.Hide();
    }

    public override void Start()
    {
        base.Start();

		// Each eye gets a numeric id, its hide zone and sequences, and its idle zone and sequence;
		// the green variant registers the same ids 20 to 22 under the literal key
		// "12_dreamworld_2".
		Beholder.AddBeholderEye(name, 20, m_zoneEye1Hide, m_eye1Hide, m_eye1Come, m_zoneEye1Idle, m_eye1Idle);
		Beholder.AddBeholderEye(name, 21, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
		Beholder.AddBeholderEye(name, 22, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
		// Keep this count equal to the number of AddBeholderEye calls above.
		Beholder.SetLevelBeholdersCount(name, 3);

        PlaySound("12/zone_main_idle", true);

        PlayIntro();

        ValidateLayer();

        // Subscribing before the first play means every finish schedules the next run, so each
        // sequence keeps going for the life of the scene.
        m_animationIcicle2.onFinish += PlayRandomAnimation;
        m_animationIcicle4.onFinish += PlayRandomAnimation;
        m_animationIcicle5.onFinish += PlayRandomAnimation;
        m_animationPaper1.onFinish  += PlayRandomAnimation;
        m_animationPaper2.onFinish  += PlayRandomAnimation;

        PlayRandomAnimation(m_animationIcicle2);
        PlayRandomAnimation(m_animationIcicle4);
        PlayRandomAnimation(m_animationIcicle5);
        PlayRandomAnimation(m_animationPaper1);
        PlayRandomAnimation(m_animationPaper2);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayer();
    }

    /// <summary>
    /// Each call draws a fresh float between 5 and 10 for PlayAt, so the five sequences drift apart
    /// instead of playing in step.
    /// </summary>
    private void PlayRandomAnimation(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(5.0f, 10.0f));
    }

    /// <summary>
    /// Every check only moves the scene toward a later state and nothing is reverted, so it is safe
    /// to call on each zoom close; with the snow flag set, each run calls Play on the no-cold light
    /// again.
    /// </summary>
    private void ValidateLayer()
    {
        if (GameState.Has("12_snow_disable"))
        {
            m_layerDoorWithSnow.Hide();
            m_layerDoorWithoutSnow.Show();
            m_animationLightDoorCold.Stop();
            m_animationLightDoorCold.Hide();
            m_animationLightDoorNoCold.Show();
            m_animationLightDoorNoCold.Play();
        }

        if (GameState.Has("12_door_to_lake_open"))
        {
            m_layerDoorOpen.Show();
        }

        if (GameState.Has("12_open_bag"))
        {
            m_layerBagClosed.Hide();
            m_layerBagOpened.Show();
            m_layerPaperGirl.Show();
        }

        // This must follow the bag check, because it hides the paper layer that the bag block has
        // just shown.
        if (GameState.Has("12_take_paper_girl"))
        {
            m_layerPaperGirl.Hide();
        }
    }

    private void PlayIntro()
    {
        // The flag is set before the movie starts, so leaving early cannot replay it. The fade is
        // forced fully opaque to cover the scene until the 11-second movie ends, then fades out
        // and the follow-up tip is shown.
        if (GameState.Has("12_video_lift_down") == false)
        {
            GameState.Set("12_video_lift_down", true);
            m_movieFade.Show();
            m_movieFade.opacity = 1.0f;
            PlaySound("11/lift_down", false);
            QuestMovieLayer q = PlayMovie("12_lift_down", 11.0f);
            q.onFinish = delegate()
            {
                StopSound("11/lift_down");
                m_movieFade.FadeOutAndHide();
                ShowTip("12_after_lift_came");
            };
        }
    }
}
