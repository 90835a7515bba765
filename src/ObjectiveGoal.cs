/*
 * Manages a pooled collectable goal that the player takes either on contact or by staying inside
 * it. On leaving the pool it subscribes to the clear notification, gets its Movement and sizes a
 * pooled hover timer to its trigger radius. With no required proximity time, PlayerEnter posts
 * GotObjectiveCollectable at once. Otherwise Update counts the time spent inside, fills the timer,
 * and then flies the goal to the UI counter before posting. ObjectiveController sets number and
 * uses it for collect-in-order checks. Touching a fail-tagged trigger reports a miss, and
 * ReturnSelf sends both the goal and its timer back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Ellavex; 

public class ObjectiveGoal : MonoBehaviourThatPools {
    public const string OBJECTIVE_GOAL_TAG = "ObjectiveGoal";
    public const string OBJECTIVE_GOAL_FAIL_TAG = "ObjectiveGoalFailPoint";
	/// <summary>
	/// The number of seconds the player must stay inside. Zero or less makes PlayerEnter collect
	/// the goal at once.
	/// </summary>
	public float requiredProximityTime;
    
    internal Movement mover;
    /// <summary>
    /// ObjectiveController.SpawnGoalObject sets this from its running count, and ReportScore
    /// compares it with the score when goals must be taken in order.
    /// </summary>
    internal int number;
    internal GameObject goalTimer;
    internal float goalTimerScale;
    internal HoverTimer hoverTimer;
    internal CanvasGroup goalTimerCanvas;
    internal float fillAmount;
    float elapsedTime;                  // Time the player has spent inside the goal
    bool playerInside = false;
    bool objectiveComplete = false;	// To prevent other collision notifications from making this point process twice.
    PlayerController playerControl;

    internal bool isActive;
    /// <summary>
    /// Keeps every number this instance has held across pool reuses. It is never cleared here, and
    /// only PrintHistory reads it.
    /// </summary>
    internal List<int> numbersIveBeen = new List<int>();
    public void PlayerEnter(PlayerController player)
    {
        playerControl = player;
        
        if(requiredProximityTime <= 0f)
        {
            // The number goes out boxed as the notification object, and ReportScore casts it back
            // to int.
            NotificationServer.instance.postNotification("GotObjectiveCollectable", number);
            MDebug.LogYellow("Instant collected objective goal: " + name);
            if(gameObject.activeSelf == false)
            {
                return;
            }
            ReturnSelf();
            return;
        }
        elapsedTime = 0;
        playerInside = true;
        
        if(requiredProximityTime > 0)
        {
            FadeGoalTimer(1);
            hoverTimer.ScaleUp();
        }
        MDebug.LogChatreuse("Player entered: " + name);
    }
    
    public void PlayerExit()
    {
        elapsedTime = 0;
        
        FadeGoalTimer(0);
        hoverTimer.ScaleDown();
        MDebug.LogChatreuse("Player exited: " + name);
        
        hoverTimer.Reset();
        playerInside = false;
    }
    
    void FadeGoalTimer(int direction)
    {
        AnimationHelper.lerpMe(this, 0.25f, (lerpValue) =>
        {
            // A direction of 1 moves alpha from 0 to 1, and a direction of 0 moves it from 1 to 0,
            // over 0.25 seconds.
            goalTimerCanvas.alpha = Mathf.Lerp(1-direction, direction, lerpValue);
        });
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == OBJECTIVE_GOAL_FAIL_TAG)
        {
            ObjectiveController.instance.MissedGoalObject();
            ReturnSelf();
            MDebug.LogYellow("I was missed! I'm at: " + transform.position);
        }
    }

    public override void OnExitPool(MonoBehaviourObjectPool thePool)
    {
        // The goal subscribes each time it leaves the pool, and ReturnSelf unsubscribes, which
        // gives one subscription per trip out of the pool.
        NotificationServer.instance.addObserver(gameObject, "GameShouldClearNotification", ReturnSelf);
        mover = GetComponent<Movement>();

        goalTimerScale = GetComponent<SphereCollider>().radius;

        AddTimer();
    }

    void AddTimer()
    {
        // Each trip out of the pool takes a new timer, and ReturnSelf unparents it and gives it
        // back.
        goalTimer = ObjectFactory.instance.pooledObject("asset_HoverTimer");
        goalTimer.transform.SetParent(transform);
        goalTimer.transform.localPosition = new Vector3(0f, 0f, 0.2f);
        hoverTimer = goalTimer.GetComponent<HoverTimer>();
        hoverTimer.setScale(Vector3.one * goalTimerScale);
        hoverTimer.Reset();

        goalTimerCanvas = goalTimer.GetComponent<CanvasGroup>();
        goalTimerCanvas.alpha = 0;
    }
    
    public void Reset()
    {
        elapsedTime = 0;
        playerInside = false;
        objectiveComplete = false;
        hoverTimer.ScaleDown();
        mover.restart();
    }
    
    void Update()
    {
        // When the game is paused or the player is dead, the goal neither moves nor counts
        // proximity time.
        if(GameController.instance.gameIsPaused || GameController.instance.player.isDead)
            return;
            
        mover.updateWhileAlive();
    
        if(playerInside)
        {
            if(objectiveComplete)
            {
                return;
            }
            elapsedTime += Time.deltaTime;
            // The time is mapped onto 0 to 24 and then divided by 24, so the fill is the share of
            // the required time.
            fillAmount = elapsedTime.Map(0, requiredProximityTime, 0, 16+8);
            hoverTimer.SetFill(fillAmount/(16+8));
        }
        
        // objectiveComplete is set first, and PlayerExit then resets elapsedTime to 0, so this
        // branch fires once for each collection.
        if(elapsedTime > requiredProximityTime)
        {
            objectiveComplete = true;
            PlayerExit();

            playerControl.playObjectiveUpgradeParticles();

            moveToUIAnchor();
            MDebug.LogYellow("Slow collected objective goal: " + name);
        }
    }

    void moveToUIAnchor()
    {
        Vector3 startPosition = transform.position;

        // Scoring waits until this half-second flight ends, and it is posted only after ReturnSelf
        // has run.
        AnimationHelper.lerpMe(this, 0.5f, AnimationHelper.Instance.easeInEaseOut, (lerpValue) =>
        {
            transform.position = Vector3.Lerp(startPosition, GameController.instance.objectiveCounterAnchor.position, lerpValue);
        },
        ()=>
        {
            transform.localScale = Vector3.one;
            ReturnSelf();
            NotificationServer.instance.postNotification("UpdateScoreLabel");
            NotificationServer.instance.postNotification("GotObjectiveCollectable", number);
        });
    }

    public void ReturnSelf()
    {
        // Unity's bool check on the object returns early when this component has already been
        // destroyed.
        if(!this)
            return;

        Reset();
    
        goalTimer.transform.SetParent(null);
        ObjectFactory.instance.returnPooledObject(goalTimer);
        
        // The goal is parked at the middle of the controller's spawn range before it goes back to
        // the pool.
        transform.position = ObjectiveController.instance.inactiveGoalObjectPosition;
        ObjectFactory.instance.returnPooledObject(gameObject);
        NotificationServer.instance.removeObserver(gameObject, "GameShouldClearNotification");
        isActive = false;
    }

    public void PrintHistory()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[OBJECTIVE] goal number history: ");
        for(int i = 0; i < numbersIveBeen.Count; i++)
            sb.Append(numbersIveBeen[i] + ", ");
        sb.Append("id: " + GetInstanceID());
        MDebug.Log(sb);
    }
    
    void OnDestroy()
    {
        NotificationServer.instance.removeObserver(gameObject, "GameShouldClearNotification");
    }
    
	void OnGUI()
	{
        if(!(ObjectiveController.showDebugUI && playerInside))
            return;

        // Scaling a 16-character bar by 17 with <= shows one X at the start and fills all 16 once
        // 15/17 of the required time has passed.
        int textbarLength = (int)(17 * (elapsedTime / requiredProximityTime));
        StringBuilder sb = new StringBuilder();
	    for(int i = 0; i < 16; i++)
        {
            if(i <= textbarLength)
                sb.Append("X");
            else
                sb.Append("-");
        }
        // ObjectiveController.OnGUI draws this string and then sets it back to null on each pass.
        ObjectiveController.instance.objectiveGoalString = sb.ToString();
	}
}
