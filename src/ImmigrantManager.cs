using UnityEngine;
using System.Collections.Generic;

public class ImmigrantManager : MonoBehaviour
{
	public delegate void ImmigrantCaughtHandler(Immigrant immigrant, bool alreadyCaught);
	public delegate void CaughtImmigrantDiedHandler(Immigrant immigrant);
	public event ImmigrantCaughtHandler ImmigrantCaughtEvent;
	public event CaughtImmigrantDiedHandler CaughtImmigrantDiedEvent;
	
	private static ImmigrantManager singleton;
	
	public AudioClip[] screamClips = new AudioClip[0];
	
	/// <summary>
	/// When a passenger last screamed, so screams across passengers can be spaced.
	/// </summary>
	public float lastCollisionAudioTime;
	
	private List<Immigrant> immigrants = new List<Immigrant>();
	private List<Immigrant> caughtImmigrants = new List<Immigrant>();
	
	public static ImmigrantManager Singleton
	{
		get
		{
			if(singleton == null)
			{
				GameObject go = new GameObject("ImmigrantManager");
				singleton = go.AddComponent<ImmigrantManager>();
			}
			return singleton;
		}
	}
	
	public int CaughtImmigrantCount
	{
		get { return caughtImmigrants.Count; }
	}
	
	public void RegisterImmigrant(Immigrant immigrant)
	{
		immigrants.Add(immigrant);
	}
	
	/// <summary>
	/// A passenger landed in the cargo. Each passenger is counted once, however often it comes back.
	/// </summary>
	public void ImmigrantCaught(Immigrant immigrant)
	{
		bool alreadyCaught = caughtImmigrants.Contains(immigrant);
		if(!alreadyCaught)
		{
			caughtImmigrants.Add(immigrant);
		}
		if(ImmigrantCaughtEvent != null)
		{
			ImmigrantCaughtEvent(immigrant, alreadyCaught);
		}
	}
	
	/// <summary>
	/// A caught passenger that dies no longer counts.
	/// </summary>
	public void ImmigrantDied(Immigrant immigrant)
	{
		if(caughtImmigrants.Remove(immigrant) && CaughtImmigrantDiedEvent != null)
		{
			CaughtImmigrantDiedEvent(immigrant);
		}
	}
	
	public void PlayRandomScreamClip(Immigrant immigrant)
	{
		AudioSource source = immigrant.GetComponent<AudioSource>();
		if(source != null && screamClips.Length > 0)
		{
			source.PlayOneShot(screamClips[Random.Range(0, screamClips.Length)]);
		}
	}
}
