/*
 * A clickable region that carries an inspector-set integer index, readable through getIndex.
 */
using UnityEngine;


//................................................................
public class mg08_keys : ActiveRegion
{
	[SerializeField] private int index;

	//................................................................
	public int getIndex
	{
		get
		{
			return index;
		}
	}
} //class mg08_keys
