/*
 * Moves a projectile straight along its forward axis, raycasting ahead each frame for a hit. A hit
 * applies damage credited to owner, spawns impact and explosion effects, and destroys the
 * projectile. A projectile that hits nothing explodes when lifeTime runs out. The trail is
 * detached when the projectile is destroyed, so its particles can finish.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour {

	public float speed = 10.0f;
	public int damage = 1;
	
	public GameObject trail;
	private bool trailAvailable;
	private bool trailActive;
	public GameObject impact;
	public GameObject explosion;
	public float lifeTime = 2.0f;

	public LayerMask layerMask;
	[HideInInspector] public PlayerScript owner;
	
	private RaycastHit rayCastHit = new RaycastHit();
	private Ray ray = new Ray();
	private bool hitResult;
	private GameObject hitObject;
	private float deltaTime;
	
	private void Awake () {
		
		gameObject.layer = (int)Projectiles.layer;
		// A mask left at zero in the inspector falls back to Projectiles.hitLayers.
		if(layerMask.value == 0) layerMask = Projectiles.hitLayers;
		
		if(trail != null) {
			trail = trail.Clone();
			trail.transform.ResetToParent(gameObject);
			// The trail starts with emission off and turns on on the first frame the projectile
			// moves.
			trail.SetEmissionInChildren(false);
			trailAvailable = true;
		}
		
		Projectiles.Register(this);
	}

	private void Update () {
		
		if(Game.state.paused) return;

		deltaTime = Time.deltaTime;
		
		ray = new Ray(gameObject.transform.position, gameObject.transform.forward);
		
		Debug.DrawRay(ray.origin, gameObject.transform.forward * (speed * deltaTime + 0.1f), Color.magenta, 0.0f, true);
		
		bool hit = false;
		// The cast covers one frame of travel plus 0.1, for example about 0.27 units at speed 10
		// and 60 fps, so thin colliders are not skipped between frames.
		hitResult = Physics.Raycast(ray, out rayCastHit, speed * deltaTime + 0.1f, (int)layerMask);
		if(hitResult) {
			hit = true;
			Damage.Object(rayCastHit.collider.gameObject, owner, damage);
			if(impact != null) Impact();
			if(explosion != null) Explode();
			DestroyProjectile(true);
		}
		
		if(!hit) {
			// Movement and the lifetime countdown happen only on frames with no hit.
			gameObject.transform.position = gameObject.transform.position + (gameObject.transform.forward * (speed * deltaTime));
			if(trailAvailable && !trailActive) {
				trail.SetEmissionInChildren(true);
				trailActive = true;
			}
			lifeTime -= deltaTime;
			if(lifeTime <= 0.0f) {
				Explode();
				DestroyProjectile(true);
			}
		}
	}
	
	private void Impact () {
		
		if(impact == null) return;
		
		// The field is replaced by the spawned clone. The projectile is destroyed right after, so
		// each projectile spawns at most one impact.
		impact = impact.Clone(Effects.parentObject);
		impact.transform.position = gameObject.transform.position;
		impact.AddComponent<DestroyOnParticlesDone>();
	}
	
	private void Explode () {
		
		if(explosion == null) return;
		
		explosion = explosion.Clone(Effects.parentObject);
		explosion.transform.position = gameObject.transform.position;
		explosion.AddComponent<DestroyOnParticlesDone>();
	}
	
	private void DestroyProjectile () {
		DestroyProjectile(false);
	}
	
	private void DestroyProjectile (bool aDisperseEffect) {
		if(trailAvailable) {
			// The trail is detached and left to remove itself when its particles are done, so it
			// outlives the projectile.
			trail.SetEmissionInChildren(false);
			trail.transform.UnParent();
			trail.AddComponent<DestroyOnParticlesDone>();
		}
		// Deregistering before Destroy keeps Projectiles from listing a projectile that is being
		// destroyed.
		Projectiles.DeRegister(this);
		Destroy(gameObject);
	}

}
