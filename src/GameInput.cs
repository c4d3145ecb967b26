/*
 * Turns touches and the accelerometer into the car's per-frame controls. Each touch in the gas
 * half adds 1 to the acceleration and each touch in the brake half subtracts 1, and tilt is the
 * accelerometer's x reading times 90. A tap on carRect sounds the horn, while a quick double tap
 * in a pedal area or a sharp shake fires the rocket powerup. Update gathers input at most once per
 * frame, the static getters force that gathering when read earlier in the frame, and LateUpdate
 * clears the flag for the next frame.
 */
using UnityEngine;

public class GameInput : MonoBehaviour 
{
	Rect gasRect;
	Rect brakeRect;
	Rect gasRectiPhone;
	Rect brakeRectiPhone;
	Rect gasRectiPhoneRetina;
	Rect brakeRectiPhoneRetina;
	Rect gasRectiPhone5;
	Rect brakeRectiPhone5;
	Rect calculatedGasRect;
	Rect calculatedBrakeRect;
	
	[HideInInspector]
	public Rect carRect;
	float carAcceleration;
	float carTilt;
	
	public bool inputEnabled = true;
	
	/// <summary>
	/// Blend weight of the low-pass filter, set in Awake: (1/60)/1 ≈ 0.0167, so the smoothed value
	/// moves about 1.7% of the way toward each new sample.
	/// </summary>
	float LowPassFilterFactor;
	float LowPassKernelWidthInSeconds = 1.0f;
	float AccelerometerUpdateInterval = 1.0f / 60.0f;
    private Vector3 IphoneAcc = new Vector3(0,0,0);
    private Vector3 IphoneDeltaAcc = new Vector3(0,0,0);
	
	Vector3 lowPassValue = Vector3.zero;
	Vector3 BMLowPassValue = Vector3.zero;
	public float shakeSensitivity = 1.1f;
	
	float timeSinceLastTap;
	public float doubleTapTime;
	[HideInInspector]
	public int BMAcceleration;
	
	Vector3 BMIphoneAcc = new Vector3(0,0,0);
	Vector3 BMIphoneDeltaAcc = new Vector3(0,0,0);
	
	bool inputGathered = false;
	
	public static GameInput singleton;
	
	/// <summary>
	/// Reading this before this frame's Update has run gathers input on demand, so the value is
	/// current whatever the script order. Without a singleton it logs and returns 0.
	/// </summary>
	public static float CarAcceleration
	{
		get
		{ 
			if( singleton == null )
			{
				Debug.Log("No GameInput singleton found. Returning zero.");
				return 0;
			}
			if( !singleton.inputGathered )
			{
				singleton.Update();
			}
			return singleton.carAcceleration;
		}
	}
	
	public static float CarTilt
	{
		get
		{ 
			if( singleton == null )
			{
				Debug.Log("No GameInput singleton found. Returning zero.");
				return 0;
			}
			if( !singleton.inputGathered )
			{
				singleton.Update();
			}
			return singleton.carTilt;
		}
	}
		
	void Awake()
	{
		singleton = this;
		
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		
		// Rects use a top-left origin, matching the flipped touch points. Gas is the right half
		// and brake the left: on 1024×768, a touch at x=700 is gas and one at x=300 is brake.
		gasRect = new Rect(512, 0, 512, 768);
		brakeRect = new Rect(0, 0, 512, 768);
		
		gasRectiPhone = new Rect(240, 0, 240, 320);
		brakeRectiPhone = new Rect(0, 0, 240, 320);
		
		gasRectiPhoneRetina = new Rect(480, 0, 480, 640);
		brakeRectiPhoneRetina = new Rect(0, 0, 480, 640);
		
		gasRectiPhone5 = new Rect(568, 0, 568, 640);
		brakeRectiPhone5 = new Rect(0, 0, 568, 640);
		
		calculatedBrakeRect = new Rect(0, 0, ScreenEx.width /2, ScreenEx.height);
		calculatedGasRect = new Rect(ScreenEx.width / 2, 0, ScreenEx.width /2, ScreenEx.height);
	}
	
