/*
 * Shows a supporter badge whose material reflects the highest tier stored in PlayerPrefs, and
 * hides it along with its children when no tier is set; the first instance is published as
 * singleton.
 */
using UnityEngine;

public class SupporterBadge : MonoBehaviour 
{
	public Material bronzeMat;
	public Material silverMat;
	public Material goldMat;
	
	private bool isIndieSupporter;
	private bool isSolidSupporter;
	private bool isHardcoreSupporter;
	
	private Renderer r;
	public static SupporterBadge singleton;
	
	void Awake () 
	{
		if (SupporterBadge.singleton == null)
		{
			SupporterBadge.singleton = this;
		}
	}
	
	void OnDestroy () 
	{
		if (SupporterBadge.singleton == this)
		{
			SupporterBadge.singleton = null;
		}
	}
	
	void Start () 
	{
		// r is cached here, so RefreshBadge and Show work only after Start has run.
		this.r = this.renderer;
		this.RefreshBadge();
	}
	
	public void RefreshBadge()
	{
		this.isIndieSupporter = PlayerPrefs.GetInt ("indieSupporter") > 0;
		this.isSolidSupporter = PlayerPrefs.GetInt ("solidSupporter") > 0;
		this.isHardcoreSupporter = PlayerPrefs.GetInt ("hardcoreSupporter") > 0;
		
		if (!this.isIndieSupporter && !this.isSolidSupporter && !this.isHardcoreSupporter)
			this.Show(false);
		else
			this.Show(true);
		
		// The checks run from lowest to highest tier and a later match overwrites the material, so
		// gold wins over silver and silver over bronze.
		if (this.isIndieSupporter)
			this.r.material = this.bronzeMat;
		
		if (this.isSolidSupporter)
			this.r.material = this.silverMat;
		
		if (this.isHardcoreSupporter)
			this.r.material = this.goldMat;
	}
	
	public void Show(bool show)
	{
		this.r.enabled = show;
		
		// Iterating a Transform visits direct children only, and each child needs a renderer.
		foreach(Transform t in this.transform)
			t.renderer.enabled = show;
	}
}
