/*
 * Tank enemy that fires on a fixed interval, drives along one world axis chosen by direction, and
 * checks the ground below it with a downward raycast each frame. If the ray last hit layer 4 and
 * the tank drops below the hit point, it spawns a splash, plays a sound and dies with no player
 * credited.
 */
using UnityEngine;


public class EnemyTankScript : EnemyScript
{
public enum Directions {Up, Down, LeftRight, RightLeft}

	[Header("Firing")]
		public GameObject projectile;
		public GameObject spawnLocation;
		public GameObject muzzleFlash;
		public AudioClip fireSFX;

	private LayerMask layerMask = 17;
	private AudioSource fireAudioSource;
	private float sourceRateOfFire;

	public Directions direction;
	private Ray ray;
	private RaycastHit rayCastHit;
	private bool hitResult;

	public bool aboveWater;
	public bool waterSplashSpawned;
	public float floorY;

	public float rateOfFire = 1.5f;

	[Header("Drive")]
		public float speed = 5f;


	//SETUP=====================================================================
	protected override void Initialize()
	{
		rigidBody.constraints = RigidbodyConstraints.FreezeAll;
		// XOR clears only FreezePositionY from FreezeAll, leaving the tank free to move vertically
		// and in no other way.
		rigidBody.constraints ^= RigidbodyConstraints.FreezePositionY;

		sourceRateOfFire = rateOfFire;

		if (muzzleFlash != null) 
		{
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

			randomAudioClip.audioClips = new AudioClip[]{fireSFX};

			fireAudioSource = spawnLocation.GetComponent<RandomAudioClip>().audioSource;
		}
	}
	//==========================================================================

	//EVERY FRAME===============================================================
	protected override void UpdateSpecifics()
	{
		// Counts down and clamps at zero; at zero it fires and refills, so with 1.5 it shoots
		// every 1.5 s while active.
		rateOfFire = Mathf.Max(0f, rateOfFire - Time.deltaTime);

		if (rateOfFire == 0f) 
		{
			rateOfFire = sourceRateOfFire;

			if (projectile != null)
			{			 
				GameObject instance = projectile.Clone(Projectiles.parentObject);
				instance.transform.ResetTo(spawnLocation);
			}

			if (muzzleFlash != null) 
			{
				muzzleFlash.PlayInChildren();	
			}

			if (fireAudioSource != null)
			{
				fireAudioSource.Play();
			}
		}

		switch(direction)
		{
			case Directions.Up:
			{
				this.gameObject.transform.position += new Vector3(0, 0, speed * Time.deltaTime);
				break;
			}
			case Directions.Down:
			{
				this.gameObject.transform.position -= new Vector3(0, 0, speed * Time.deltaTime);
				break;
			}
			case Directions.LeftRight:
			{
				this.gameObject.transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
				break;
			}
			case Directions.RightLeft:
			{
				this.gameObject.transform.position -= new Vector3(speed * Time.deltaTime, 0, 0);
				break;
			}
		}

		// floorY falls back to the tank's own height when the ray hits nothing, and aboveWater
		// then keeps its last value.
		floorY = this.gameObject.transform.position.y;

		// The ray starts at y 1 above the tank's XZ position and reaches 50 units down, so it
		// finds surfaces between y 1 and y -49.
		ray = new Ray(this.gameObject.transform.position.SetY(1f), Vector3.down);
		hitResult = Physics.Raycast(ray, out rayCastHit, 50, layerMask);

		if (hitResult)
		{
			floorY = rayCastHit.point.y;
			aboveWater = rayCastHit.collider.gameObject.layer == 4 ? true : false;
		}

		if (aboveWater)
		{
			if (this.gameObject.transform.position.y < floorY && !waterSplashSpawned)
			{
				Effects.Create("Effects/Misc/WaterSplashSmall_PS", this.gameObject.transform.position.SetY(floorY + 0.01f));
				Audio.PlaySFX("Effects/WaterSplash");
				waterSplashSpawned = true;
				// Die(null) scores nothing but still goes through DestroyEnemy with drops enabled;
				// waterSplashSpawned blocks a second splash.
				Die(null);
			}
		}
	}
	//==========================================================================
}
