/*
 * Turns one press-and-release into input flags for a frame, using the mouse on desktop or the
 * first touch on mobile. A release closer than minLength to the press sets fire. A longer drag is
 * normalized and sorted into up, down, left or right.
 */
using UnityEngine;

public class TouchController : PlayerController {
	
	public float length;
	public float minLength = 24.0f;
	private Vector2 startPosition;
	private Vector2 endPosition;
	private Vector3 deltaPosition;
	
	private Vector2 upVector = new Vector2(0.0f, 1.0f);
	private Vector2 downVector = new Vector2(0.0f, -1.0f);
	private Vector2 leftVector = new Vector2(-1.0f, 0.0f);
	private Vector2 rightVector = new Vector2(1.0f, 0.0f);

	public override void Update () {
		
		if(!Game.platform.isMobile) {
			
			if(Input.GetMouseButtonDown(0)) {
				startPosition = Input.mousePosition;
			}
			if(Input.GetMouseButtonUp(0)) {
				endPosition = Input.mousePosition;
				deltaPosition = endPosition - startPosition;
				length = deltaPosition.magnitude;
				// A release less than minLength screen pixels from the press counts as a tap.
				// Returning here skips CalculateAngleAndResult and its Reset call.
				if(length < minLength) {
					fire = true;
					return;
				}
				deltaPosition.Normalize();
			}
			else {
				deltaPosition = Vector3.zero;	
			}
		}
		else {
			if(Input.touches.Length > 0) {
				Touch touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began) {
					startPosition = touch.position;
				}
				if(touch.phase == TouchPhase.Ended) {
					endPosition = touch.position;
					deltaPosition = endPosition - startPosition;
					length = deltaPosition.magnitude;
					if(length < minLength) {
						fire = true;
						return;
					}
					deltaPosition.Normalize();
				}
				else {
					deltaPosition = Vector3.zero;	
				}
			}
			else {
				deltaPosition = Vector3.zero;	
			}
		}
		
		CalculateAngleAndResult();
	}
	
	private void CalculateAngleAndResult () {
		
		Reset();
		
		// Each test passes only within 60 degrees of its axis, so a diagonal can match two, and
		// the earlier test wins. For example, a (30,40) drag normalizes to (0.6,0.8), which scores
		// 0.8 for up and 0.6 for right, so the result is up. A zero delta sets no flag.
		if(Vector2.Dot(deltaPosition, upVector) > 0.5f) {
			up = true;
			return;
		}
		if(Vector2.Dot(deltaPosition, downVector) > 0.5f) {
			down = true;
			return;
		}
		if(Vector2.Dot(deltaPosition, leftVector) > 0.5f) {
			left = true;
			return;
		}
		if(Vector2.Dot(deltaPosition, rightVector) > 0.5f) {
			right = true;
			return;
		}
	}
	
}
