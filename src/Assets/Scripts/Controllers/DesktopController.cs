using UnityEngine;
using System;

public class DesktopController : PlayerController {
  
  // swipe detection
  public float minLength = 10f;
  public float length;
  private Vector2 startPosition;
  private Vector2 endPosition;
  private Vector3 deltaPosition;
  private Vector2 upVector = new Vector2(0f, 1f);
  private Vector2 downVector = new Vector2(0f, -1f);
  private Vector2 leftVector = new Vector2(-1f, 0f);
  private Vector2 rightVector = new Vector2(1f, 0f);
  
  public override void Update () {
    // up
    if ( Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) ) {
      up = true;
    } else {
      up = false;
    }
    
    // down
    if ( Input.GetKey(KeyCode.DownArrow ) || Input.GetKey(KeyCode.S) ) {
      down = true;
    } else {
      down = false;
    }
    
    // left
    if ( Input.GetKey(KeyCode.LeftArrow ) || Input.GetKey(KeyCode.A) ) {
      left = true;
    } else {
      left = false;
    }
    
    // right
    if ( Input.GetKey(KeyCode.RightArrow ) || Input.GetKey(KeyCode.D) ) {
      right = true;
    } else {
      right = false;
    }
    
    // fire (z or spacebar)
    if ( Input.GetKeyUp(KeyCode.Z ) || Input.GetKeyUp(KeyCode.Space) ) {
      fire = true;
    } else {
      fire = false;
    }
    
    // special (x or return)
    if ( Input.GetKeyUp(KeyCode.X ) || Input.GetKeyUp(KeyCode.Return) ) {
      special = true;
    } else {
      special = false;
    }
    
    
    // Swipe detection and translation to directional up/down/left/right
    
    // restart swipe
    if (Input.GetMouseButtonDown(0)) {
      startPosition = Input.mousePosition;
    }
    
    // end of swipe
    if (Input.GetMouseButtonUp(0)) {
      endPosition = Input.mousePosition;
      // The Vector2 difference widens to a Vector3 with z = 0. mousePosition is in pixels, so
      // minLength is 10 pixels.
      deltaPosition = endPosition - startPosition;
      length = deltaPosition.magnitude;
      if (length < minLength) { // no swipe, fire...
        fire = true;
        // A tap shorter than minLength returns early, so this frame skips the swipe direction and
        // the right-button special check. Keyboard flags set above are kept.
        return;
      } else {
        deltaPosition.Normalize();  
      }
    } else {
      // A zero vector dots to 0 with every axis, so no swipe direction is added outside the
      // release frame.
      deltaPosition = Vector2.zero;
    }
    
    // calculate swipe/fire direction
    CalculateAngleAndResult();
    
    // alternative special activation through right mouse button click
    if (Input.GetMouseButtonUp(1)) { 
      special = true;
    }
  }
  
  /// <summary>
  /// This only ever sets flags to true, so a swipe adds to the keyboard state and never clears it.
  /// The 0.5 threshold is cos 60°, so the cones overlap. A 45° swipe (0.707, 0.707) passes both up
  /// and right, and the else-if order gives up.
  /// </summary>
  private void CalculateAngleAndResult() {
    
    // Vectors A and B are unit vectors.
    // When the dot product (of A and B) is 1, A and B are parallel and have the same direction.
    // When the dot product is -1, they are parallel and have the opposite direction.
    // When the dot product is 0, they are perpendicular.
    
    // Each side gets a 0.5 approximation tolerance (i.e. no diagonal swipes are possible)
    
    // Up
    if (Vector2.Dot(deltaPosition, upVector) > 0.5f) { 
      up = true;
    }
    
    // Down
    else if (Vector2.Dot(deltaPosition, downVector) > 0.5f) { 
      down = true;
    }
    
    // Left
    else if (Vector2.Dot(deltaPosition, leftVector) > 0.5f) { 
      left = true;
    }
    
    // Right
    else if (Vector2.Dot(deltaPosition, rightVector) > 0.5f) { 
      right = true;
    }
  }
  
}
