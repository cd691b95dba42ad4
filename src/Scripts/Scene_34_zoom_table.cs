/*
 * Covers the table close-up: a skull tip, two beholder eyes, the pink powder to find, and a scheme
 * paper that opens as a postcard. Finding the powder sets 34_take_pink_powder, which the alchemy
 * room uses to hide its own powder layer. Clicking the scheme hides the paper and its zone while
 * the card is shown, then puts them back.
 */
using UnityEngine;

public class Scene_34_zoom_table : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakePowderPink;
	[SerializeField] private ActiveZone m_zoneTipSkull;
	[SerializeField] private ActiveZone m_zoneScheme;
	
	[SerializeField] private Sprite m_layerPowderPink;
	
	[SerializeField] private Sprite m_layerPaper;
	[SerializeField] private Sprite m_layerPaperShadow;
	[SerializeField] private Sprite m_layerScheme;
	
	[SerializeField] private ActiveZone m_zoneEyeLarvaHide;
    [SerializeField] private ActiveZone m_zoneEyeLarvaIdle;
    [SerializeField] private CompositionSequence m_eyeLarvaCome;
    [SerializeField] private CompositionSequence m_eyeLarvaHide;
    [SerializeField] private CompositionSequence m_eyeLarvaIdle;
	
	[SerializeField] private ActiveZone m_zoneEyeWormHide;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle;
    [SerializeField] private CompositionSequence m_eyeWormCome;
    [SerializeField] private CompositionSequence m_eyeWormHide;
    [SerializeField] private CompositionSequence m_eyeWormIdle;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneTipSkull, "34_skull");

		// The handler is assigned with =, so it replaces any handler already on the zone rather
		// than adding to it as += would.
		m_zoneScheme.onMouseClick = OnZoneSchemeClick;
		m_zoneScheme.cursor = Cursor.Type.HandAnimated;

		// The scheme sprite stays hidden in the scene; it is only passed to ShowPostCard.
		m_layerScheme.Hide();
	}
	
	public override void Start()
	{
		base.Start();

		// Beholders

        Beholder.AddBeholderEye(name,   89,    m_zoneEyeLarvaHide,    m_eyeLarvaHide,    m_eyeLarvaCome,    m_zoneEyeLarvaIdle,    m_eyeLarvaIdle);
        // Eyes 89 and 90 are registered under this zoom's own name, and no level count is set
        // here.
        Beholder.AddBeholderEye(name,   90,    m_zoneEyeWormHide,    m_eyeWormHide,    m_eyeWormCome,    m_zoneEyeWormIdle,    m_eyeWormIdle);
		
		AddFindToolTask("34_powder_pink", m_layerPowderPink.gameObject, m_zoneTakePowderPink, task => {
			
			if (!task.complete)
			{
				GameState.Set("34_take_pink_powder", true);
			}
		});
	}

	private void OnZoneSchemeClick(MouseResponder m)
	{
		// The zone is hidden first so it cannot be clicked again while the card is open.
		m_zoneScheme.Hide();
		
		m_layerPaper.Hide();
		m_layerPaperShadow.Hide();

		ShowPostCard(m_layerScheme, () => {
			
			m_layerPaper.Show();
			m_layerPaperShadow.Show();
			
			// The zone returns half a second after the card's callback rather than at once, so for
			// that half second the paper is visible but cannot be clicked.
			AddTimer(0.5f, t => {
				m_zoneScheme.Show();
			});
		});
	}
}
