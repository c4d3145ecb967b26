using UnityEngine;

public class CarUtil : MonoBehaviour
{
	public static CarUtil singleton;
	
	public AudioSource horn;
	public Material[] carMaterials = new Material[0];
	private int carMatIndex;
	
	void Awake()
	{
		singleton = this;
	}
	
	public void PlayHorn()
	{
		horn.Play();
	}
	
	/// <summary>
	/// Paints the car with the next of its materials, back to the first after the last.
	/// </summary>
	public void SetNextCarMat()
	{
		carMatIndex = (carMatIndex + 1) % carMaterials.Length;
		renderer.material = carMaterials[carMatIndex];
	}
}
