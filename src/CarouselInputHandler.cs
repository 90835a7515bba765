/*
 * Turns pointer drags and taps, stick and keyboard input into horizontal motion of two rows of
 * children: character carousel slots and, when hasTerrainNubbins is set, terrain nubbins. Pointer
 * handlers raycast through carouselCamera into theHit, then move the children rather than the
 * parents. A release either drifts with inertia in Update and settles on the child nearest the
 * centre, or counts as a tap. Animated slews move a parent, and resetCarouselToHome then puts the
 * parent back while keeping the children where they landed. Selection notifications queue a
 * short-delayed terrain slew that Update runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using InControl;
using System;
using System.Collections.Generic;

public class CarouselInputHandler : MonoBehaviour {

	/// <summary>
	/// Fractions of the camera's viewport width at the far clip plane; Start turns them into
	/// dragThreshold and stopDriftVelocity in world units.
	/// </summary>
	public float dragThresholdScreenPercentage;
	public float stopDriftVelocityScreenPercentage;
	public float snapTime;

	/// <summary>
	/// Speed used when the last input wasn't keyboard; stickPowerCurve is the exponent applied to
	/// the stick's magnitude in Update.
	/// </summary>
	public float stickSensitivity;
	public float stickPowerCurve;

	/// <summary>
	/// With keyboard input, speed starts at arcadeStickSpeed and grows by arcadeStickAcceleration
	/// for each second since the axis was last near neutral.
	/// </summary>
	public float arcadeStickSpeed;
	public float arcadeStickAcceleration;

	public CarouselSelector selector;
	public Transform carouselSlotParent;
	public Transform terrainParent;
	public Camera carouselCamera;
	public LayerMask inputMask;
	public AnimationCurve easeOutCurve;

	public bool hasTerrainNubbins = true;

	private bool touchIsDown;
	private float raycastDistance;
	private float dragThreshold;
	/// <summary>
	/// The last horizontal shift in world units, per drag event or per frame; its sign gives the
	/// direction, and Update decays it while drifting.
	/// </summary>
	private float dragInertia;
	private float stopDriftVelocity;
	/// <summary>
	/// Parent positions captured at Start, which resetCarouselToHome restores.
	/// </summary>
	private Vector3 carouselHomeLocalPosition;
	private Vector3 terrainHomeLocalPosition;
	/// <summary>
	/// The nubbin under the press; while it is set, motionParent picks the terrain row and
	/// character taps are ignored.
	/// </summary>
	private TerrainNubbin terrainHit;
	private Vector3 lastPoint;
	private Vector3 delta;
	/// <summary>
	/// Sum of absolute x moves since touch down, compared with dragThreshold to tell taps from
	/// drags.
	/// </summary>
	private float totalDrag;
	private bool dragTerrain;
	/// <summary>
	/// The running slew for each row; while one is set, resetCarouselToHome skips that row.
	/// </summary>
	private Coroutine carouselSlewRoutine;
	private Coroutine terrainSlewRoutine;
	private CharacterSelectionController selectionController;

	/// <summary>
	/// lastTerrain is the lowercased terrain last slewed to; thisTerrain and needsChange queue the
	/// next slew for Update.
	/// </summary>
	private string lastTerrain = string.Empty;
	private string thisTerrain = string.Empty;
	private string lastSelection = string.Empty;
	private bool needsChange;
	private TerrainNubbin lastSelectedNubbin;
	private List<TerrainNubbin> nubbinList = new List<TerrainNubbin> ();
	/// <summary>
	/// Seconds left before a queued terrain change runs; it has to drop below zero, so 0.1 waits a
	/// little over 0.1 s.
	/// </summary>
	private float changeTerrainCountdown = 0.1f;
	/// <summary>
	/// Built lazily from terrainParent's children and keyed by lowercased characterPackID; a later
	/// duplicate ID replaces an earlier one.
	/// </summary>
	private Dictionary<string, TerrainNubbin> nubbinMap = new Dictionary<string, TerrainNubbin> ();

	private bool drifting;
	private float timeDrifting;
	private float lastStickNeutralTime;
	private float timeNotInteracting;
	private bool showedFingerFirstTime;
	private bool isTapping;

	// Touch bank
	private Ray raycastRay;
	/// <summary>
	/// Result of the latest raycast; touch and drag code read its point and transform after
	/// checkEventData succeeds.
	/// </summary>
	private RaycastHit theHit;

	/// <summary>
	/// Set to the slot being rotated to in snapToKid and cleared after 0.5 s.
	/// </summary>
	public static CarouselItemSlot selectLock = null;

	private static Action bpc;

	void Start(){

		// Rays start at the near clip plane, so this length reaches the far plane.
		raycastDistance = carouselCamera.farClipPlane - carouselCamera.nearClipPlane;

		carouselHomeLocalPosition = carouselSlotParent.localPosition;
		if (terrainParent != null) {
			terrainHomeLocalPosition = terrainParent.localPosition;
		}

		// Width is measured at the far clip plane; for example, a 20-unit width and a 0.05
		// fraction give a dragThreshold of 1 unit.
		Vector3 bottomLeftWorldPoint = carouselCamera.ViewportToWorldPoint (new Vector3 (0.0f, 0.0f, carouselCamera.farClipPlane));
		Vector3 topRightWorldPoint = carouselCamera.ViewportToWorldPoint (new Vector3 (1.0f, 1.0f, carouselCamera.farClipPlane));

		float cameraViewportWidthInUnits = topRightWorldPoint.x - bottomLeftWorldPoint.x;

		dragThreshold = cameraViewportWidthInUnits * dragThresholdScreenPercentage;
		stopDriftVelocity = cameraViewportWidthInUnits * stopDriftVelocityScreenPercentage;

		NotificationServer.instance.addObserver (gameObject, "CharacterSelectionDidChangeNotification", selectionChanged);

	}

	/// <summary>
	/// Clears touch and drag state and points any CarouselUIInputCapture in the scene at this
	/// handler.
	/// </summary>
	public void reset(){

		// Easily break the state if something goes wrong.
		touchIsDown = false;
		dragTerrain = false;
		terrainHit = null;

		CarouselUIInputCapture capture = FindObjectOfType<CarouselUIInputCapture> ();
		if (capture != null) {
			capture.inputHandler = this;
		}

	}

	public void touchDownNubbins(PointerEventData eventData){

		if (!hasTerrainNubbins) {
			return;
		}

		if (!checkEventData (eventData)) {
			return;
		}

		touchDown (eventData);

		// touchDown clears terrainHit, so the nubbin is read from theHit afterwards; if the hit
		// object has no TerrainNubbin, terrainHit stays null and motion goes to the character row.
		terrainHit  = theHit.transform.gameObject.GetComponent<TerrainNubbin> ();
	}

	public void touchDownCharacters(PointerEventData eventData){

		if (!checkEventData (eventData)) {
			return;
		}

		touchDown (eventData);
	}

	void touchDown(PointerEventData eventData){

		if (!checkEventData (eventData)) {
			return;
		}

		terrainHit = null ;
		dragTerrain = false;

		// Stops every coroutine on this component, including slews and lerps. The slew fields are
		// cleared first so resetCarouselToHome(false) isn't skipped, and lastPoint is seeded from
		// the hit so the first drag delta is measured from here.
		StopAllCoroutines ();
		carouselSlewRoutine = null;
		terrainSlewRoutine = null;
		resetCarouselToHome (false);

		lastPoint = theHit.point;
		delta = Vector3.zero;
		totalDrag = 0;
		touchIsDown = true;

		timeDrifting = 0;
	}
		
	public void touchUpNubbins(PointerEventData eventData){

		if (!hasTerrainNubbins) {
			return;
		}

		if (!touchIsDown) {
			return;		
		}

		touchIsDown = false;

		// Short drags are taps. A drag released slowly snaps the terrain row now, while a faster
		// one is left for Update's drift to settle.
		if (totalDrag < dragThreshold) {			
			handleTapNubbin ();		
		} else if (Mathf.Abs (dragInertia) < stopDriftVelocity) {
			shiftKidsToNearestNib(terrainParent);
			selectNewTerrain ();

		}
	}

	public void touchUpCharacters(PointerEventData eventData){

		// Cleared even for a release without a press, so motionParent returns to the character row
		// unless terrainHit is still set.
		dragTerrain = false;

		if (!touchIsDown) {
			return;
		}

		touchIsDown = false;

		// Only taps are handled here; drags of any speed settle through Update's drift.
		if (totalDrag < dragThreshold) {
			handleTapCharacter ();
		} 
	}

	public void handleTapNubbin(){

		if (!hasTerrainNubbins) {
			return;
		}

		// The terrain slew is queued for Update about 0.1 s out, and the selection controller is
		// asked to move to the same pack after a matching delay.
		if (terrainHit != null) {
			thisTerrain = terrainHit.characterPackID;
			changeTerrainCountdown = 0.1f;
			needsChange = true;

			// And move the car there
			AnimationHelper.playAfterDelay(this, 0.1f, delegate{
				if(selectionController == null){
					selectionController = FindObjectOfType<CharacterSelectionController>();
				}
				// terrainHit is read when the delay ends, not when the tap happened.
				selectionController.moveToBlock(terrainHit.characterPackID);
			});
		}
	}

	public void handleTapCharacter(){

		if (theHit.transform == null) {
			return;		
		}

		// Presses that began on a nubbin never select characters.
		if (terrainHit != null) {
			return;
		}

		Transform theParent = carouselSlotParent;
		Vector3 startPosition = theParent.localPosition;
		// Slots sit along local x, so the distance to the centre is the tapped slot's x, or its
		// group's x when it is inside a CarouselItemGroup.
		float zDist = theHit.transform.localPosition.x;

		CarouselItemGroup itemGroup = theHit.transform.parent.GetComponent<CarouselItemGroup> ();
		if (itemGroup) {
			zDist = theHit.transform.parent.localPosition.x;

			// we tapped on the active one, so rotate it forward
			if (Mathf.Abs (zDist) < 0.1f) {
				itemGroup.Rotate ();
				return;
			}
		}

		// Slides the parent by -x over 0.2 s, and resetCarouselToHome then moves the parent back
		// while leaving the children shifted; a slot at x 3 ends with every child 3 units further
		// left.
		Vector3 endPosition = theParent.localPosition;
		endPosition.x -= zDist;

		AnimationHelper.lerpMe (this, 0.2f, (float lerpValue) => {
			theParent.localPosition = Vector3.Lerp(startPosition, endPosition, lerpValue);
		}, delegate {
			resetCarouselToHome(false);
		});

	}

	/// <summary>
	/// Moves the chosen parent back to its home local position while keeping each child's world
	/// position, which turns a parent offset into child offsets. It does nothing while that row has
	/// a slew routine recorded.
	/// </summary>
	public void resetCarouselToHome(bool terrainNubbins){

		Transform theParent = terrainNubbins ? terrainParent : carouselSlotParent;

		if (terrainNubbins) {
			if (terrainSlewRoutine != null) {
				return;
			}
		} else {
			if (carouselSlewRoutine != null) {
				return;
			}
		}

		List<Vector3> oldPositions = new List<Vector3>();

		// World positions are saved before the parent moves and restored after it, index for
		// index.
		for(int i=0; i < theParent.childCount; i++){
			oldPositions.Add(theParent.GetChild(i).position);
		}

		theParent.localPosition = terrainNubbins ? terrainHomeLocalPosition : carouselHomeLocalPosition;

		for(int i=0; i < theParent.childCount; i++){
			theParent.GetChild(i).position = oldPositions[i];
		}		
	}

	/// <summary>
	/// Caches terrainParent's TerrainNubbin children on the first call, logging and skipping
	/// children without one; if none are found, the list stays empty and is rebuilt on the next
	/// call.
	/// </summary>
	private List<TerrainNubbin> allNubbins(){

		if (!hasTerrainNubbins) {
			return new List<TerrainNubbin> ();
		}

		if (nubbinList.Count == 0) {
			for (int i = 0; i < terrainParent.childCount; i++) {
		
				TerrainNubbin nubbin = terrainParent.GetChild (i).GetComponent<TerrainNubbin> ();
		
				if (nubbin == null) {
					MDebug.LogError ("[CarouselInputHandler] Failed to get TerrainNubbin component on GameObject named '" + terrainParent.GetChild (i).name + "'", terrainParent.GetChild (i).gameObject);
					continue;
				}
		
				nubbinList.Add (nubbin);
			}
		}

		return nubbinList;
	}

	/// <summary>
	/// Pops the given nubbin and squishes all the others; passing null squishes every nubbin.
	/// </summary>
	private void squishNubbins (TerrainNubbin nubbinToPop){

		if (!hasTerrainNubbins) {
			return;
		}

		List<TerrainNubbin> nubbins = allNubbins ();
		for (int i = 0; i < nubbins.Count; i++) {
			if (nubbins [i] == nubbinToPop) {
				nubbins [i].pop ();
			} else {
				nubbins [i].squish ();
			}
		}

	}

	public void handleDragNubbins(PointerEventData eventData){

		if (!hasTerrainNubbins) {
			return;
		}

		if (!checkEventData (eventData)) {
			return;
		}

		// Squishes all nubbins once at the start of a terrain drag; dragTerrain then routes motion
		// to the terrain row.
		if (!dragTerrain) {
			squishNubbins (null);
		}

		dragTerrain = true;

		handleDrag (eventData, null);
	}

	public void handleDragCharacters(PointerEventData eventData){

		if (!checkEventData (eventData)) {
			return;
		}

		handleDrag (eventData, null);
	}

	/// <summary>
	/// Shifts the children of the row from motionParent by the x change since the last hit and adds
	/// its size to totalDrag; hits at x 1.0 then 1.3 shift by 0.3 and add 0.3.
	/// </summary>
	void handleDrag(PointerEventData eventData, Transform carouselParent){

		if (!checkEventData (eventData)) {
			return;
		}

		delta = theHit.point - lastPoint;
		shiftKids (delta.x);

		dragInertia = theHit.point.x - lastPoint.x;
		totalDrag += Mathf.Abs (delta.x);
		
		delta.y = 0;
		delta.z = 0;
		lastPoint = theHit.point;
	}
		
	/// <summary>
	/// Animates a row so the kid, or its group, reaches local x 0 over 0.2 s. The row is reset home
	/// first, so startPosition is home unless a slew on that row is still running. Any earlier slew
	/// is stopped, and the new coroutine is recorded.
	/// </summary>
	public void slewToKid(GameObject kid, Transform parent = null){

		selector.select (null);

		Transform theParent = carouselSlotParent;
		if (parent != null) {
			theParent = parent;
		}

		// Only an explicit terrainParent counts as the terrain row; any other parent uses the
		// carousel routine slot.
		bool forTerrain = parent != null && parent == terrainParent;

		resetCarouselToHome (forTerrain);


		Vector3 startPosition = theParent.localPosition;
		float zDist = kid.transform.localPosition.x;
		if (kid.transform.GetComponentInParent<CarouselItemGroup> ()) {
			// then the kid is in a collection
			zDist = kid.transform.parent.localPosition.x;	
		}


		Vector3 endPosition = theParent.localPosition;
		endPosition.x -= zDist;

		if (forTerrain) {
			if (terrainSlewRoutine != null) {
				StopCoroutine (terrainSlewRoutine);
			}
		} else {
			if (carouselSlewRoutine != null) {
				StopCoroutine (carouselSlewRoutine);
			}
		}

		var slewRoutine = AnimationHelper.lerpMe (this, 0.2f, (float lerpValue) => {

			theParent.localPosition = Vector3.Lerp(startPosition, endPosition, lerpValue);

		}, delegate {

			if (forTerrain) {
				terrainSlewRoutine = null;
			} else {
				carouselSlewRoutine = null;
			}

			// The routine slot is cleared first because resetCarouselToHome skips a row that still
			// has one; snapping to endPosition removes any lerp shortfall before the offset moves
			// into the children.
			theParent.localPosition = endPosition;
			resetCarouselToHome(forTerrain);
		});

		if (forTerrain) {
			terrainSlewRoutine = slewRoutine;
		} else {
			carouselSlewRoutine = slewRoutine;
		}
	}

	/// <summary>
	/// Instantly centres the kid or its group by shifting children of the row that motionParent
	/// returns; a grouped kid is also rotated to the front, and selectLock holds it for 0.5 s.
	/// </summary>
	public void snapToKid(GameObject kid){
		selector.select (null);

		float zDist = kid.transform.localPosition.x;

		var itemRotatorHolder = kid.GetComponentInParent<CarouselItemGroup> ();

		if (itemRotatorHolder) {
			zDist = kid.transform.parent.localPosition.x;	// in a holder
			var item = kid.GetComponent<CarouselItemSlot> ();

			selectLock = item;
			itemRotatorHolder.RotateToSlot (item);

			AnimationHelper.playAfterDelay (AnimationHelper.Instance, 0.5f, delegate {
				selectLock = null;
			});

		}

		shiftKids (-1 * zDist);
	}

	/// <summary>
	/// Finds the child whose world x is nearest the centre and eases the row by that offset over
	/// 0.1 s, then resets the parent home with the children kept in place. Children at -1.2, 0.4
	/// and 2 from the midpoint give curBest 0.4, so the row moves 0.4 left.
	/// </summary>
	void shiftKidsToNearestNib(Transform theParent){

		if(theParent == null){
			theParent = motionParent();		
		}

		// Work out which is closest to the middle
		float curBest = 10000f;
		// Both rows centre on carouselSlotParent's world x.
		float midpoint = carouselSlotParent.position.x;

		for(int i=0; i < theParent.childCount; i++){

			float childpos = theParent.GetChild(i).position.x;
			float childMidDist = childpos - midpoint;
			if(Mathf.Abs(childMidDist) < Mathf.Abs(curBest)){
				curBest = childMidDist;
			}
		}

		Vector3 startPoint = theParent.localPosition;
		Vector3 endPoint = startPoint + Vector3.left * curBest;
		AnimationHelper.lerpMe (
			this,
			0.1f,
			delegate(float lerpValue){
				theParent.localPosition = Vector3.Lerp (startPoint, endPoint, lerpValue);
			},
			delegate {
				resetCarouselToHome(theParent == terrainParent);
			},
			AnimationHelper.Instance.easeIn
		);
	}

	/// <summary>
	/// note has to be a CarouselItemSlot, and repeats for the same characterID are ignored. The
	/// change is only queued, so several changes within 0.1 s collapse into the last one.
	/// </summary>
	public void selectionChanged(object note){

		CarouselItemSlot selected = note as CarouselItemSlot;

		if (lastSelection == selected.headMeta.characterID) {
			return;
		}

		lastSelection = selected.headMeta.characterID;

		if (hasTerrainNubbins && terrainParent == null) {
			MDebug.LogError ("[CarouselInputHandler] GameObject named '' has hasTerrainNubbins set to true but terrainParent is null. FIX ME!", gameObject);
			return;
		}

		if (hasTerrainNubbins && terrainParent != null) {
			thisTerrain = selected.headMeta.characterBlock.ToLower();
			changeTerrainCountdown = 0.1f;
			needsChange = true;
		}
	}

	/// <summary>
	/// IDs are compared lowercased, so case differences between characterBlock and characterPackID
	/// don't matter. lastTerrain is updated even when the ID is missing from the map, so a repeat
	/// of that ID is skipped quietly.
	/// </summary>
	void moveTerrainToSelection(string terrainID){

		MDebug.Log ("Move terrain to selection: " + terrainID, null);

		if (string.IsNullOrEmpty (terrainID)) {
			MDebug.LogError ("[CarouselInputHandler] moveTerrainToSelection was passed a null or empty terrainID", gameObject);
			return;
		}

		string lowerTarget = terrainID.ToLower ();
		if (lastTerrain == lowerTarget) {
			return;
		}

		if (nubbinMap.Count == 0) {

			for (int i = 0; i < terrainParent.childCount; i++) {

				TerrainNubbin nubbin = terrainParent.GetChild (i).GetComponent<TerrainNubbin> ();

				if (nubbin == null) {
					MDebug.LogError ("[CarouselInputHandler] Failed to get TerrainNubbin component on GameObject named '" + terrainParent.GetChild (i).name + "'", terrainParent.GetChild (i).gameObject);
					continue;
				}

				nubbinMap [nubbin.characterPackID.ToLower ()] = nubbin;
			}
		}

		if (nubbinMap.ContainsKey (lowerTarget)) {
			slewToKid (nubbinMap [lowerTarget].gameObject, terrainParent);
			squishNubbins (nubbinMap [lowerTarget]);
		} else {
			MDebug.LogError ("[CarouselInputHandler] Terrain ID '" + lowerTarget + "' is not in the nubbinMap", gameObject);
		}

		lastTerrain = lowerTarget;
	}

	/// <summary>
	/// Picks the terrain child nearest this handler's x, moves the selection to its pack and pops
	/// it; picking the same nubbin twice in a row does nothing.
	/// </summary>
	void selectNewTerrain(){

		if (!hasTerrainNubbins) {
			return;
		}

		var closest = closestToCenter (terrainParent);

		if (selectionController == null) {
			selectionController = FindObjectOfType<CharacterSelectionController> ();
		}

		TerrainNubbin nubbin = closest.GetComponent<TerrainNubbin>();

		if(nubbin == lastSelectedNubbin){
			return;
		}

		if (nubbin != null) {
			selectionController.moveToBlock (nubbin.characterPackID);
			nubbin.pop ();
			lastSelectedNubbin = nubbin;
		}
			
	}

	/// <summary>
	/// Distances are measured to this component's transform, not to the row parent; a tie keeps the
	/// earlier child, and the parent needs at least one child.
	/// </summary>
	public GameObject closestToCenter(Transform parent){
		Transform closest = parent.GetChild(0);
		float closestDist = Mathf.Abs(parent.GetChild(0).position.x - transform.position.x);

		for(int i=1; i < parent.childCount; i++){
			float childDist = Mathf.Abs(parent.GetChild(i).position.x - transform.position.x);
			if(childDist < closestDist){
				closest = parent.GetChild(i);
				closestDist = childDist;
			}
		}
		return closest.gameObject;
	}

	/// <summary>
	/// Motion goes to every direct child along local x while the parent stays put.
	/// </summary>
	private void shiftKids(float xDist){

		Transform theParent = motionParent ();

		for(int i=0; i < theParent.childCount; i++){
			Vector3 currentPos = theParent.GetChild(i).localPosition;

			currentPos.x += xDist;
			theParent.GetChild (i).localPosition = currentPos;
		}

	}

	/// <summary>
	/// A press on a nubbin or a terrain drag sends motion to the terrain row; anything else moves
	/// the character row.
	/// </summary>
	private Transform motionParent(){
		if (terrainHit != null || dragTerrain) {
			return terrainParent;
		} else {
			return carouselSlotParent;
		}
	}

	public void Update(){

		timeNotInteracting += Time.deltaTime;

		// Checked before subtracting, so the slew runs on the first frame after the countdown has
		// dropped below zero.
		if (needsChange) {
			if (changeTerrainCountdown < 0) {
				moveTerrainToSelection (thisTerrain);
				needsChange = false;
			}
			changeTerrainCountdown -= Time.deltaTime;
		}

		Transform theParent = motionParent ();

		float stickAmount = SingletonMono<ControllerSupportManager>.instance.PlayerActions.Navigate.X;

		// Within 0.2 the stick counts as neutral, which restarts keyboard acceleration; speed 5
		// with acceleration 10 held for 0.5 s gives 10.
		if(Mathf.Abs(stickAmount) < 0.2f){
			lastStickNeutralTime = Time.time;
		}

		bool allowKeyboardInput = (SingletonMono<ControllerSupportManager>.instance.LastInputType != ControllerSupportManager.InputType.MouseOrTouch);

		float speed = stickSensitivity;
		bool isHoldingKeyboardDirection = SingletonMono<ControllerSupportManager>.instance.LastInputType == ControllerSupportManager.InputType.Keyboard;
		if(isHoldingKeyboardDirection){
			speed = arcadeStickSpeed + (arcadeStickAcceleration * (Time.time - lastStickNeutralTime));	
		}

		if(Mathf.Abs(stickAmount) > 0){
			// Sin of the raw value keeps its sign while the power curve shapes the magnitude; 0.5
			// with exponent 2 gives 0.25 × sin(0.5) ≈ 0.12. The result is negated, so pushing
			// right shifts the children left.
			stickAmount = Mathf.Pow(Mathf.Abs(stickAmount), stickPowerCurve) * Mathf.Sin(stickAmount);
			dragInertia = -1 * stickAmount * speed * Time.deltaTime;
			shiftKids (dragInertia);
		} else if(!touchIsDown && Mathf.Abs(dragInertia) > 0 && allowKeyboardInput){
			drifting = true;
		} else if(!touchIsDown && Mathf.Abs(dragInertia) >= stopDriftVelocity){

			// timeDrifting clamps at 1; each frame inertia is scaled by easeOutCurve at that time,
			// so the decay compounds from frame to frame.
			timeDrifting = Mathf.Clamp01(timeDrifting + Time.deltaTime);
			dragInertia = dragInertia * easeOutCurve.Evaluate(timeDrifting);

			// Should nullify their inertia if they are at the extremities
			if(dragInertia > 0){
				if(theParent.GetChild(0).position.x > theParent.position.x){
					dragInertia = 0;
				}
			}

			if(dragInertia < 0){
				if(theParent.GetChild(theParent.childCount - 1).position.x < theParent.position.x){
					dragInertia = 0;
				}
			}

			shiftKids(dragInertia);
			drifting = true;
			// Returns early so settling waits until inertia falls below stopDriftVelocity.
			return;
		}

		// Runs once when a drift ends, snapping to the nearest child and clearing inertia so it
		// doesn't repeat.
		if(!touchIsDown && drifting){
			shiftKidsToNearestNib (null);
			if(dragTerrain){
				selectNewTerrain();
			}

			dragInertia = 0;
			drifting = false;
			timeDrifting = 0;
		}

		// Editor shortcut to unlock the gold variant of the selected pilot.
		if(Application.isEditor && Input.GetKeyDown(KeyCode.U) && selector.selected != null){
			CarouselItemGroup parentGroup = selector.selected.GetComponentInParent<CarouselItemGroup>();
			if(parentGroup && !parentGroup.HasVariant(PilotVariant.Gold)){

				// Unlock just calls it _gold so we affect this too
				string unlockID = parentGroup.baseItemID + "_gold";
				EconomyController.unlockItem(unlockID);
				if(selectionController == null){
					selectionController = FindObjectOfType<CharacterSelectionController>();
				}


				selectionController.AddGoldHead(selector.selected.GetComponent<CarouselItemSlot>().headMeta);
				selectionController.updateHeadDisplays();
				SoundController.playSoundEvent(SoundEventType.newCharacterUnlockSound);
			}
		}

		//Notify the player that they can in fact tap the pilot to choose a new pilot.
		float minTime = 5f;
		float maxTime = 10f;
		// Drawn anew each frame, so once idle time passes 5 s the hint usually shows within a few
		// frames.
		float defaultTime = UnityEngine.Random.Range(minTime, maxTime);

		// The first hint comes after 3 s idle; isTapping stops repeats until checkEventData clears
		// it.
		if(timeNotInteracting > 3 && !showedFingerFirstTime){//If it's startup and they haven't interacted
			showedFingerFirstTime = true;
			GameController.instance.menuController.showPanelWithName("TapGoldPilot");
			isTapping = true;
		}else if(timeNotInteracting > defaultTime && !isTapping){
			GameController.instance.menuController.showPanelWithName("TapGoldPilot");
			isTapping = true;
		}

	}

	/// <summary>
	/// Every pointer event counts as interaction: it resets the idle timer and hides the hint, then
	/// raycasts the pointer into theHit, returning false when nothing in inputMask is hit.
	/// </summary>
	public bool checkEventData(PointerEventData eventData){

		timeNotInteracting = 0;
		GameController.instance.menuController.hidePanelWithName("TapGoldPilot");
		isTapping = false;
		return raycastScreenPoint (eventData.position);
	}
		
	public bool raycastScreenPoint(Vector2 thePoint){
		raycastRay = carouselCamera.ScreenPointToRay (thePoint);
		return Physics.Raycast (raycastRay, out theHit, raycastDistance, inputMask);
	}
} 
