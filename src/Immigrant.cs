/*
 * A ragdoll passenger that registers with ImmigrantManager in Awake. It dies by falling below the
 * death height, by staying still too long, or, once out of the cargo, by hitting ground,
 * obstacles, TNT or a dead passenger. Die plays a throttled scream, frees the joint drive and
 * reports to the manager. ToggleInCargoPhysics switches between a held state, with a downward
 * force and a sprung joint, and a loose one, and times the flight for the high-flier achievement.
 * Entering level-editor edit mode restores the start pose and makes the body kinematic.
 */
using UnityEngine;

public class Immigrant : MonoBehaviour
{
	public bool alive = true;
	public bool isInCargo = true;
	[HideInInspector]
	public float timeLeftCargo = float.MaxValue;
	
	private Vector3 startingPosition;
	private Quaternion startingRotation;
	
	private static float downwardStayForce = 8;
	private static float activeSpringForce = .4f;
	private static float activeSpringDampening = .1f;
	protected Transform t;
	protected Rigidbody rb;
	
	public int audioIdx;
		
	float timeAliveAndNotMoving;
	float updateTime = 0.1f;
	float lastUpdateTime;
	
	public TrailRenderer rainbowTrail;
	
	float timeGap;
		
	void Awake()
	{
		// ImmigrantManager.Singleton must already exist when any passenger runs Awake.
		ImmigrantManager.Singleton.RegisterImmigrant( this );
		t = transform;
		
		rb = rigidbody;
		
		startingPosition = t.position;
		startingRotation = t.rotation;
	}
	
	// Use this for initialization
	void Start () 
	{
		if( Utilities.IsLevelEditor )
		{
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
		if(rainbowTrail != null)
		{
			rainbowTrail.enabled = false;
		}
	}
	
	protected virtual void HandleLevelEditorModeChanged( bool editModeEntered )
	{
		if( editModeEntered )
		{
			t.position = startingPosition;
			t.rotation = startingRotation;
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			
			alive = true;
			
			rb.isKinematic = true;
		}
		else
		{
			rb.isKinematic = false;
			rb.WakeUp();
		}
	}
	
	void OnDestroy()
	{
		if( Utilities.IsLevelEditor && LevelEditor.singleton != null )
		{
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
	}
	
	void Update()
	{
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		float timeSinceLastUpdate = Time.time - lastUpdateTime;
		if( timeSinceLastUpdate < updateTime )
		{
			return;
		}
		// Carries the overshoot forward so checks keep a 0.1 s rhythm. With the last check at 1.00
		// and now at 1.13, the stored time becomes 1.10, so the next check comes at 1.20, not
		// 1.23.
		lastUpdateTime = Time.time - ( timeSinceLastUpdate - updateTime );
		
		if( alive && t.position.y < GameController.singleton.deathHeight )
		{
			Die();
		}
		
		// failsafe immigrant will never die on death plane below car
		if(alive)
		{
			// A living passenger whose velocity stays at about zero dies after roughly 0.3 s.
			if(Mathf.Approximately(rb.velocity.sqrMagnitude, 0))
			{
				// Counts check intervals rather than frames, because this code runs only once per
				// updateTime.
				timeAliveAndNotMoving += updateTime;
				
				if(timeAliveAndNotMoving > updateTime * 3)
				{
					Die();
				}
			}
			else
			{
				timeAliveAndNotMoving = 0;
			}
		}
	}
	
	void OnCollisionEnter( Collision aCollision )
	{
		HandleCollision( aCollision );
	}
	
	protected void HandleCollision( Collision aCollision )
	{
		if( !alive )
		{
			return;
		}
		
		if( !GameController.singleton.gameEventsEnabled )
		{
			return;
		}
		
		// test for ramming
		if(aCollision.gameObject.layer == Layers.groundLayer ||
			aCollision.gameObject.layer == Layers.obstacleLayer ||
			aCollision.gameObject.layer == Layers.TNTLayer)
		{
            // A passenger still in the cargo survives contact with ground, obstacles and TNT.
            if(alive && !isInCargo)
            {
                Die();
            }
		}
		else if(aCollision.gameObject.layer == Layers.immigrantLayer)
		{
			Immigrant otherImmigrant = aCollision.gameObject.GetComponent<Immigrant>();
			if(otherImmigrant.alive == false && alive && !isInCargo)
			{
				Die();
			}
		}
	}
		
	void OnCollisionStay( Collision aCollision )
	{
		HandleCollision( aCollision );
	}
	
	void Die()
	{
		if (alive)
		{
			if(Platforms.platform == Platform.Mobile) timeGap = 0.3f;
			// The scream is skipped if another death happened within timeGap of the shared time.
			// timeGap is set to 0.3 only on Mobile; elsewhere it stays 0, so nearly every death
			// screams.
			if (Time.time - ImmigrantManager.Singleton.lastCollisionAudioTime > timeGap)
			{
				ImmigrantManager.Singleton.PlayRandomScreamClip(this);
			}
			
			alive = false;
			
			// set joint xDrive mode to 'free' so the ragdoll will smoothly go awry
			JointDrive flappyLimb = this.GetComponent<ConfigurableJoint>().angularXDrive;
			flappyLimb.mode = JointDriveMode.None;
			this.GetComponent<ConfigurableJoint>().angularXDrive = flappyLimb;
			
			ImmigrantManager.Singleton.ImmigrantDied( this );
			// The shared timestamp is updated on each death, whether or not a scream played.
			ImmigrantManager.Singleton.lastCollisionAudioTime = Time.time;
		}
		else
		{
			Debug.Log( "Die called when immigrant was already dead - " + Time.time );
		}
	}
	
	public void ToggleInCargoPhysics(bool inCargo)
	{	
		isInCargo = inCargo;
		ConstantForce dForce = this.GetComponent<ConstantForce>();
		ConfigurableJoint config = this.GetComponent<ConfigurableJoint>();
		if (inCargo)
		{
			dForce.force = new Vector3(0, -downwardStayForce, 0);
			JointDrive flappyLimb = config.angularXDrive;
			flappyLimb.mode = JointDriveMode.Position;
			flappyLimb.positionSpring = activeSpringForce;
			flappyLimb.positionDamper = activeSpringDampening;
			config.angularXDrive = flappyLimb;
			
			// timeLeftCargo starts at float.MaxValue, so entering the cargo without ever having
			// left it gives a hugely negative time and no achievement. Otherwise, more than 3.5 s
			// in the air earns it.
			float timeInTheAir = Time.time - timeLeftCargo;			
			if( timeInTheAir > 3.5f )
			{
				Achievement.singleton.EarnAchievement( AchievementTypes.highFlier, 1 );	
			}
			if(rainbowTrail != null)
			{
				rainbowTrail.enabled = false;
			}
		}
		else
		{
			dForce.force = Vector3.zero;
			JointDrive flappyLimb = config.angularXDrive;
			flappyLimb.mode = JointDriveMode.None;
			config.angularXDrive = flappyLimb;
			
			timeLeftCargo = Time.time;
			
			if(rainbowTrail != null)
			{
				// The trail appears only outside the cargo, and only when this preference is 1.
				if(PlayerPrefs.GetInt("enabledDlcCharactersBrony") == 1)
				{
					rainbowTrail.enabled = true;
				}
			}
		}
	}
}
