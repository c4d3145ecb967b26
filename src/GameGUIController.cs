/*
 * Drives the in-game HUD. It keeps the caught-passenger counter in step with ImmigrantManager
 * events, pops pooled "+1" and "-1" text effects, and slides the pause and car-flip menus, the
 * bottom HUD and the pause button on and off screen. Awake fills the effect pool and records the
 * on-screen HUD and pause button positions. Start then runs Init, which subscribes to the
 * manager's caught and died events, and OnDestroy removes those handlers. Raising either menu
 * moves the HUD and pause button off screen, and lowering it moves them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameGUIController : GUIController
{
	public GameObject bubbleGroup;
	public TextMesh bubbleText;
	public Animation bubbleAnimation;
	public TextMesh numCaughtImmigrantsText;
	Animation numCaughtImmigrantsAnimation;
	
	List<Renderer> immigrantCountFXRenderers;
	public GameObject immigrantCountFXPrefab;
	public int initialFXCount;
	public Material positiveCountMaterial;
	public Material negativeCountMaterial;
	
	IEnumerable<Renderer> freeRendererQuery;
	
	public GameObject pauseMenu;
	public GameObject carFlipMenu;
	public Vector3 menuHiddenPosition;
	public Vector3 menuVisiblePosition;
	public Vector3 menuHiddenPositioniPhone;
	public Vector3 menuVisiblePositioniPhone;
	public float menuMoveTime;
	
	public GameObject bottomHUD;
	public Transform pauseParentT;
	
	private Vector3 bottomHUDOffscreenPosition = new Vector3(108,-12,0);
	private Vector3 bottomHUDOnscreenPosition;
	private Vector3 pausebuttonOffscreenPosition = new Vector3(109,10.5f,11);
	private Vector3 pausebottonOnscreenPosition;
	
	/// <summary>
	/// Returns the first disabled pooled renderer, or instantiates and pools a new one when every
	/// renderer is enabled, so a caller always gets one. The LINQ query is deferred and built once
	/// over the same list, so each FirstOrDefault re-scans the current enabled flags and includes
	/// renderers added later.
	/// </summary>
	Renderer NextFreeFXRenderer
	{
		get
		{
			if( freeRendererQuery == null )
			{
				freeRendererQuery = from item in immigrantCountFXRenderers
					where !item.enabled
					select item;
			}
			Renderer freeRenderer = freeRendererQuery.FirstOrDefault();
			if( freeRenderer == null )
			{
				freeRenderer = CreateImmigrantCountFX();
			}
			return freeRenderer;
		}
	}
	
	public static GameGUIController singleton;
	

	void Awake()
	{
		// singleton is set in every scene; sharedInstance is set only outside the level editor.
		singleton = this ;
		
		if (!Utilities.IsLevelEditor) {
			sharedInstance = this;
		}
		
		
		numCaughtImmigrantsAnimation = numCaughtImmigrantsText.animation;
		
		immigrantCountFXRenderers = new List<Renderer>( initialFXCount );
		for( int c = 0; c < initialFXCount; c++ )
		{
			CreateImmigrantCountFX();
		}
		
		// Captured before any Hide call can move them, so HideGUI(false) and
		// HidePauseButton(false) restore the positions the scene starts with.
		bottomHUDOnscreenPosition = bottomHUD.transform.localPosition;
		pausebottonOnscreenPosition = pauseParentT.localPosition;
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		if( Utilities.IsLevelEditor )
		{
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
	}
	
	void HandleLevelEditorModeChanged( bool editModeEntered )
	{
		enabled = !editModeEntered;
	}
	
	
	void OnDestroy()
	{
		if( Utilities.IsLevelEditor && LevelEditor.singleton != null )
		{
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
		
		if( ImmigrantManager.Singleton != null )
		{
			ImmigrantManager.Singleton.ImmigrantCaughtEvent -= ImmigrantCaught;
			ImmigrantManager.Singleton.CaughtImmigrantDiedEvent -= CaughtImmigrantDied;
		}
	}
	
	protected override void Init()
	{
		base.Init();
		
		if( LevelSelect.Singleton == null )
		{
			Debug.Log("level select is null");
		}
		
		LevelList.instance.InputEnabled = false;
		LevelList.instance.Draw = false;
		
		// ImmigrantManager.Singleton must exist by the time Start runs, because it is dereferenced
		// without a null check.
		ImmigrantManager.Singleton.ImmigrantCaughtEvent += ImmigrantCaught;
		ImmigrantManager.Singleton.CaughtImmigrantDiedEvent += CaughtImmigrantDied;
	}
	
	public void HideGUI(bool hide)
	{
		if(hide) bottomHUD.transform.localPosition = bottomHUDOffscreenPosition;
		else     bottomHUD.transform.localPosition = bottomHUDOnscreenPosition; 
	}
	
	public void HidePauseButton(bool hide)
	{
		if(hide) pauseParentT.localPosition = pausebuttonOffscreenPosition;
		else     pauseParentT.localPosition = pausebottonOnscreenPosition; 
	}
	
	Renderer CreateImmigrantCountFX()
	{
		Renderer result = ( Instantiate( immigrantCountFXPrefab ) as GameObject ).renderer;
		immigrantCountFXRenderers.Add( result );
		return result;
	}
	
	void ImmigrantCaught( Immigrant immigrant, bool immigrantAlreadyCaught )
	{
		if( immigrantAlreadyCaught )
		{
			return;
		}
		
		// The counter text is refreshed even when game events are off; only the pulse animation
		// and the floating effect are suppressed.
		numCaughtImmigrantsText.text = ImmigrantManager.Singleton.CaughtImmigrantCount.ToString();
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		
		// Catches during the first 0.1 s after level load update the counter but show no effect.
		if( Time.timeSinceLevelLoad < .1f )
		{
			return;
		}
		// Stopping before Play restarts the pulse from its first frame when catches arrive in
		// quick succession.
		if( numCaughtImmigrantsAnimation.isPlaying )
		{
			numCaughtImmigrantsAnimation.Stop();
		}
		numCaughtImmigrantsAnimation.Play();
		
		Renderer renderer = NextFreeFXRenderer;
		renderer.material = positiveCountMaterial;
		renderer.GetComponent<TextMesh>().text = "+1";
		renderer.animation.Play();
	}
	
	void CaughtImmigrantDied( Immigrant immigrant )
	{
		// Works like ImmigrantCaught with the negative material and "-1", but without the
		// repeat-catch or load-time guards.
		numCaughtImmigrantsText.text = ImmigrantManager.Singleton.CaughtImmigrantCount.ToString();
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		if(numCaughtImmigrantsAnimation.isPlaying)
		{
			numCaughtImmigrantsAnimation.Stop();
		}
		numCaughtImmigrantsAnimation.Play();
		
		Renderer renderer = NextFreeFXRenderer;
		renderer.material = negativeCountMaterial;
		renderer.GetComponent<TextMesh>().text = "-1";
		renderer.animation.Play();
	}
	
	public void ShowPauseMenu(bool up)
	{
		Vector3 position; 
		
		if(Platforms.platform == Platform.Mobile || 
		   Platforms.platform == Platform.MobileRetina ||
		   Platforms.platform == Platform.MobileSixteenByNine)
		{
			position =  up ? menuVisiblePositioniPhone : menuHiddenPositioniPhone;
		}
		else
		{	
			position =  up ? menuVisiblePosition : menuHiddenPosition;
		}
		
				
		// ignoretimescale lets the slide run even when Time.timeScale is zero.
		iTween.MoveTo(pauseMenu, iTween.Hash("position", position, "time", menuMoveTime, "ignoretimescale", true));
		
		HideGUI(up);
		HidePauseButton(up);
	}
	
	public void ShowDeathMenu(bool up)
	{
		Vector3 position; 
		
		if(Platforms.platform == Platform.Mobile || 
		   Platforms.platform == Platform.MobileRetina ||
		   Platforms.platform == Platform.MobileSixteenByNine)
		{
			position =  up ? menuVisiblePositioniPhone : menuHiddenPositioniPhone;
		}
		else
		{	
			position =  up ? menuVisiblePosition : menuHiddenPosition;
		}
		
				
		// Uses the same positions and duration as the pause menu, applied to the car-flip menu.
		iTween.MoveTo(carFlipMenu, iTween.Hash("position", position, "time", menuMoveTime, "ignoretimescale", true));
		
		HideGUI(up);
		HidePauseButton(up);
	}
}
