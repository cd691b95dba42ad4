/*
 * Runs a physics-based doll minigame. Awake swaps in its own fixed time step and gravity vector,
 * and OnDestroy puts back the values saved there. Start restores the diary page and mother-figure
 * state from flags. It wires the page click and the mother find task so the zoom disables after
 * both are done, then sets up collision ignoring among the doll containers' box colliders.
 */
using UnityEngine;

public class minigame_16_figures : ZoomScene 
{

    [SerializeField]
	private GameObject[] m_dollContayners;
	[SerializeField]
	private mg16_bodys m_mom;

    [SerializeField]
    private Sprite m_momShadow;
	[SerializeField]
	private ActiveZone m_motherZone;
    [SerializeField]
    private ActiveZone m_DiaryPageZone;
    [SerializeField]
    private Sprite m_layerDiaryPage;
	
    [SerializeField]
    private HingeJoint m_paperjoint;
    [SerializeField]
    private Sprite m_mom_kanat;
    [SerializeField]
    private GameObject m_ropes; 
    /// <summary>
    /// These hold the engine-wide gravity and fixed time step as they were before Awake changed
    /// them. OnDestroy writes them back so later scenes get the old values.
    /// </summary>
    private Vector3 m_PhysicsGraviti;
    private float m_fixedDeltaTime = 0.02f;

      
    private bool m_zone_change_pose = true;

    public override void Awake()
    {
        base.Awake();

        // Time.fixedDeltaTime is Unity's physics step interval, so phones step every 0.03 s and
        // other platforms every 0.01 s while this scene exists.
        m_fixedDeltaTime = Time.fixedDeltaTime;
        if (App.isPhone){
            Time.fixedDeltaTime = 0.03f;
        }else{
            Time.fixedDeltaTime = 0.01f;
        }        
        m_PhysicsGraviti = Physics.gravity;
        Physics.gravity = new Vector3(0, -800, 0);
    }

	public override void Start ()
	{
		base.Start();
		// Collision of layer 0 with itself is switched on here and switched off again once the
		// setup below has run.
		Physics.IgnoreLayerCollision(0,0,false);
        
        if (!GameState.Has ("16_mg_figures_first_in")) 
        {
            GameState.Set("16_mg_figures_first_in", true);
            AddTimer(1,(Timer t) => { ShowTip("16_mg_figures_first_in"); });
            
        }
		if (GameState.Has("16_figures_take_diary_page"))
		{
			m_DiaryPageZone.Hide();
			m_layerDiaryPage.Hide();
			foreach (GameElement page in m_layerDiaryPage.GetObjects<GameElement>(true))
			{
				page.Hide();
			}

			Profiles.current.journal.AddPage("chapter_04"); 
		}

      	// Pairs with the mother find task. Each side calls DisableAt only when the other side's
      	// flag is already set, so the zoom closes after whichever of the two finishes last.
      	m_DiaryPageZone.onMouseClick = (MouseResponder a) =>
		{
			m_DiaryPageZone.Hide();
			GameState.Set("16_figures_take_diary_page", true);
			ShowPostCard("chapter_04", () =>
			{ 
                FlyToDiary(m_layerDiaryPage, "chapter_04"); 
                if (GameState.Has("16_paper_mother_taked"))
                {
                    DisableAt(1.5f);
                }
            });
            // Clearing connectedBody removes the hinge's link to the body it was attached to. The
            // null check lets the scene run without an assigned joint.
            if (m_paperjoint != null)
            {
                m_paperjoint.connectedBody = null;
            }
		};

        // sharedMaterial gives the material shared by all its users, so the repeat wrap mode is
        // set on the texture itself for every renderer that uses it.
        m_ropes.renderer.sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
		// The mother's part is made kinematic so physics no longer moves it. The taken flag is
		// written only on first completion and after the DisableAt check, so only a later diary
		// click sees it.
		AddFindToolTask("16_paper_mother", m_mom.gameObject, m_motherZone, (Task task) =>
		{
            m_momShadow.Hide();
            m_zone_change_pose = false;
            if (m_mom_kanat != null)
            {
                m_mom_kanat.rigidbody.isKinematic = true;
            }
            if (GameState.Has("16_figures_take_diary_page"))
            {
                DisableAt(1.5f);			
            }
			if (!task.complete)
			{				
				GameState.Set("16_paper_mother_taked", true);				
			}
		});

        Physics.IgnoreLayerCollision(0, 0, true);

        // For every ordered pair of distinct containers i and j, box colliders among i's own
        // children ignore each other, and each of i's boxed children ignores each of j's. Example:
        // A holds a1 and a2, B holds b1. This gives a1-a2, a2-a1, a1-b1, a2-b1, then b1-a1, b1-a2.
        // Children without a BoxCollider are skipped. With a single container, or the same
        // container listed twice, no distinct pair exists for it.
        for (int i = 0; i < m_dollContayners.Length; i++)  
        {
            for (int j = 0; j < m_dollContayners.Length; j++)  
            {
                if(m_dollContayners[i] != m_dollContayners[j])
                {
                    for (int k = 0; k < m_dollContayners[i].transform.childCount; k++)
                    {
                        for (int kk = 0; kk < m_dollContayners[i].transform.childCount; kk++)
                        {
                            if (m_dollContayners[i].transform.GetChild(k) != m_dollContayners[i].transform.GetChild(kk) )
                            {
                                if ((m_dollContayners[i].transform.GetChild(k).GetComponent<BoxCollider>() != null) &&
                                    (m_dollContayners[i].transform.GetChild(kk).GetComponent<BoxCollider>() != null))
                                {
                                    Physics.IgnoreCollision(m_dollContayners[i].transform.GetChild(k).GetComponent<BoxCollider>(),m_dollContayners[i].transform.GetChild(kk).GetComponent<BoxCollider>());
                                }
                            }
                        }

                        for (int l = 0; l < m_dollContayners[j].transform.childCount; l++)
                        {
                            if ((m_dollContayners[i].transform.GetChild(k).GetComponent<BoxCollider>() != null) &&
                                (m_dollContayners[j].transform.GetChild(l).GetComponent<BoxCollider>() != null))
                            {
                                Physics.IgnoreCollision(m_dollContayners[i].transform.GetChild(k).GetComponent<BoxCollider>(), m_dollContayners[j].transform.GetChild(l).GetComponent<BoxCollider>());
                            }
                        }
                    }                   
                }
            }
        }
	}
	
	public override void DoUpdate (float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}
    public override void OnDestroy()
    {
        Time.fixedDeltaTime = m_fixedDeltaTime;
        Physics.gravity = m_PhysicsGraviti;       

        base.OnDestroy();
    }

}
