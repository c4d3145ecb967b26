using UnityEngine;

public class Powerup : MonoBehaviour
{
	public bool powerupAccrued;
	public Rigidbody car;
	public float pushSpeed = 15f;
	
	/// <summary>
	/// Only an accrued powerup fires: it pushes the car forward and is used up.
	/// </summary>
	public void AttemptFirePowerup()
	{
		if(!powerupAccrued)
		{
			return;
		}
		car.AddForce(car.transform.forward * pushSpeed, ForceMode.VelocityChange);
		powerupAccrued = false;
	}
}
