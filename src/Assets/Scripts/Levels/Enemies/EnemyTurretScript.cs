/*
 * Stationary enemy that fires projectile from spawnLocation every rateOfFire seconds while the
 * base class reports it active, with an optional muzzle flash and firing sound set up once in
 * Initialize.
 */
using UnityEngine;


public class EnemyTurretScript : EnemyScript
{
	[Header("Firing")]
		public GameObject projectile;
		public GameObject spawnLocation;
		public GameObject muzzleFlash;
		public AudioClip fireSFX;

	private AudioSource fireAudioSource;
	private float sourceRateOfFire;

	public float rateOfFire = 1.5f;


	//SETUP=====================================================================
	protected override void Initialize()
	{
		sourceRateOfFire = rateOfFire;

		if (muzzleFlash != null) 
		{
			// The clone replaces the field and sits under spawnLocation, so firing plays that
			// copy.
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

			// fireSFX becomes the only clip on the RandomAudioClip found or added on
			// spawnLocation.
			randomAudioClip.audioClips = new AudioClip[]{fireSFX};

			fireAudioSource = spawnLocation.GetComponent<RandomAudioClip>().audioSource;
		}
	}
	//==========================================================================

	//EVERY FRAME===============================================================
	protected override void UpdateSpecifics()
	{
		// Same timer as the tank: clamp at zero, fire, then refill from the inspector value kept
		// in sourceRateOfFire.
		rateOfFire = Mathf.Max(0f, rateOfFire - Time.deltaTime);

		if (rateOfFire == 0f) 
		{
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
	//==========================================================================
}
