/*
 * Sets up the broken-cart location. It has a back link to 30_square, which is also its return
 * location, a zoom link to the straw close-up, two tip zones and one beholder eye registered in
 * Start. ValidateLayers runs once in Start and again each time a zoom opened from this scene
 * closes.
 */
using UnityEngine;

public class Scene_32_broken_cart : QuestScene
{
	[SerializeField] private ActiveZone m_zoneZoomStraw;  
	[SerializeField] private ActiveZone m_zoneTipBrokenWheel;
	[SerializeField] private ActiveZone m_zoneTipHouse;

    [SerializeField] private CompositionSequence m_eye1SpiderCome;
    [SerializeField] private CompositionSequence m_eye1SpiderHide;
    [SerializeField] private CompositionSequence m_eye1SpiderIdle;
    [SerializeField] private ActiveZone m_eye1ZoneHide;
    [SerializeField] private ActiveZone m_eye1ZoneIdle;

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "30_square";
		CreateLevelLink("portal_back", "30_square", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneZoomStraw, "32_zoom_straw");

		ShowTipOnClick(m_zoneTipBrokenWheel, "32_broken_wheel_1", "32_broken_wheel_2");
		ShowTipOnClick(m_zoneTipHouse, "32_house_1", "32_house_2");
	}
	
	public override void Start()
	{
		base.Start();

		// Beholders

        Beholder.AddBeholderEye(name,   81,    m_eye1ZoneHide,    m_eye1SpiderHide,    m_eye1SpiderCome,    m_eye1ZoneIdle,    m_eye1SpiderIdle);
        // The level's beholder count is a literal number and is not derived from the eye
        // registered just above, so changing the eyes here does not change it.
        Beholder.SetLevelBeholdersCount(name, 1);

        ValidateLayers();
	}

	/// <summary>
	/// Changes made to GameState inside a zoom show up in this scene's layers here, when the zoom
	/// closes, as well as in Start.
	/// </summary>
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	private void ValidateLayers()
	{
	}
}
