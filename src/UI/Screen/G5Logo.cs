using UnityEngine;

public class G5Logo : LogoScreen
{
	// Use this for initialization
	public override void Awake()
	{
		base.Awake();		
	}
}
