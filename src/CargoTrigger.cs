using UnityEngine;

/// <summary>
/// The trigger over the truck's cargo bed: a living passenger that enters is caught and held by cargo
/// physics; one that leaves is loose again.
/// </summary>
public class CargoTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		Immigrant immigrant = other.GetComponent<Immigrant>();
		if(immigrant != null && immigrant.alive)
		{
			immigrant.ToggleInCargoPhysics(true);
			ImmigrantManager.Singleton.ImmigrantCaught(immigrant);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		Immigrant immigrant = other.GetComponent<Immigrant>();
		if(immigrant != null)
		{
			immigrant.ToggleInCargoPhysics(false);
		}
	}
}
