/*
 * Turns pointer presses into player movement. Each touch, mouse or fake position is clamped to a
 * viewport rectangle and cast as a ray from playerCamera. When the ray hits this object, the hit
 * point goes to the player's movement. Notifications turn polling on and off and clear the
 * first-touch flag. The first touch after input activates posts FirstPlayerInputNotification no
 * sooner than 0.5 s after activation. UIEventCollector calls touchDown, touchUp and
 * pointerDidMove.
 */
using UnityEngine;

public class TouchEventCollector : MonoBehaviour
{
	public Camera playerCamera;
	public PlayerController player;
	public LayerMask playerInputMask;

	private bool touchIsDown = false;
	public float controllerMovementSpeed = 0.1f;
	public Vector3 fakeScreenPosition = Vector3.zero;
	public float raycastDistance = 0;

	bool checkForInput = false;

	public bool fakeInputDown;
	public bool enableMultiTouch;

	float firstTouchTime;

	void Awake()
	{
		Input.multiTouchEnabled = enableMultiTouch;
	}
	
	private void Start()
	{
		if(player == null)
		{
			player = FindObjectOfType<PlayerController>();
		}

		Vector3 pos = Vector3.zero;
		pos.y = GameController.playFieldHeight;
		// The object is placed at the play field height, so the rays hit it on that plane.
		transform.position = pos;

		// The ray length spans the camera's full clip range.
		raycastDistance = playerCamera.farClipPlane - playerCamera.nearClipPlane;

		NotificationServer.instance.addObserver(gameObject, "GameTouchInputWillMoveOutNotification", inputShouldDeactivate);
		NotificationServer.instance.addObserver(gameObject, "GameTouchInputWillMoveInNotification", inputShouldActivate);
		NotificationServer.instance.addObserver(gameObject, "BonusRoundWillStartNotification", bonusRoundStart);
		NotificationServer.instance.addObserver(gameObject, "PlayerShouldContinueNotification", continueNotification);
	}

	public void inputShouldDeactivate(object note)
	{
		checkForInput = false;
	}

	public void inputShouldActivate(object note)
	{
		MDebug.LogRed("First touch is true!");
		// Each activation rearms the first touch and records the time the delay is measured from.
		firstTouch = true;
		firstTouchTime = Time.timeSinceLevelLoad;

		checkForInput = true;
	}

	public void continueNotification(object note)
	{
		firstTouch = false;
	}

	public void bonusRoundStart(object note)
	{
		firstTouch = false;
	}

	bool firstTouch = true;

	public void touchDown()
	{
		player.playerMovement.touchDown();

		touchIsDown = true;

		findInputPosition();

		// In game mode a press only clears the flag and posts nothing.
		if(GameController.instance.isInGameMode())
		{
			firstTouch = false;
		}

		if(firstTouch)
		{
			firstTouch = false;

			float firstTouchNow = Time.timeSinceLevelLoad - firstTouchTime;

			// A touch 0.2 s after activation posts after 0.3 s more, that is 0.5 s after
			// activation. At 0.45 s or later it posts at once.
			if(firstTouchNow < 0.45f)
			{
				AnimationHelper.playAfterDelay(this, (0.5f - firstTouchNow), delegate()
					{
						NotificationServer.instance.postNotification("FirstPlayerInputNotification");
					});
			}
			else
			{
				NotificationServer.instance.postNotification("FirstPlayerInputNotification");
			}
		}
	}

	public void touchUp()
	{
		// While the first touch is still pending, a release is ignored and touchIsDown stays set.
		if(firstTouch)
		{
			return;
		}

		player.playerMovement.touchUp();

		touchIsDown = false;
	}

	public void pointerDidMove()
	{
		// A move while already pressed does nothing here because Update keeps polling; otherwise
		// the move starts a press.
		if(touchIsDown)
		{
			return;
		}

		touchDown();
	}

	public void findInputPosition()
	{
		// Order of precedence is the first touch, then a held left mouse button, then fake input;
		// with none of these nothing is cast.
		if(Input.touchCount > 0)
		{
			raycastScreenPoint(Input.GetTouch(0).position);
		}
		else if(Input.GetMouseButton(0))
		{
			raycastScreenPoint(Input.mousePosition);
		}
		else if(fakeInputDown)
		{
			raycastScreenPoint(fakeScreenPosition);
		}
	}

	public Vector2 screenPointMax;
	public Vector2 screenPointMin;

	public Vector2 limitedScreenPoint(Vector2 thePoint)
	{
		// Clamping works in viewport fractions from 0 to 1, so the limits do not depend on screen
		// resolution.
		Vector3 vpPoint = playerCamera.ScreenToViewportPoint(thePoint);

		if(vpPoint.x > screenPointMax.x)
		{
			vpPoint.x = screenPointMax.x;
		}

		if(vpPoint.y > screenPointMax.y)
		{
			vpPoint.y = screenPointMax.y;
		}

		if(vpPoint.x < screenPointMin.x)
		{
			vpPoint.x = screenPointMin.x;
		}

		if(vpPoint.y < screenPointMin.y)
		{
			vpPoint.y = screenPointMin.y;
		}

		return playerCamera.ViewportToScreenPoint(vpPoint);
	}

	Ray raycastRay;
	RaycastHit theHit;
	public Vector2 cachedTouchPoint;
	
	public void Update()
	{
		// The position is polled only while input is active and a press is held.
		if(!checkForInput)
		{
			return;
		}
		
		if(!touchIsDown)
		{
			return;
		}

		findInputPosition();
	}

	public bool raycastScreenPoint(Vector2 thePoint)
	{
		raycastRay = playerCamera.ScreenPointToRay(limitedScreenPoint(thePoint));

		cachedTouchPoint = thePoint;

		if(Physics.Raycast(raycastRay, out theHit, raycastDistance, playerInputMask))
		{
			// A hit on any other object in the mask returns false without moving the player; a
			// miss still returns true.
			if(theHit.transform.gameObject != gameObject)
			{
				return false;
			}

			// Movement gets the world hit point and the unclamped viewport position.
			player.playerMovement.moveToPosition(theHit.point, playerCamera.ScreenToViewportPoint(thePoint));
		}

		return true;
	}
}
