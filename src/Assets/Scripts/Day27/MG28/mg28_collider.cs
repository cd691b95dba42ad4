/*
 * Builds the player's contact state from trigger events with mg28_barriers. It keeps flags for
 * ground, wall, beast and win, plus the bounds of the last ground and wall it touched. Ground and
 * wall count only when this object is higher in local y than the barrier. The beast and win flags
 * are set here and never cleared.
 */
using UnityEngine;

public class mg28_collider : GameElement
{
	public bool isOnGround;
	public bool isWallCollide;
	public bool isBeastCollide;
	public bool isWin;
	public bool isSleapcollider;
	public Bounds WallBounds;
	public Bounds GroundBounds;

	public void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<mg28_barriers>())
		{
			mg28_barriers collider = other.GetComponent<mg28_barriers>();

			if (collider.type == mg28_barriers.BarriersType.ground)
			{
				// A ground barrier reached from below leaves isOnGround false, because this
				// object's local y must be greater than the barrier's.
				if (transform.localPosition.y > other.transform.localPosition.y)
				{
					isOnGround = true;
					GroundBounds = collider.collider.bounds;
				}
			}
			else if (collider.type == mg28_barriers.BarriersType.wall)
			{
				if (transform.localPosition.y > other.transform.localPosition.y)
				{
					isWallCollide = true;
					WallBounds = collider.collider.bounds;
				}
			}
			else if (collider.type == mg28_barriers.BarriersType.beast)
			{
				isBeastCollide = true;
			}
			else if (collider.type == mg28_barriers.BarriersType.WinTrigger)
			{
				isWin = true;
			}
			
		}
	} 

	public void OnTriggerExit(Collider other)
	{
		// Exit clears ground or wall by type alone, with no height test, so leaving any ground
		// barrier drops isOnGround even while another one is still touched.
		if (other.GetComponent<mg28_barriers>())
		{
			mg28_barriers collider = other.GetComponent<mg28_barriers>();
			if (collider.type == mg28_barriers.BarriersType.ground)
			{
				isOnGround = false;
			}
			else if (collider.type == mg28_barriers.BarriersType.wall)
			{
				isWallCollide = false;
			}
		}
	}

	/// <summary>
	/// Stay sets the beast and wall flags again on every physics step of contact, so a wall entered
	/// from below counts once this object rises above it.
	/// </summary>
	public void OnTriggerStay(Collider other)
	{
		if (other.GetComponent<mg28_barriers>())
		{
			mg28_barriers collider = other.GetComponent<mg28_barriers>();

			if (collider.type == mg28_barriers.BarriersType.beast)
			{
				isBeastCollide = true;
			}
			else if (collider.type == mg28_barriers.BarriersType.wall)
			{
				if (transform.localPosition.y > other.transform.localPosition.y)
				{
					isWallCollide = true;
					WallBounds = collider.collider.bounds;
				}
			}
		}
	}

}