	void Update()
	{
		// Input was already gathered this frame, possibly through a static getter, so touches are
		// not counted twice.
		if( inputGathered )
		{
			return;
		}
		
		ResetInputs();
		
		// With game events off, the values stay zero and the flag stays set, because LateUpdate
		// leaves it alone. Input resumes the frame after events return.
		if( !GameController.singleton.gameEventsEnabled )
		{
			inputGathered = true;
			return;
		}
		
		GatheriPhoneInput();
		
		inputGathered = true;
	}
	
	void LateUpdate()
	{
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		
		inputGathered = false;
	}
	
	void FixedUpdate()
	{
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		IphoneAcc = Input.acceleration;
		// Subtracting the slow average leaves only the sudden change. With the average near 0 and
		// a z reading of -1.2, the average becomes -0.02 and |delta| is 1.18, which reaches the
		// default 1.1 and fires Activate.
		IphoneDeltaAcc = IphoneAcc	- LowPassFilter(IphoneAcc);
		if(Mathf.Abs(IphoneDeltaAcc.z) >= shakeSensitivity)
		{
		   Activate();
		}
	}
	
	void GatheriPhoneInput()
	{
		if(!inputEnabled) return;
		
		foreach(Touch touch in Input.touches)
		{
			Vector2 touchPoint = new Vector2(touch.position.x, ScreenEx.height - touch.position.y);
			
			if (Platforms.platform == Platform.Windows) 
			{
				// Rect.Contains excludes the right edge, so at 1024 wide a touch at x=512 counts
				// only as gas. Two fingers on gas give +2, and one finger on each side gives 0.
				if (gasRect.Contains(touchPoint)) { carAcceleration++; }
				if(brakeRect.Contains(touchPoint)) { carAcceleration--; }
			}
			
			if (Platforms.platform == Platform.Mobile) 
			{
				if (gasRectiPhone.Contains(touchPoint)) { carAcceleration++; }
				if(brakeRectiPhone.Contains(touchPoint)) { carAcceleration--; }
			}
			
			if (Platforms.platform == Platform.MobileRetina) 
			{
				if (gasRectiPhoneRetina.Contains(touchPoint)) { carAcceleration++; }
				if(brakeRectiPhoneRetina.Contains(touchPoint)) { carAcceleration--; }
			}
			
			if (Platforms.platform == Platform.MobileSixteenByNine) 
			{
				if (gasRectiPhone5.Contains(touchPoint)) { carAcceleration++; }
				if(brakeRectiPhone5.Contains(touchPoint)) { carAcceleration--; }
			}
						
			// Only the listed platforms use the calculated rects here; a platform that matches
			// none of these blocks adds no acceleration.
			if(Platforms.platform == Platform.Mac || Platforms.platform == Platform.TabletSixteenByTen ||Platforms.platform == Platform.TabletFourByThree ||
			   Platforms.platform == Platform.iOS || Platforms.platform == Platform.iPad || Platforms.platform == Platform.iOSHD ||
			   Platforms.platform == Platform.AndroidNormal || Platforms.platform == Platform.Standalone)
			{
				if (calculatedGasRect.Contains(touchPoint)) { carAcceleration++; }
				if(calculatedBrakeRect.Contains(touchPoint)) { carAcceleration--; }
			}
			
			if (carRect.Contains(touchPoint) && touch.phase == TouchPhase.Began)
			{
				CarTap();
			}
			
			if(touch.phase == TouchPhase.Began)
			{
				// A double tap needs the new touch inside a pedal rect and less than doubleTapTime
				// after the previous touch began anywhere. Realtime is unaffected by
				// Time.timeScale.
				if(CheckIfRectsContainsTap(touchPoint) && Time.realtimeSinceStartup - timeSinceLastTap < doubleTapTime)
				{
					Activate();
				}
				
				timeSinceLastTap = Time.realtimeSinceStartup;
			}
		}
		// Added after the reset, so it holds only this frame's reading: an x of 0.5 gives a tilt
		// of 45.
		carTilt += Input.acceleration.x * 90;
	}
	
