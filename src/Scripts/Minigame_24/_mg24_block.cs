/*
 * Represents a selectable block with color, size and index values; it shows its selected and lit
 * state by setting the material's _Shininess on itself and on an optional child named
 * complete_figure.
 */
using UnityEngine;
using System.Collections.Generic;

public class MG22_Towers_Block : GameElement 
{
	public int colorBlock, sizeBlock;
	public bool m_selected;
	public bool m_lighted;
	public int index;
	public Sprite SelfSprite
	{
		get
		{
			return GetComponent<Sprite>();
		}
	}
	public Vector3 m_currentPos = Vector3.zero;
	/// <summary>
	/// Static, so one list is shared by every block instance.
	/// </summary>
	public static List<MG22_Towers_Block> m_selected_blocks = new List<MG22_Towers_Block>();
	public override void Awake ()
	{
		base.Awake ();
	}
	public bool selected
	{
		get
		{
			return m_selected;
		}
		set
		{
			if(value)
			{
				renderer.material.SetFloat("_Shininess", 1.0f);
				if(GetChild("complete_figure",false)!=null)
				{
					GetChild("complete_figure", false).GetComponent<Sprite>().renderer.material.SetFloat("_Shininess", 1.0f);
				}
			}
			else
			{
				// On deselection a lit block keeps 0.5 shine instead of dropping to 0, while the
				// child always returns to 0.5.
				if(!m_lighted)
				{
					renderer.material.SetFloat("_Shininess", 0.0f);
				}
				else
				{
					renderer.material.SetFloat("_Shininess", 0.5f);
				}

				if(GetChild("complete_figure",false)!=null)
				{
					GetChild("complete_figure", false).GetComponent<Sprite>().renderer.material.SetFloat("_Shininess", 0.5f);
				}
			}
			m_selected = value;
		}
	}
}
