/*
 * Animates a three-part door open or closed by adding a 0.3-second local rotation component to
 * each flip sprite. m_open changes only when flip 0's rotation finishes, and each method does
 * nothing if the flag already matches its target.
 */
using UnityEngine;


public class MG22_doors : GameElement 
{

		/// <summary>
		/// Needs at least three entries: 0 turns about local right, while 1 and 2 turn about local
		/// up in opposite directions.
		/// </summary>
		[SerializeField] Sprite[] m_flips;
		bool m_open;

		public void Open()
		{
				if (!m_open) 
				{
						m_flips[1].gameObject.AddComponent<RotationChanger3D>().Change(90, Vector3.up,0,0.3f, TransformSpace.Local, ChangeType.StartToEnd);
						m_flips[2].gameObject.AddComponent<RotationChanger3D>().Change(-90, Vector3.up,0,0.3f, TransformSpace.Local, ChangeType.StartToEnd);

						m_flips[0].gameObject.AddComponent<RotationChanger3D>().Change(-90, Vector3.right,0,0.3f, TransformSpace.Local, ChangeType.StartToEnd).onFinish = delegate() 
						{
						m_open = true;
						};
				}
		}

		public void Close()
		{
				if (m_open) 
				{
						// Each angle is the opposite of the one used in Open.
						m_flips[1].gameObject.AddComponent<RotationChanger3D>().Change(-90, Vector3.up,0,0.3f, TransformSpace.Local, ChangeType.StartToEnd);
						m_flips[2].gameObject.AddComponent<RotationChanger3D>().Change(90, Vector3.up,0,0.3f, TransformSpace.Local, ChangeType.StartToEnd);

						m_flips[0].gameObject.AddComponent<RotationChanger3D>().Change(90, Vector3.right,0,0.3f, TransformSpace.Local, ChangeType.StartToEnd).onFinish = delegate() 
						{
								m_open = false;
						};
				}
		}
}
