/*
 * Tags an object with an inspector-chosen barrier kind, which mg28_collider reads on trigger
 * contact.
 */
using UnityEngine;

public class mg28_barriers : GameElement
{
	public BarriersType type
	{
		get { return m_barrierType;}
	}

	public enum BarriersType
	{
		ground = 0,
		wall = 1,
		beast = 2,
		cloud = 3,
		WinTrigger = 4
	}

	[SerializeField] private BarriersType m_barrierType;
}
