/*
 * Each MoveConteyner call shifts the container left and its mountain sprite right by the same
 * step. Awake records the container's starting local position, and Reset restores it and returns
 * the mountain to a fixed x.
 */
using UnityEngine;

public class mg28_WorldConteyner : GameElement
{
	[SerializeField] private Sprite m_mouteins;
	private float m_timengMove;

	private Vector3 m_startPos;

	public Vector3 moutenPos
	{
		get { return m_mouteins.transform.position; }
		set { m_mouteins.transform.position = value; }
	}

	public override void Awake()
	{
		base.Awake();

		m_startPos = transform.localPosition;
	}


	/// <summary>
	/// The step is a fixed distance per call and is not scaled by frame time, so ten calls at the
	/// default 1.2 move the container 12 units left.
	/// </summary>
	public void MoveConteyner(float move_by = 1.2f)
	{

		m_timengMove += Time.deltaTime;
		transform.localPosition = new Vector3(x - move_by, y, z); 
		m_mouteins.transform.localPosition = new Vector3(m_mouteins.x + move_by, m_mouteins.y, m_mouteins.z);
	}


	public void Reset()
	{
		transform.localPosition = m_startPos;
		m_mouteins.transform.localPosition = new Vector3 (733.5217f, m_mouteins.transform.localPosition.y, m_mouteins.transform.localPosition.z);
	}
		

	

}
