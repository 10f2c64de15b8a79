/*
 * A collectible that, on Start, fixes its height, parents itself under the shared pickup root and
 * registers with PickUps. Each unpaused frame it removes itself once far behind the nearest player
 * or below the world, or else checks a sphere overlap and rewards the touching player. A reward
 * applies the typed value, plays the optional effect, notifies the interface, then deregisters and
 * destroys the object.
 */
using UnityEngine;

public class PickUpScript : MonoBehaviour {
  
  [Header("Type & Value")]
  public PickUps.Types type;
  public int value;
  public GameObject pickUpEffect;
  
  [Header("Audio")]
  public AudioClip audioClip;
  
  /// <summary>
  /// Overlap sphere radius, taken in Start from the half-diagonal of the mesh bounds.
  /// </summary>
  private float radius;
  
  // active state in case of pickup-to-pickup collision
  [Header("Active")]
  public bool active = true;
  
  [Header("Range & Effect")]
  public float pickUpRange = 1f;
  
  [Header("Interface")]
  public bool notifyInterface = true;
  
  [Header("Rotation")]
  public bool rotate = true;
  public float rotateY = 50f;
  
  // physics
  private LayerMask layerMask = 1<<9;
  
  void Start() {
    // layer
    gameObject.layer = (int)PickUps.layer;
    
    // parent
    gameObject.transform.parent = PickUps.parentObject.transform;
    
    Material material;
    MeshRenderer meshRenderer;
    
    // If a pickup is a coin, fix its Y level else check if the pickup is positioned below the water line. Afterwards apply collider and standard render material
    if (name.Contains("Coin")) {
      // Coins sit at a fixed height of 0.2 and their mesh lives on the first child, not on this
      // object.
      gameObject.transform.position = gameObject.transform.position.SetY(0.2f);
      
      meshRenderer = gameObject.transform.GetChild(0).GetComponent<MeshRenderer>();
      material = meshRenderer.sharedMaterial;
      radius = meshRenderer.bounds.extents.magnitude;
    } else {
      
      // Other pickups are lifted to at least y 1: spawned at 0.4 it moves to 1, at 3 it stays.
      if (gameObject.transform.position.y < 1f) {
        gameObject.transform.position = gameObject.transform.position.SetY(1f);
      }
      
      meshRenderer = gameObject.GetComponent<MeshRenderer>();
      material = meshRenderer.sharedMaterial;
      radius = meshRenderer.bounds.extents.magnitude;
    }
    
    
    // rotate randomly
    if (rotate) {
      // The integer overload excludes the upper bound, so the start angle is 0 to 180 degrees.
      gameObject.transform.Rotate(0, Random.Range(0, 181), 0);
    }
    
    // replace shader with ambient row
    Ambient.currentAmbientData.StoreStandardMaterial(material);
    
    // register
    PickUps.Register(this);
  }
  
  void Update() {
    // Once active is cleared no further reward or cleanup runs, which keeps a pickup from paying
    // out twice.
    if (!active || Game.state.paused) {
      return;
    }
    
    // check if there are any players left
    if (Players.allPlayers.Count==0) {
      active = false; // stop player/pickup collision
      return;
    }
    
    // clear pickups that are offscreen
    float zDiff = gameObject.transform.position.z - Players.GetClosest(gameObject.transform.position).transform.position.z;
    // Example: pickup at z 10, closest player at z 26 gives -16, past the -15 limit, so it is
    // removed.
    if (zDiff <= -15f || gameObject.transform.position.y < -5f) {
      DestroyPickUp();
      
    } else {
      // collision/trigger
      Collider[] cols = Physics.OverlapSphere(gameObject.transform.position, radius, layerMask);
      // Only the first overlapping collider is rewarded, even if several players touch at once.
      if (cols.Length>0) {
        GameObject topLevelGameObject = Utils.FindTopParentWithTag(cols[0].gameObject, "Damageable");
        PlayerScript playerScript = topLevelGameObject.GetComponent<PlayerScript>();
        RewardPlayer(playerScript);
      }
    }
    
    // rotate
    if (rotate) {
      gameObject.transform.Rotate(0, rotateY * Time.deltaTime, 0);
    }
    
  }
  
  private void RewardPlayer(PlayerScript aPlayerScript) {
    switch (type) {
      case PickUps.Types.None : 
        break;
      
      case PickUps.Types.Score : 
        aPlayerScript.score += value;
        break;	
      
      case PickUps.Types.Credits : 
        User.details.credits += value;
        Achievements.SetAchievement("MoneyMan", User.details.credits);
        break;	
      
      case PickUps.Types.Lives : 
        // Lives are capped: with maxLives 3, lives 2 and value 2 the result is 3.
        aPlayerScript.lives = Mathf.Min(aPlayerScript.maxLives, aPlayerScript.lives + value);
        break;	
      
      case PickUps.Types.Armor : 
        Debug.Log("[PickupScript] RewardPlayer(). Armor not implemented yet!");
        break;
        
      case PickUps.Types.Random : 
        Debug.Log("[PickupScript] RewardPlayer(). Random not implemented yet!");
        break;
        
      case PickUps.Types.RandomSpecialAttack : 
        aPlayerScript.AddSpecialAttack((SpecialAttacks.Types)Random.Range(1, 4));
        break;
      
      case PickUps.Types.AirStrike : 
      case PickUps.Types.ArtilleryStrike : 
      case PickUps.Types.Troops : 
      case PickUps.Types.Bomb : 
      case PickUps.Types.Shield : 
        for (int i=0; i<value; i++) {
          // The pickup type name is parsed into the SpecialAttacks member of the same name, once
          // per unit of value; a name with no match throws.
          aPlayerScript.AddSpecialAttack((SpecialAttacks.Types)System.Enum.Parse(typeof(SpecialAttacks.Types), type.ToString()));
        }
        break;
    }
    
    
    // pop up effect
    if (pickUpEffect!=null) {
      // The effect is cloned under the shared effects root at the pickup's position; the sound
      // plays only when an effect is set.
      pickUpEffect = pickUpEffect.Clone(Effects.parentObject);
      pickUpEffect.AddComponent<DestroyOnParticlesDone>();
      pickUpEffect.transform.position = gameObject.transform.position;
      Audio.PlaySFX(audioClip);
    }
    
    if (notifyInterface) {
      // notify
      InterfaceScript.instance.PickUp(this);
    }
    
    // finish
    active = false;
    DestroyPickUp();
  }
  
  /// <summary>
  /// Deregistering before Destroy keeps PickUps.allPickUps free of destroyed entries.
  /// </summary>
  public void DestroyPickUp() {
    PickUps.DeRegister(this);
    Destroy(gameObject);
  }
}
