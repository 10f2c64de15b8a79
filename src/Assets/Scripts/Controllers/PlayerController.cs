/*
 * Holds six input flags that subclasses set in their Update override; Awake clears them all
 * through Reset.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
  
  public bool up;
  public bool down;
  public bool left;
  public bool right;
  public bool fire;
  public bool special;

  public void Awake() {
    Reset();
  }
  
  public virtual void Update () { // base method
  
  }
  
  public void Reset() {
    up = down = left = right = fire = special = false;
  }

}
