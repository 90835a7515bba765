/*
 * Turns touch or left-mouse drags into horizontal movement of the carousel's ObjectSpacer. Update
 * polls the input each frame: a new press records the start position, a held press moves the
 * spacer by the horizontal world-space delta scaled by dragFactor, and a release snaps the spacer
 * to a slot position. Input is ignored between DisableAllInputNotification and
 * EnableAllInputNotification.
 */
using UnityEngine;
using Debug = MDebug;

public class CharacterSelectionInput : MonoBehaviour 
{
	public Camera theCamera;

	// Touch or mouse is down.
	public float dragThreshold = 5;
	public float dragFactor = .02f;
	bool touchIsDown = false;
	public ObjectSpacer movementObject;
	Vector3 lastDownPosition = Vector3.zero;
	Vector3 thisDownPosition = Vector3.zero;

	/// <summary>
	/// Set in Start to the camera-to-spacer distance and used as the depth for ScreenToWorldPoint,
	/// so screen x maps near the carousel's plane.
	/// </summary>
	public float zDistance;

	private bool inputIsActive = true;
	
	void Start() 
	{
		lastDownPosition = Vector3.zero;
		thisDownPosition = Vector3.zero;

		zDistance = Vector3.Distance(theCamera.transform.position, movementObject.transform.position);


		NotificationServer.instance.addObserver(gameObject, "DisableAllInputNotification", (object note)=>{
			inputIsActive = false;
		});
		NotificationServer.instance.addObserver(gameObject, "EnableAllInputNotification", (object note)=>{
			inputIsActive = true;
		});
	}

	
	public void touchDown()
	{
		touchIsDown = true;
		thisDownPosition = inputPosition();
	}

	public void touchUp()
	{
		Debug.Log("UP!!");
		touchIsDown = false;

		// The snap has three cases. Past the right end it returns to 0, past the left end it goes
		// to -lastItemPosition.x, and otherwise it goes to the nearest multiple of
		// horizontalSpace. For example, with a spacing of 2 and x at -4.7, the multiple is -2.35,
		// which rounds to -2, giving -4. Each step of the 0.15 second animation lerps from the
		// current position.
		if (movementObject.transform.position.x > 0)
		{
			Vector3 thePos = movementObject.transform.localPosition;
			thePos.x = 0;
			
			AnimationHelper.lerpMe(this, .15f, (float lerpValue)=>{
				movementObject.transform.localPosition = Vector3.Lerp(movementObject.transform.localPosition, thePos, lerpValue);
			}, ()=>{
				;
			});
		}
		else if (movementObject.transform.position.x < -movementObject.lastItemPosition.x)
		{
			
			Vector3 thePos = movementObject.transform.localPosition;
			thePos.x = -movementObject.lastItemPosition.x;
			
			AnimationHelper.lerpMe(this, .15f, (float lerpValue) => {
				movementObject.transform.localPosition = Vector3.Lerp(movementObject.transform.localPosition, thePos, lerpValue);
			}, () =>{
				;
			});
		}
		else
		{
			float multiple = movementObject.transform.localPosition.x / movementObject.horizontalSpace;
			multiple = Mathf.RoundToInt(multiple);
			Vector3 pos = movementObject.transform.localPosition;
			pos.x = multiple * movementObject.horizontalSpace;
			
			AnimationHelper.lerpMe(this, .15f, (float lerpValue) => {
				movementObject.transform.localPosition = Vector3.Lerp(movementObject.transform.localPosition, pos, lerpValue);
			}, () =>{
				;
			});
			
		}
	}
	
	public void drag()
	{
		lastDownPosition = thisDownPosition;
		thisDownPosition = inputPosition();

		// The delta is measured in world units along x, between this sample and the last accepted
		// one.
		float theDistance = thisDownPosition.x - lastDownPosition.x;
		
		// Movements under the threshold do not move the carousel yet; they add up until the threshold is passed.
		if (Mathf.Abs(theDistance) < dragThreshold) 
		{
			thisDownPosition = lastDownPosition;
			return;
		}

		// For example, with dragThreshold 5 and dragFactor 0.02, a 6-unit move shifts the spacer
		// by 0.12.
		Vector3 goToPoint = movementObject.transform.localPosition;
		goToPoint.x+= theDistance*dragFactor;

		movementObject.transform.localPosition = goToPoint;
		NotificationServer.instance.postNotification("NewCharacterHeadIsChanging");
	}
	
	public void pointerDidMove()
	{
		// Starts a touch only if none is active.
		if (touchIsDown) return;
		touchDown();
	}
	
	public bool touchIsPresent()
	{
		if (Input.touchCount > 0)
		{
			return true;
		}
		
		if (Input.GetMouseButton(0)) 
		{
			return true;
		}
		
		return false;
	}
	
	public Vector3 inputPosition()
	{
		// Only the pointer's x is used and y is fixed at 0; touch takes priority over the mouse,
		// and Vector3.zero is returned when neither is present.
		if (Input.touchCount > 0)
		{
			return theCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, 0, zDistance));
		}
		
		if (Input.GetMouseButton(0)) 
		{
			return theCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, 0, zDistance));
		}
		return Vector3.zero; 
	}
	
	public void Update() 
	{
		if (!inputIsActive)
			return;


		// The order matters: a press begins a touch, a release ends it with a snap, and frames in
		// between drag.
		if (!touchIsDown && touchIsPresent())
		{
			touchDown();
		}
		else if (touchIsDown && !touchIsPresent())
		{
			touchUp();
		}
		else if (touchIsDown)
		{
			drag();
		}
	}
}
