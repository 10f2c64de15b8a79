/*
 * Drives a helicopter enemy through a repeating cycle: it climbs to maxHeight, hovers, drops to
 * minHeight and fires a burst, while always flying forward along +Z. Initialize copies each
 * inspector timer and count into a source field, and every state change refills the timers the
 * next state uses from those copies. Fire shares rateOfFire with the Attack state: the state
 * counts it down and Fire refills it.
 */
using UnityEngine;


public class EnemyHelicopterScript : EnemyScript
{
public enum States { Ascend, Idle, Descend, Attack }

	[Header("Firing")]
		public GameObject projectile;
		public GameObject spawnLocation;
		public GameObject muzzleFlash;
		public AudioClip fireSFX;

	private AudioSource fireAudioSource;

	private float sourceIdleDuration;
	private float sourceDescendDuration;
	private float sourceAscendDuration;
	private float sourceHoldFiring;
	private float sourceRateOfFire;
	private int sourceAmountOfProjectiles;
	private float sourceHoldCoolDown;

	private float deltaTime;

	[Header("Fly")]
		public float speed = 5f;
		public float maxHeight = 5;
		public float minHeight = 0.25f;

	[Header("Behavior")]
		public States state = States.Idle;	
		public float idleDuration = 2.5f;
		public float descendDuration = 1.5f;
		public float ascendDuration = 1.5f;
		public float holdFiring = 0.5f;
		public float rateOfFire = 0.2f;
		public int amountOfProjectiles = 3;
		public float holdCoolDown = 1.5f;


	protected override void Initialize()
	{
		// Starts climbing regardless of the state set in the inspector.
		state = States.Ascend;

		sourceIdleDuration = idleDuration;
		sourceDescendDuration = descendDuration;
		sourceAscendDuration = ascendDuration;
		sourceHoldFiring = holdFiring;
		sourceRateOfFire = rateOfFire;
		sourceAmountOfProjectiles = amountOfProjectiles;
		sourceHoldCoolDown = holdCoolDown;

		if (muzzleFlash != null)
		{
			// The field is replaced by a clone parented to spawnLocation, so Fire plays that copy.
			muzzleFlash = muzzleFlash.Clone();
			muzzleFlash.transform.ResetToParent(spawnLocation);
		}

		if (fireSFX != null)
		{
			Transform instanceHolder = spawnLocation.transform;
			RandomAudioClip randomAudioClip = instanceHolder.GetComponent<RandomAudioClip>();

			if (randomAudioClip == null)
			{
				randomAudioClip = instanceHolder.gameObject.AddComponent<RandomAudioClip>();
			}

			// Reuses a RandomAudioClip already on spawnLocation or adds one, giving it fireSFX as
			// its only clip; the audio source is then read from that component.
			randomAudioClip.audioClips = new AudioClip[]{fireSFX};

			fireAudioSource = spawnLocation.GetComponent<RandomAudioClip>().audioSource;
		}
	}

	protected override void UpdateSpecifics()
	{
		deltaTime = Time.deltaTime;

		switch(state)
		{
			case States.Ascend:
				{
					ascendDuration = ascendDuration - deltaTime;

					// The blend factor grows as the timer runs out: with 1.5 s total and 0.75 s
					// left it is 0.5. Once the timer goes below zero the factor passes 1 and Min
					// caps it at 1, which lands exactly on maxHeight and lets the else branch take
					// over next frame.
					float lerpAscend = Mathf.Min(1f, 1f - (ascendDuration / sourceAscendDuration));

					if (this.gameObject.transform.position.y < maxHeight)
					{ 
						Vector3 theTargetHeight = this.gameObject.transform.position.SetY(maxHeight);
						this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, theTargetHeight, lerpAscend);
					}
					else
					{
						this.gameObject.transform.position = this.gameObject.transform.position.SetY(maxHeight);
						idleDuration = sourceIdleDuration;
						state = States.Idle;
					}

					break;
				}
			case States.Idle:
				{
					idleDuration = idleDuration - deltaTime;

					if (idleDuration <= 0f)
					{
						descendDuration  = sourceDescendDuration;
						state = States.Descend;
					}

					break;
				}
			case States.Descend:
				{
					descendDuration = descendDuration - deltaTime;

					float lerpDescend = Mathf.Min(1f, 1f - (descendDuration / sourceDescendDuration));

					if (this.gameObject.transform.position.y > minHeight)
					{ 
						Vector3 theTargetHeight = this.gameObject.transform.position.SetY(minHeight);
						this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, theTargetHeight, lerpDescend);
					}
					else
					{
						this.gameObject.transform.position = this.gameObject.transform.position.SetY(minHeight);
						holdFiring = sourceHoldFiring;
						holdCoolDown = sourceHoldCoolDown;
						amountOfProjectiles = sourceAmountOfProjectiles;
						rateOfFire = sourceRateOfFire;
						state = States.Attack;
					}

					break;
				}
			case States.Attack:
				{
					holdFiring = holdFiring - deltaTime;

					if (holdFiring <= 0f)
					{
						// After the holdFiring delay, each shot waits rateOfFire. With the
						// defaults that is three shots 0.2 s apart, then a holdCoolDown of 1.5 s
						// before climbing again.
						if (amountOfProjectiles > 0)
						{
							rateOfFire = rateOfFire - deltaTime;

							if (rateOfFire <= 0f)
							{
								Fire();
								amountOfProjectiles--;
							}
						}
						else
						{
							holdCoolDown = holdCoolDown - deltaTime;
							 
							if (holdCoolDown <= 0f)
							{
								ascendDuration = sourceAscendDuration;
								state = States.Ascend;
							}
						}
					}

					break;
				}
		}

		// Forward movement runs in every state.
		this.gameObject.transform.position += new Vector3(0, 0, speed * Time.deltaTime);
	}

	void Fire()
	{
		// Rearms the interval for the next shot of the burst.
		rateOfFire = sourceRateOfFire;

		GameObject instance = projectile.Clone(Projectiles.parentObject);
		instance.transform.ResetTo(spawnLocation);

		if (muzzleFlash != null) 
		{
			muzzleFlash.PlayInChildren();	
		}

		if (fireAudioSource != null)
		{
			fireAudioSource.Play();
		}
	}
}
