/*
 * Shows one inventory cell that can hold a Tool, with an icon, a name label and an optional
 * "found/total" pieces counter, all built as child objects of the slot. Assigning the tool
 * property tears down the previous child objects and builds new ones through
 * CreateToolRepresentation. The name label is created hidden in Awake and appears only while the
 * mouse is over a slot that holds a tool. Each frame DoUpdate checks InventoryPanel's active tool
 * to decide whether the label and pieces counter may be drawn.
 */
using UnityEngine;


public class InventorySlot : Sprite {
	
	
	//---------------------------
	// Settings
	
	static Texture s_toolDummyIcon = null;
	
	//---------------------------
	
	Tool m_tool;
	Sprite m_toolIcon;
	/// <summary>
	/// Child object that carries the icon sprite; destroying it removes the icon in one call.
	/// </summary>
	GameObject m_toolRep;
	
	TextMesh m_title;
	TextMesh m_piecesCountTitle;
	
	
	/// <summary>
	/// Builds the name label placed above and in front of the slot; it starts inactive until
	/// MouseEntered turns it on.
	/// </summary>
	void OnAwake() {
		var title = new GameObject("title");
		
		m_title = title.AddComponent<TextMesh>();
		title.transform.parent = transform;
		title.transform.localPosition = new Vector3(0,65,-175);
		m_title.text = string.Empty;
		m_title.font = (Font)Resources.Load("gui/font/nrkis");
		m_title.anchor = TextAnchor.MiddleCenter;
		m_title.characterSize = 16;
		m_title.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
		
		MeshRenderer rdr = title.AddComponent<MeshRenderer>();
		rdr.castShadows = false;
		rdr.receiveShadows = false;
		
		rdr.material.shader = Shader.Find("evnodor/Sprites/Normal");
		m_title.renderer.sharedMaterial = m_title.font.material;
		
		// Reading renderer.material gives this renderer its own copy of the font material, so the
		// tint stays on this label.
		rdr.material.color = new Color(151.0f/255,211.0f/255,247.0f/255);
		rdr.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Builds the icon and refreshes the label and pieces counter for the given tool; it expects
	/// the old icon object to be gone already, as the tool setter makes sure.
	/// </summary>
	void CreateToolRepresentation(Tool tool) {
		string name = tool.name;
		
		m_toolRep = new GameObject("tool_"+name);
		
		m_toolIcon = m_toolRep.AddComponent<Sprite>();
		m_toolIcon.Init(null,(tool.icon) ? tool.icon : dummyIcon());
		// Puts the hot spot at the texture centre, e.g. a 64x64 icon gets (32,32), so the icon is
		// centred on the slot.
		m_toolIcon.hotSpot = new Vector2(m_toolIcon.texture.width/2,m_toolIcon.texture.height/2);
		m_toolIcon.Resize();
		
		GameObject.Destroy(m_toolRep.GetComponent<MeshCollider>());
		m_toolRep.transform.parent = transform;
		m_toolRep.transform.localPosition = new Vector3(0,0,-25);
		
		m_title.text = tool.localizedName;
		
		// нужен ли счетчик кусочков инструментов?
		if(tool.pieces > 1) {
			if(m_piecesCountTitle == null) {
				GameObject pctitle = new GameObject("pctitle");
				m_piecesCountTitle = pctitle.AddComponent<TextMesh>();
				pctitle.transform.parent = transform;
				pctitle.transform.localPosition = new Vector3(32,-50,-75);
				m_piecesCountTitle.text = string.Empty;
				m_piecesCountTitle.font = (Font)Resources.Load("gui/font/nrkis");
				m_piecesCountTitle.anchor = TextAnchor.LowerCenter;
				m_piecesCountTitle.characterSize = 16;
				m_piecesCountTitle.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
				MeshRenderer rpc = pctitle.AddComponent<MeshRenderer>();
				rpc.castShadows = false;
				rpc.receiveShadows = false;
				rpc.material.shader = Shader.Find("evnodor/Sprites/Normal");
				m_piecesCountTitle.renderer.sharedMaterial = m_piecesCountTitle.font.material;
				rpc.material.color = new Color(151.0f/255,211.0f/255,247.0f/255);
			}
			// Example: piecesFound 2 and pieces 5 give "2/5".
			m_piecesCountTitle.text = string.Concat(tool.piecesFound,"/",tool.pieces);
		} else {
			// A tool made of a single piece shows no counter, so a counter left by an earlier tool
			// is removed.
			if(m_piecesCountTitle != null) {
				Destroy(m_piecesCountTitle.gameObject);
				m_piecesCountTitle = null;
			}
		}
	}
	
	/// <summary>
	/// Lazily loads and caches the placeholder used when a tool has no icon.
	/// </summary>
	static Texture dummyIcon() {
		
		if(s_toolDummyIcon == null) {
			s_toolDummyIcon = (Texture)Resources.Load("tools/dummy_item_icon");
		}
		return s_toolDummyIcon;
	}
	
	
	public TextMesh title {
		get { return m_title; }
	}
	
	public override void Awake() {
		OnAwake();
	}
	
	public Sprite toolIcon {
		get { return m_toolIcon; }
	}
	
	public Tool tool {
		get { 
			return m_tool; 
		}
		set {
			// Assigning the tool the slot already holds does nothing, so the icon is not rebuilt.
			if( m_tool != value ) {
				
				if(m_toolRep != null) {
					Destroy(m_toolRep);
				
					m_toolIcon = null;
					
					// With a new tool the label and counter are kept, because
					// CreateToolRepresentation rewrites them.
					if(value == null) {
						if(m_title != null) m_title.text = string.Empty;
						if(m_piecesCountTitle != null) {
							Destroy(m_piecesCountTitle.gameObject);
							m_piecesCountTitle = null;
						}
					}
				}
				
				m_tool = value;
				
				if(m_tool != null) {
					CreateToolRepresentation(m_tool);
				}
			}
		}
	}
	
	public override void MouseEntered(Vector2 mp) {
		base.MouseEntered (mp);
		
		// Hovering an empty slot leaves the label hidden.
		if(m_title != null && tool != null) {
			m_title.gameObject.SetActive(true);

		}
	}
	
	public override void MouseLeft(Vector2 mp) {
		base.MouseLeft (mp);
		
		if(m_title != null) {
			m_title.gameObject.SetActive(false);
		}
	}
	
	public override void DoUpdate(float timeDelta) {
		
		// специальная обработка для окна инвентаря
		if(InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null) {
			if(m_title != null) {
				m_title.gameObject.SetActive(false);
			}
			if(m_piecesCountTitle != null) {
				// Only the slot that holds the active tool hides its counter; every other slot
				// keeps showing its own.
				bool visible = (InventoryPanel.instance.activeTool != tool); 
				
				// костыль
				m_piecesCountTitle.renderer.enabled = visible;
				foreach(Renderer r in m_piecesCountTitle.GetObjects<Renderer>(true)){
					r.enabled = visible;
				}
			}
		} else {
			// With no active tool the counter is shown again, except for a tool flagged as flying.
			if(m_piecesCountTitle != null && tool != null && !tool.flying) {
				// костыль
				m_piecesCountTitle.renderer.enabled = true;
				foreach(Renderer r in m_piecesCountTitle.GetObjects<Renderer>(true)){
					r.enabled = true;
				}
			}	
		}
		
		base.DoUpdate(timeDelta);
	}
}
