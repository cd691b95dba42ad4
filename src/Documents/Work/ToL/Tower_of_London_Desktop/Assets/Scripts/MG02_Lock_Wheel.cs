/*
 * Drives a five-position lock wheel: State counts 72-degree steps from 0 to 4, wrapping at both
 * ends, and isWinPos compares it with WinPos. Each rotation adds a new RotationChanger3D and
 * blocks clicks until its onFinish fires. ComplitRotation turns a partial turn into a full step.
 */
using UnityEngine;

public class MG02_Lock_Wheel : GameElement 
{
	private const float ANIM_TIME = 0.3f;
	[SerializeField] private int WinPos;
	[SerializeField] private int index;
	private int State;
	private bool isReadyToClick = true;
	
	public bool readyToClick
	{
		get
		{
			return isReadyToClick;
		}
	}
	
	public bool isWinPos()
	{
		if (WinPos == State) return true;
		return false;
	}
	
	public void RotationDown()
	{
		isReadyToClick = false;
		gameObject.AddComponent<RotationChanger3D>().Change(72, Vector3.left, 0, ANIM_TIME, TransformSpace.Parent, ChangeType.StartToEnd).onFinish += delegate
		{
			isReadyToClick = true;
		};
		// Wraps so that stepping down from 0 lands on 4.
		if (State == 0) State = 4;
		else State--;
	}
	
	public int getIndex
	{
		get
		{
			return index;
		}
	}
	
	public void RotationUp()
	{
		isReadyToClick = false;
		gameObject.AddComponent<RotationChanger3D>().Change(72, Vector3.right, 0, ANIM_TIME, TransformSpace.Parent, ChangeType.StartToEnd).onFinish += delegate
		{
			isReadyToClick = true;
		};
		if (State == 4) State = 0;
		else State++;
	}
	
	public void RotationDownByAngle(float angle)
	{
		isReadyToClick = false;
		gameObject.AddComponent<RotationChanger3D>().Change(angle, Vector3.left, 0, ANIM_TIME, TransformSpace.Parent, ChangeType.StartToEnd).onFinish += delegate
		{
			isReadyToClick = true;
		};
	}
	
	public void RotationUpByAngle(float angle)
	{
		isReadyToClick = false;
		gameObject.AddComponent<RotationChanger3D>().Change(angle, Vector3.right, 0, ANIM_TIME, TransformSpace.Parent, ChangeType.StartToEnd).onFinish += delegate
		{
			isReadyToClick = true;
		};
	}
	
	/// <summary>
	/// Returns the angle left to the next 72-degree step, with the input's sign: 100 reduces to 28
	/// and gives 44, while -30 gives -42. Negative input is not reduced modulo 72.
	/// </summary>
	public float GetPAngle(float angl)
	{	
		float retVal = 0.0f;
		// Zero counts as non-positive, so GetPAngle(0) returns -72.
		bool isTrue = angl>0 ? false : true; 
		if (isTrue)
		{
			angl *= -1; 
		}
		else
		{
			while (true)
			{
				if (angl < 72) break;
				else angl = angl - 72;
			}
		}
		
		retVal = 72 - angl;
		if (isTrue)
		{
			retVal *= -1;
		}
		return retVal;
	}
	public void ComplitRotation(float ang)
	{
		// Zero skips the animation and leaves State unchanged.
		if(ang!=0)RotationUpByAngle(GetPAngle(ang));
		
		if (ang > 0)
		{
			if (State == 4) State = 0;
			else State++;
		}
		else if (ang < 0)
		{
			if (State == 0) State = 4;
			else State--;
		}
	}
	
}
