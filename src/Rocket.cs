using UnityEngine;

/// <summary>
/// The rocket on the car's back ("/Car/rocket") and the powerup it fires.
/// </summary>
public class Rocket : MonoBehaviour
{
	public Powerup powerup;
}
