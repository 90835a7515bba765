/*
 * Drives a claw prize machine that sells mystery boxes for coins or golden tickets, with one
 * instance of each kind registered in static fields. A show method resets the scene and points the
 * tap controller at purchaseMysteryBoxPressed, and a paid purchase hands off to pickAndUnlock. The
 * claw then swings side to side until a tap or the slew count runs out, and grabPrize drops and
 * raises it before showMysteryBoxExplode grows the box and machine. unlockStep3 and unlockStep4
 * follow on timers to fire party particles, hide the scene and post the unlock notification.
 * processingPurchase blocks a second purchase until unlockStep4 clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ellavex;

/// <summary>
/// Pairs a particle system with the camera that renders it; explode enables the camera, plays the
/// particles, and disables the camera again after the system's main duration plus the deactivate
/// delay.
/// </summary>
[Serializable]
public class PartyParticles
{
    public Camera explosionCam;
    public ParticleSystem explosionSystem;

    public void reset()
    {
        explosionSystem.gameObject.SetActive(false);
        explosionCam.enabled = false;
    }

    public void explode(SoundEventType soundEvent, float deactivateDelay)
    {
        SoundController.playSoundEvent(soundEvent);
        explosionCam.enabled = true;
        AnimationHelper.playThenDeactivate(explosionSystem, deactivateDelay);
        // PartyParticles is not a MonoBehaviour, so the camera shutoff is hosted on
        // AnimationHelper.Instance; e.g. a duration of 2 with the default 0.05 delay turns the
        // camera off after 2.05 seconds.
        AnimationHelper.playAfterDelay(AnimationHelper.Instance, explosionSystem.main.duration + deactivateDelay, () =>
        {
            explosionCam.enabled = false;
        });
    }

    public void explode(SoundEventType soundEvent)
    {
        explode(soundEvent, 0.05f);
    }
}

public class PrizeController : MonoBehaviour
{
    /// <summary>
    /// Each machine stores itself here in Awake according to isGoldenTicketMachine;
    /// PrizeMachineChoice reaches both machines through these fields, and a later instance of the
    /// same kind replaces the earlier one.
    /// </summary>
    public static PrizeController coinMachine = null;
    public static PrizeController goldenTicketMachine;
    public bool isGoldenTicketMachine = false;

    public Camera prizeCamera;
    public GameObject prizeContainer;
    public GameObject boxesContainer;
    public BackgroundTileAnimator background;

    public LayerMask playerInputMask;

    public List<PartyParticles> partyExplosions = new List<PartyParticles>();
    public PartyParticles confettiCloudExplosion;

    /// <summary>
    /// Index into partyExplosions for the next burst; startExplosionParticles wraps it to 0 once it
    /// reaches the list count.
    /// </summary>
    public int partyBombIndex = 0;

    public ModelSwapAnimation clawAnimator;
    public ModelSwapAnimation buttonAnimator;

    public Text mysteryBoxPurchasePrice;
    public Text choicePurchasePrice;
    public Button choiceButton;

    public GameObject claw;
    /// <summary>
    /// clawMax is the raised centre pose used for swinging and clawMin the lowered pose; swings
    /// change only x, to plus or minus clawXOffset.
    /// </summary>
    public Vector3 clawMax;
    public Vector3 clawMin;
    public float clawXOffset = 0.04f;

    public GameObject boxHolder;

    /// <summary>
    /// Uniform scales for machineScaler: machineResetScale at rest and machineExplosionScale at the
    /// end of the box explosion.
    /// </summary>
    public float machineResetScale;
    public float machineExplosionScale;

    public Transform machineScaler;

    public Transform boxResetPosition;
    public Transform boxExplosionPosition;

    public Transform machineChoicePosition;
    /// <summary>
    /// Captured in Awake; choiceMoveTransform sits at choicePosition while waiting for a choice and
    /// returns to displayPosition when chosen or dismissed.
    /// </summary>
    private Vector3 choicePosition;
    private Vector3 displayPosition;


    public float choiceMovementDuration;

    public Transform choiceMoveTransform;

    public BoxCollider pickedCollider;

    public SoundEventType moveSoundEvent;
    public SoundEventType moveDownSoundEvent;
    public SoundEventType clickSoundEvent;
    public SoundEventType rattleSoundEvent;
    public SoundEventType activateSoundEvent;

    public SoundEventType boxGrabSoundEvent;
    public SoundEventType boxExpandSoundEvent;
    public SoundEventType boxEplodeSoundEvent;

    public CoinReturnTapController coinReturn;
    public PrizeMachineTapController tapControl;

    /// <summary>
    /// Set once a purchase is paid for and cleared only in unlockStep4; while it is set,
    /// purchaseMysteryBoxPressed only switches taps to shaking.
    /// </summary>
    private bool processingPurchase = false;
    /// <summary>
    /// Becomes true when the claw starts down; every swing step checks it, so delayed swing
    /// callbacks stop once the player has tapped.
    /// </summary>
    private bool clawIsActivated = false;
    internal bool unlockUnique = false;
    public static bool visitedPrizesFromCarousel = false;

    /// <summary>
    /// Swing steps left before the claw drops on its own; moveLeftAndRight sets it to 3 and each
    /// slew call subtracts one.
    /// </summary>
    private int slewCount = 2;

    /// <summary>
    /// Registration and position capture happen in Awake so both are ready before Start or any show
    /// call.
    /// </summary>
    public void Awake()
    {
        if (isGoldenTicketMachine)
        {
            goldenTicketMachine = this;
        }
        else
        {
            coinMachine = this;
        }

        displayPosition = transform.position;
        choicePosition = machineChoicePosition.position;
    }

    public void Start()
    {
        // Both machines start hidden until a show or wait method turns them on.
        prizeCamera.enabled = false;

        boxesContainer.SetActive(false);
        prizeContainer.SetActive(false);
    }

    /// <summary>
    /// Sets this machine up for the two-machine choice screen. The container moves to
    /// choicePosition, and a tap selects this machine through PrizeMachineChoice instead of buying.
    /// The claw is raised and idle-animating, and the button animation is held on frame 0.
    /// </summary>
    public void WaitForChoice()
    {
        boxReset();
        machineReset();
        choiceMoveTransform.position = choicePosition;
        prizeContainer.SetActive(true);
        MDebug.Log(name + " setting tap action to ChooseMachine()");
        // The tap controller is reactivated because ShowPrizeMachine can deactivate the golden
        // machine's controller when golden tickets are locked.
        tapControl.gameObject.SetActive(true);
        tapControl.tapAction = () =>
        {
            PrizeMachineChoice.instance.ChooseMachine(this);
        };
        tapControl.shakeOnTap = false;

        boxesContainer.SetActive(true);
        // Children with a resetTransform method restore themselves; DontRequireReceiver stops
        // children without that method from raising an error.
        boxesContainer.BroadcastMessage("resetTransform", SendMessageOptions.DontRequireReceiver);

        claw.transform.localPosition = clawMax;
        clawAnimator.startAnimation();
        buttonAnimator.stopAnimation();
        buttonAnimator.moveToFrame(0);
    }

    /// <summary>
    /// Returns the container to displayPosition, hides it and removes the tap action, so a hidden
    /// machine ignores taps.
    /// </summary>
    public void StopWaiting()
    {
        choiceMoveTransform.position = displayPosition;
        prizeContainer.SetActive(false);
        tapControl.tapAction = null;
    }

    /// <summary>
    /// Eases the container from choicePosition to displayPosition over choiceMovementDuration, then
    /// runs completionAction; the choice screen passes AutoPick here.
    /// </summary>
    public void MoveToNormalPosition(Action completionAction = null)
    {
        AnimationHelper.lerpMe(this, choiceMovementDuration, t =>
        {
            this.choiceMoveTransform.position = Vector3.Lerp(this.choicePosition, this.displayPosition, t);
        }, completionAction, AnimationHelper.Instance.easeOut);
    }

    public void showMysteryBoxInEditor()
    {
        prizeContainer.SetActive(true);
        boxesContainer.SetActive(true);

        prizeCamera.enabled = true;
        background.gameObject.SetActive(true);
        background.placeAndSize();

        reset();
    }

    /// <summary>
    /// Same as showMysteryBoxInEditor except that the claw animation is also set to its first
    /// frame.
    /// </summary>
    public void showInEditor()
    {
        prizeContainer.SetActive(true);
        boxesContainer.SetActive(true);

        prizeCamera.enabled = true;
        background.gameObject.SetActive(true);
        background.placeAndSize();

        clawAnimator.moveToFrame(0);
        reset();
    }

    public void hideInEditor()
    {
        prizeCamera.enabled = false;
        prizeContainer.SetActive(false);
        boxesContainer.SetActive(false);
        background.gameObject.SetActive(false);

    }

    /// <summary>
    /// Tears down the prize scene and leaves taps in shake-only mode with no action, so a stray tap
    /// after hiding only bounces the machine.
    /// </summary>
    public void hidePrizes()
    {
        tapControl.tapAction = null;
        tapControl.shakeOnTap = true;
        prizeCamera.enabled = false;
        boxesContainer.SetActive(false);
        prizeContainer.SetActive(false);
        background.gameObject.SetActive(false);

        GameController.instance.hidePanelWithName("PrizeChoiceButtons");
    }

    /// <summary>
    /// Fixed claw poses at the raised height, with x at -clawXOffset, 0 or +clawXOffset, e.g.
    /// -0.04, 0 and 0.04 with the default offset.
    /// </summary>
    public void moveToLeftSide()
    {
        Vector3 targ = clawMax;
        targ.x = -clawXOffset;
        claw.transform.localPosition = targ;
    }

    public void moveToCenter()
    {
        Vector3 targ = clawMax;
        claw.transform.localPosition = targ;
    }

    public void moveToRightSide()
    {
        Vector3 targ = clawMax;
        targ.x = clawXOffset;
        claw.transform.localPosition = targ;
    }

    public void moveToDownCenter()
    {
        Vector3 targ = clawMin;
        claw.transform.localPosition = targ;
    }

    /// <summary>
    /// Starts the automatic swing: it picks a side at random, eases from centre to that side over
    /// one second, then hands off to slew after 0.25 seconds.
    /// </summary>
    public void moveLeftAndRight()
    {
        if (clawIsActivated)
        {
            return;
        }

        Vector3 startPos = clawMax;

        Vector3 targ = clawMax;
        float targetX = clawXOffset;
        // A value above 0.5 sends the claw left (negative x); otherwise it goes right.
        if (UnityEngine.Random.value > 0.5f)
        {
            targetX = -clawXOffset;
        }
        targ.x = targetX;

        clickClaw();

        // Trace: the first move goes from centre to side A, slew drops the count to 2 (A to B),
        // then to 1 (B to A), and at 0 the claw drops at A.
        slewCount = 3;

        SoundController.playSoundEvent(moveSoundEvent);
        AnimationHelper.lerpMe(this, 1, AnimationHelper.Instance.easeIn, (lerpValue) =>
        {
            claw.transform.localPosition = Vector3.Lerp(startPos, targ, lerpValue);
        }, () =>
        {
            AnimationHelper.playAfterDelay(this, 0.25f, () =>
            {
                slew(targetX, -targetX);
            });
        });

    }

    /// <summary>
    /// Each call decrements slewCount. While swings remain, it moves from startX to endX and
    /// reschedules itself with the ends swapped. At zero it drops the claw where it is instead of
    /// swinging again.
    /// </summary>
    void slew(float startX, float endX)
    {
        if (clawIsActivated)
        {
            return;
        }

        slewCount--;

        clickClaw();

        Vector3 startPos = clawMax;
        Vector3 targ = clawMax;

        startPos.x = startX;
        targ.x = endX;

        if (slewCount <= 0)
        {
            activateClawDownMovement();
        }
        else
        {

            SoundController.playSoundEvent(moveSoundEvent);
            AnimationHelper.lerpMe(this, 1, AnimationHelper.Instance.easeIn, (lerpValue) =>
            {
                claw.transform.localPosition = Vector3.Lerp(startPos, targ, lerpValue);
            }, () =>
            {
                AnimationHelper.playAfterDelay(this, 0.25f, () =>
                {
                    slew(endX, startX);
                });
            });
        }
    }


    /// <summary>
    /// Shows claw frame 1 with a click, then returns to frame 0 with a second click 0.4 seconds
    /// later.
    /// </summary>
    void clickClaw()
    {
        clawAnimator.moveToFrame(1);
        SoundController.playSoundEvent(clickSoundEvent);
        AnimationHelper.playAfterDelay(this, 0.4f, () =>
        {
            SoundController.playSoundEvent(clickSoundEvent);
            clawAnimator.moveToFrame(0);
        });
    }


    /// <summary>
    /// Reached either from a tap (pickAndUnlock sets it as the tap action) or from slew when the
    /// count runs out; clawIsActivated makes it run once per round.
    /// </summary>
    public void activateClawDownMovement()
    {
        if (clawIsActivated)
        {
            return;
        }

        clawIsActivated = true;

        // StopAllCoroutines ends only coroutines on this component; a pending Invoke of
        // moveLeftAndRight is not affected, but that method returns early because clawIsActivated
        // is now set.
        StopAllCoroutines();

        clickClaw();
        tapControl.shakeOnTap = true;
        grabPrize();
    }


    /// <summary>
    /// Lowers the claw at its current x to clawMin over one second and shows the box at its reset
    /// pose. After 0.25 seconds it raises the claw to clawMax, which also returns x to centre.
    /// Another 0.25 seconds later it starts the box explosion.
    /// </summary>
    public void grabPrize()
    {
        pickedCollider.enabled = true;

        SoundController.playSoundEvent(moveDownSoundEvent);


        Vector3 startPos = clawMax;
        Vector3 targ = clawMin;

        startPos.x = claw.transform.localPosition.x;
        targ.x = startPos.x;

        AnimationHelper.lerpMe(this, 1f, (lerpValue) =>
        {
            claw.transform.localPosition = Vector3.Lerp(startPos, targ, lerpValue);
        }, () =>
        {
            clawAnimator.stopAnimation();
            clawAnimator.moveToFrame(0);

            boxReset();
            boxHolder.SetActive(true);

            AnimationHelper.playAfterDelay(this, 0.25f, () =>
            {
                AnimationHelper.lerpMe(this, 1, (lerpValue) =>
                {
                    claw.transform.localPosition = Vector3.Lerp(targ, clawMax, lerpValue);
                }, () =>
                {
                    AnimationHelper.playAfterDelay(this, 0.25f, () =>
                        {
                            showMysteryBoxExplode();
                        });
                });

            });
        });
    }

    /// <summary>
    /// Restores the machine's scale and position and the box's pose, and hides the box until a grab
    /// shows it.
    /// </summary>
    public void reset()
    {
        machineReset();

        boxReset();

        boxHolder.SetActive(false);
    }

    public void machineReset()
    {
        machineScaler.localScale = Vector3.one * machineResetScale;
        machineScaler.position = displayPosition;
    }

    public void machineToEnd()
    {
        machineScaler.localScale = Vector3.one * machineExplosionScale;
    }

    public void boxReset()
    {
        boxHolder.transform.position = boxResetPosition.position;
        boxHolder.transform.localScale = boxResetPosition.localScale;
    }

    public void boxToEnd()
    {
        boxHolder.transform.position = boxExplosionPosition.position;
        boxHolder.transform.localScale = boxResetPosition.localScale;
    }

    /// <summary>
    /// Over 0.9 seconds with ease-out, moves and scales the box from its reset transform to its
    /// explosion transform. At the same time it grows the machine from machineResetScale to
    /// machineExplosionScale, then continues with unlockStep3.
    /// </summary>
    public void showMysteryBoxExplode()
    {
        boxesContainer.SetActive(false);
        SoundController.playSoundEvent(boxExpandSoundEvent);

        AnimationHelper.lerpMe(this, 0.9f, (lerpValue) =>
        {
            boxHolder.transform.position = Vector3.Lerp(boxResetPosition.position, boxExplosionPosition.position, lerpValue);
            boxHolder.transform.localScale = Vector3.Lerp(boxResetPosition.localScale, boxExplosionPosition.localScale, lerpValue);

            machineScaler.localScale = Vector3.Lerp(Vector3.one * machineResetScale, Vector3.one * machineExplosionScale, lerpValue);
        }, () =>
        {
            unlockStep3();
        }, AnimationHelper.Instance.easeOut);
    }


    public void unlockStep3()
    {
        // Optional shake on the box; DontRequireReceiver means nothing happens if no component
        // handles it.
        boxHolder.SendMessage("shake", SendMessageOptions.DontRequireReceiver);

        // Invoke looks methods up by name at run time, so these strings must keep matching
        // startExplosionParticles and unlockStep4; particles fire at 0.7 seconds and the unlock at
        // 1 second.
        Invoke("startExplosionParticles", 0.7f);

        Invoke("unlockStep4", 1f);
    }

    /// <summary>
    /// Bursts particles immediately and posts the secret unlock with characterID as its payload
    /// 0.25 seconds later.
    /// </summary>
    public void showSecretUnlock(string characterID)
    {
        startExplosionParticles();
        SoundController.playSoundEvent(SoundEventType.unlockSecretCharacterEvent);

        AnimationHelper.playAfterDelay(this, 0.25f, () =>
        {
            NotificationServer.instance.postNotification("SecretCharacterShouldUnlockNotification", characterID);
        });
    }

    public void showNewUnlock()
    {
        startExplosionParticles();

        AnimationHelper.playAfterDelay(this, 0.25f, () =>
        {
            NotificationServer.instance.postNotification("NewCharacterShouldUnlockNotification");
        });
    }

    public void startConfettiCloud()
    {
        confettiCloudExplosion.explode(boxEplodeSoundEvent, 3.25f);
    }

    /// <summary>
    /// Fires the partyExplosions entries in turn, e.g. with three entries successive calls use
    /// indices 0, 1, 2, 0; the list needs at least one entry.
    /// </summary>
    public void startExplosionParticles()
    {
        if (partyBombIndex >= partyExplosions.Count)
        {
            partyBombIndex = 0;
        }

        partyExplosions[partyBombIndex].explode(boxEplodeSoundEvent);

        partyBombIndex++;
    }


    /// <summary>
    /// Final step of a round: hides the box on the next frame, tears down the scene, posts the
    /// unlock notification for this machine's kind, and clears processingPurchase so another
    /// purchase can start.
    /// </summary>
    public void unlockStep4()
    {
        AnimationHelper.playOnNextFrame(this, () =>
        {
            boxHolder.SetActive(false);
        });

        hidePrizes();

        if (isGoldenTicketMachine)
        {
            MDebug.LogChatreuse("PrizeController gold ticket machine sending unlock notification");
            NotificationServer.instance.postNotification("GoldCharacterShouldUnlockNotification", true);//true == unlockUnique
            //Reset the flag for the next unlock
            unlockUnique = false;
        }
        else
        {
            MDebug.LogChatreuse("PrizeController standard machine sending unlock notification");
            NotificationServer.instance.postNotification("CharacterShouldUnlockNotification");
        }

        // this is just in case they pause this prize machine somehow
        processingPurchase = false;
    }

    /// <summary>
    /// Arms a round: a tap now drops the claw, and the automatic swing starts 0.5 seconds later
    /// through an Invoke by method name.
    /// </summary>
    public void pickAndUnlock()
    {
        SoundController.playSoundEvent(activateSoundEvent);

        clawIsActivated = false;
        tapControl.tapAction = activateClawDownMovement;
        tapControl.shakeOnTap = false;

        buttonAnimator.startAnimation();

        Invoke("moveLeftAndRight", 0.5f);
    }

    /// <summary>
    /// Shows the machine and immediately arms the claw without charging; showPrizes sets the tap to
    /// purchase, but pickAndUnlock replaces it at once.
    /// </summary>
    public void showAndUnlockMysteryBox()
    {
        clawIsActivated = false;
        tapControl.tapAction = null;
        tapControl.shakeOnTap = true;
        showPrizes();
        pickAndUnlock();
    }

    public void UpdatePriceLabels()
    {
        // The price key depends on the machine kind, and the same price is written to both the
        // mystery box label and the choice label.
        string key = isGoldenTicketMachine ? "gold mystery box cost" : "mystery box cost";
        string cost = EnvironmentController.intForKey(key).ToString();
        mysteryBoxPurchasePrice.text = choicePurchasePrice.text = cost;
    }

    /// <summary>
    /// Shows the machine ready to buy, hides the special overlay, refreshes prices, and shows the
    /// currency panels plus the button set for this machine's kind.
    /// </summary>
    void showWithPanels()
    {
        showPrizes();
        NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");

        UpdatePriceLabels();

        GameController.instance.showPanelWithName("CoinsPanel", 0.1f);
        GameController.instance.showPanelWithName("TicketsPanel", 0.1f);

        if (isGoldenTicketMachine)
        {
            GameController.instance.showPanelWithName("GoldPrizeButtons", 0.1f);
        }
        else
        {
            GameController.instance.showPanelWithName("PrizeButtons", 0.1f);
        }

    }

    public void winAPrizeWasPressed()
    {
        showWithPanels();
        GameController.instance.showPanelWithName("WinAPrizeBackButton", 0.1f);
    }

    public void showForPurchaseFromVendingList()
    {
        visitedPrizesFromCarousel = true;
        showWithPanels();
        GameController.instance.showPanelWithName("PrizeBackButton", 0.1f);
    }

    public void prizeBackButtonPressed()
    {
        GameController.instance.showFitOutScreen();
    }

    #region button handlers

    /// <summary>
    /// Both branches follow the same rule. A purchase already in progress only leaves taps shaking.
    /// Too little currency returns with nothing changed, e.g. a cost of 5 against 4 golden tickets.
    /// Otherwise the cost is deducted, processingPurchase is set and taps are disarmed.
    /// </summary>
    public void purchaseMysteryBoxPressed()
    {
        MDebug.LogRed("purchaseMysteryBoxPressed");

        if (isGoldenTicketMachine)
        {
            if (processingPurchase)
            {
                tapControl.shakeOnTap = true;
                return;
            }

            int ticketCost = EnvironmentController.intForKey("gold mystery box cost");

            if (EconomyController.playerGoldenTickets() < ticketCost)
            {
                return;
            }

            processingPurchase = true;
            tapControl.tapAction = null;
            tapControl.shakeOnTap = true;

            EconomyController.incrementGoldenTickets(-ticketCost, "mysteryBox", true);
            EconomyController.incrementMysteryBoxPurchasedPerSession();
        }
        else
        {
            if (processingPurchase)
            {
                tapControl.shakeOnTap = true;
                return;
            }

            int cost = EnvironmentController.intForKey("mystery box cost");

            if (EconomyController.playerWallet() < cost)
            {
                return;
            }

            processingPurchase = true;
            tapControl.tapAction = null;
            tapControl.shakeOnTap = true;

            EconomyController.incrementWallet(-cost);
            EconomyController.incrementMysteryBoxPurchasedPerSession();
        }

        // Every button panel is hidden whatever the machine kind, since either set or either back
        // button may be showing.
        GameController.instance.hidePanelWithName("PrizeButtons");
        GameController.instance.hidePanelWithName("GoldPrizeButtons");
        GameController.instance.hidePanelWithName("PrizeBackButton");
        GameController.instance.hidePanelWithName("WinAPrizeBackButton");

        pickAndUnlock();
    }
    
    #endregion


    /////////////////////////


    public void showPrizes()
    {
        // Shows this machine ready to buy: panels move out, taps call purchaseMysteryBoxPressed,
        // the box is hidden and the claw is raised with its idle animation.
        GameController.instance.moveOutAllPanels();

        coinReturn.reset();

        clawIsActivated = false;
        tapControl.tapAction = purchaseMysteryBoxPressed;
        tapControl.shakeOnTap = false;

        boxHolder.SetActive(false);
        pickedCollider.enabled = false;

        prizeContainer.SetActive(true);

        prizeCamera.enabled = true;

        boxesContainer.SetActive(true);
        boxesContainer.BroadcastMessage("resetTransform", SendMessageOptions.DontRequireReceiver);

        background.gameObject.SetActive(true);
        background.placeAndSize();


        claw.transform.localPosition = clawMax;
        clawAnimator.startAnimation();
        buttonAnimator.stopAnimation();
        buttonAnimator.moveToFrame(0);


        reset();

    }

    /// <summary>
    /// Like showPrizes but leaves the panels in place and disarms taps, because AutoPick follows it
    /// with an immediate purchase.
    /// </summary>
    public void showPrizesForAutoPick()
    {
        coinReturn.reset();

        clawIsActivated = false;
        tapControl.tapAction = null;
        tapControl.shakeOnTap = true;

        pickedCollider.enabled = false;

        prizeContainer.SetActive(true);

        prizeCamera.enabled = true;

        boxesContainer.SetActive(true);
        boxesContainer.BroadcastMessage("resetTransform", SendMessageOptions.DontRequireReceiver);

        background.gameObject.SetActive(true);
        background.placeAndSize();


        claw.transform.localPosition = clawMax;
        clawAnimator.startAnimation();
        buttonAnimator.stopAnimation();
        buttonAnimator.moveToFrame(0);

        reset();
    }

    //Called from "vended prizes" from the carousel
    public void AutoPick()
    {
        // Shows the machine and buys at once; if the player cannot pay, the machine stays on
        // screen with taps only shaking.
        visitedPrizesFromCarousel = true;
        showPrizesForAutoPick();
        purchaseMysteryBoxPressed();
    }

    /// <summary>
    /// After 0.2 seconds, hides the scene and posts the standard unlock notification without a claw
    /// round or any charge.
    /// </summary>
    public void fakeUnlock()
    {
        AnimationHelper.playAfterDelay(this, 0.2f, () =>
        {
            hidePrizes();

            NotificationServer.instance.postNotification("CharacterShouldUnlockNotification");

        });
    }
}
