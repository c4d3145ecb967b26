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
	
	/// <summary>
	/// Keeps GameInput's car rect at the car on screen, top-left based with y measured down.
	/// </summary>
	void Update()
	{
		Vector3 a = Camera.main.WorldToScreenPoint(renderer.bounds.min);
		Vector3 b = Camera.main.WorldToScreenPoint(renderer.bounds.max);
		GameInput.singleton.carRect = new Rect(Mathf.Min(a.x, b.x), ScreenEx.height - Mathf.Max(a.y, b.y), Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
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
