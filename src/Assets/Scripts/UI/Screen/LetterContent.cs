/*
 * Wraps one localized line of letter text as a TextMesh child of a given parent, looked up in the
 * "letters" table. The constructor builds and styles it, and the write-only properties then move,
 * restyle or replace the text. Show and Hide switch only its renderer.
 */
using UnityEngine;// используются TextMesh,MeshRenderer, Vector3

public class LetterContent {
	
	//---------------------
	//Ссылки
	private TextMesh m_textTitle;
	private GameObject textareatitle;
	private MeshRenderer rdrtitle;
	
	
	//---------------------
	//Метод

	
	
	public LetterContent(GameObject parent,string textKey) {
		
		textareatitle = new GameObject("text_title");
		textareatitle.transform.parent = parent.transform;
		textareatitle.transform.localPosition = new Vector3(0,0,-1);
		
		m_textTitle = textareatitle.AddComponent<TextMesh>();
		m_textTitle.text = Localization.GetString(textKey, "letters");

		m_textTitle.anchor = TextAnchor.MiddleCenter;
		
		m_textTitle.alignment = TextAlignment.Center;
		m_textTitle.characterSize = 16;
		m_textTitle.lineSpacing = 0.8f;
		
		m_textTitle.font = (Font)Resources.Load("gui/font/mvboli");	
			
		
		rdrtitle = textareatitle.AddComponent<MeshRenderer>();
		
		// Called after the MeshRenderer is added and before the font material is assigned to it.
		m_textTitle.AlignWords(600.0f);
		
		rdrtitle.material = m_textTitle.font.material;
		// Reading material here gives this renderer its own copy of the font material, so the
		// black tint affects only this text.
		rdrtitle.material.color = new Color32(0, 0, 0, 255);

	}
	
	
	//---------------------
	// Паблик проперти
	
	public float RotationAngle {
    	// Sets world rotation, so x and y are forced to zero and any tilt of the parent is
    	// replaced.
    	set { m_textTitle.transform.eulerAngles = new Vector3() { z = value }; } 
	}
	
	public Vector3 LocalPosition {
		set { textareatitle.transform.localPosition = value; }
	}
	
	public TextAlignment TextAlignment {
		set { m_textTitle.alignment = value; }
	}
	
	public float LineSpacing {
		set { m_textTitle.lineSpacing = value; }
	}
	
	public float CharachterSize {
		set { m_textTitle.characterSize = value; }
	}
	
	public float AlignWords {
		set { m_textTitle.AlignWords(value); }
	}
	
	public GameObject Parent {
		set { textareatitle.transform.parent = value.transform; }
	}
	
	public string Content {
		// Like the constructor, the value is a localization key, not raw text.
		set { m_textTitle.text = Localization.GetString(value, "letters"); }
	}
	
	public Color Color {
		set { rdrtitle.material.color = value; }
	}
	

	//---------------------
	// Публичные методы
	
	//---------------------
	// Показать и скрыть письмо
	
	public void Show() {
		m_textTitle.renderer.enabled = true;
	}
	
	/// <summary>
	/// Only the renderer is turned off, so the object stays in place and keeps its settings for the
	/// next Show.
	/// </summary>
	public void Hide() {
		m_textTitle.renderer.enabled = false;
	}
	
}