	/// <summary>
	/// Unlike GatheriPhoneInput, every platform not named here falls back to the calculated rect,
	/// and the 16:9 rect is also used when Platforms.IsMobileSixteenByNine is set.
	/// </summary>
	public bool IsTouchInBrakeRects()
	{
		foreach(Touch touch in Input.touches)
		{
			Vector2 touchPoint = new Vector2(touch.position.x, ScreenEx.height - touch.position.y);
			
			if (Platforms.platform == Platform.Mobile) 
			{
				if (brakeRectiPhone.Contains(touchPoint)) {	return true; }
			}
			else if (Platforms.platform == Platform.Windows) 
			{
				if (brakeRect.Contains(touchPoint)) {	return true; }
			}
			else if (Platforms.platform == Platform.MobileRetina) 
			{
				if (brakeRectiPhoneRetina.Contains(touchPoint)) { return true; }
			}
			else if (Platforms.platform == Platform.MobileSixteenByNine ||
				Platforms.IsMobileSixteenByNine) 
			{
				if (brakeRectiPhone5.Contains(touchPoint)) { return true; }
			}
			else
			{
				if (calculatedBrakeRect.Contains(touchPoint)) { return true; }
			}
		}	
		
		return false;
	}
	
	public bool IsTouchInGasRects()
	{
		foreach(Touch touch in Input.touches)
		{
			Vector2 touchPoint = new Vector2(touch.position.x, ScreenEx.height - touch.position.y);
			
			if (Platforms.platform == Platform.Mobile) 
			{
				if (gasRectiPhone.Contains(touchPoint)) { return true; }
			}
			else if (Platforms.platform == Platform.Windows) 
			{
				if (gasRect.Contains(touchPoint)) {	return true; }
			}
			else if (Platforms.platform == Platform.MobileRetina) 
			{
				if (gasRectiPhoneRetina.Contains(touchPoint)) { return true; }
			}
			else if (Platforms.platform == Platform.MobileSixteenByNine ||
				Platforms.IsMobileSixteenByNine) 
			{
				if (gasRectiPhone5.Contains(touchPoint)) { return true; }
			}
			else
			{
				if (calculatedGasRect.Contains(touchPoint)) { return true; }
			}
		}	
		return false;
	}
	
	public void CarTap()
	{
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		
		if (CarUtil.singleton != null) 
		{
			CarUtil.singleton.PlayHorn ();
			CarUtil.singleton.SetNextCarMat ();
		}
	}
	
	public void Activate()
	{
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		
		// Looks up the rocket by its absolute scene path on each call; nothing fires unless a
		// powerup has been accrued.
		GameObject rocketObject = GameObject.Find("/Car/rocket");
		if (rocketObject != null) {
			Rocket rocket = rocketObject.GetComponent<Rocket>();
			if (rocket != null && rocket.powerup != null && rocket.powerup.powerupAccrued) {
				rocket.powerup.AttemptFirePowerup();
			}
		}
	}
	
	void ResetInputs()
	{	
		carAcceleration = 0;
		carTilt = 0;
	}
	
	Vector3 LowPassFilter (Vector3 newSample) 
	{
	    lowPassValue = Vector3.Lerp(lowPassValue, newSample, LowPassFilterFactor);
	    return lowPassValue;
	}
	
	Vector3 LowPassFilterBM (Vector3 newSample) 
	{
	    BMLowPassValue = Vector3.Lerp(BMLowPassValue, newSample, LowPassFilterFactor);
	    return BMLowPassValue;
	}
	
	bool CheckIfRectsContainsTap(Vector2 tapPos)
	{
		if (Platforms.platform == Platform.Mobile) 
		{
			if (gasRectiPhone.Contains(tapPos)) { return true; }
			if(brakeRectiPhone.Contains(tapPos)) { return true; }
		}
		else if (Platforms.platform == Platform.MobileRetina) 
		{
			if (gasRectiPhoneRetina.Contains(tapPos)) { return true; }
			if(brakeRectiPhoneRetina.Contains(tapPos)) { return true; }
		}
		else if(Platforms.platform == Platform.MobileSixteenByNine)
		{
			if (gasRectiPhone5.Contains(tapPos)) { return true; }
			if(brakeRectiPhone5.Contains(tapPos)) { return true; }
		}
		else
		{
			if (gasRect.Contains(tapPos)) { return true; }
			if(brakeRect.Contains(tapPos)) { return true; }
			if(calculatedBrakeRect.Contains(tapPos)) { return true; }
			if(calculatedGasRect.Contains(tapPos)) { return true; }
		}

		return false;
	}	
}
