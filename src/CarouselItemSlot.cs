/*
 * Represents one character head in the carousel and decides how it looks and what it tells the
 * player. attachHead builds the head model under the mount point from a CharacterMeta, picks its
 * material swappers and sets a starting state. updateHeadDisplay and updateInfoFields then call
 * isUnlocked to choose materials, animation and text; isUnlocked combines a cached flag with the
 * economy's unlock and time-limit records. The info-panel methods are virtual, so subclasses can
 * add panels or actions around the shared show/hide steps.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class CarouselItemSlot : MonoBehaviour
{
    internal string baseItemKey;
    public const string goldPilotNamePrefixKey = "GOLD_PILOT_NAME_PREFIX";

    public CarouselItemState defaultState;

    public bool unlocked;
    public bool isGoldVariant;
    public bool showAsGoldVariant;
    public bool isSelected;

    public string itemIdKey = "MAIN_CAT";
    public string secretInfoKey = "NOT_AVAILABLE_IN_MACHINE";
    public string unlockedInfoKey = "";
    public string externalURLKey = "";

    public GameObject geometry = null;
    public Transform mountPoint = null;
    public float selectedYPos;
    public float selectedZPos = -1.1f;

    public ModelSwapAnimation swapper;
    public ModelSwapAnimation secondaySwapper;

    private SpecialCharacterInformation headInfo;
    
    static CharacterSelectionController charSelectController;

    Material unlockedMaterial;
    public Material blackMaterial;
    public Material lockedMaterial;
    public Material goldMaterial;
    
    public GameObject goldPiggyPrefab;
    public ParticleSystem itemParticleEffect;

    private CarouselItemGroup _group;
    private bool checkedForGroup;
    
    public bool killOnAndroid;
    /// <summary>
    /// Looks up the nearest CarouselItemGroup once and caches the result, including a null result
    /// for a slot outside any group.
    /// </summary>
    public CarouselItemGroup group {
        get {
            if (!checkedForGroup) {
                _group = GetComponentInParent<CarouselItemGroup>();
                checkedForGroup = true;
            }
            return _group;
        }
    }

    private void Awake()
    {
        if (killOnAndroid && Application.platform == RuntimePlatform.Android) DestroyImmediate(gameObject);

        // Takes the unlocked material from the prefab's swapper for non-gold slots; attachHead
        // replaces it when a head is attached.
        if (swapper != null && !isGoldVariant)
        {
            unlockedMaterial = swapper.getFirstMaterial();
        }
    }
    
    public CharacterMeta headMeta;
    public void attachHead(CharacterMeta meta, PilotVariant variant = PilotVariant.Normal)
    {
        headMeta = meta;
        
        // itemIdKey becomes the variant-specific key (the character ID plus "_gold" for the gold
        // variant), while baseItemKey keeps the plain ID for localization fallbacks.
        itemIdKey = baseItemKey = meta.characterID;
        
        if (variant == PilotVariant.Gold)
        {
            itemIdKey += "_gold";
            isGoldVariant = showAsGoldVariant = true;
        }

        // A character ID that already ends in "_gold" is also displayed as gold, even when
        // attached as the normal variant.
        showAsGoldVariant |= baseItemKey.EndsWith("_gold");
        
        GameObject headGameObject;
        string itemSpawnKey = meta.characterID;
        // This one gold item uses its own prefab; every other head comes from the object pool
        // under its character ID.
        if (itemIdKey == "goodguy_piggy_gold")
        {
            headGameObject = Instantiate(goldPiggyPrefab) as GameObject;
        }
        else
        {
            headGameObject = ObjectFactory.instance.pooledObject(itemSpawnKey);
        }

        headGameObject.transform.SetParent(mountPoint);
        headGameObject.transform.localPosition = Vector3.zero;
        headGameObject.transform.localEulerAngles = Vector3.zero;
        headGameObject.transform.localScale = Vector3.one;
        // The head and all its children, inactive ones included, are moved onto this slot's layer
        // so the whole entry shares one layer.
        headGameObject.layer = gameObject.layer;
        foreach (var child in headGameObject.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = gameObject.layer;
        }

        ModelSwapAnimation[] swappers = headGameObject.GetComponentsInChildren<ModelSwapAnimation>(true);
            
        // The first swapper found drives the main animation, and an optional second one mirrors
        // its material and playback. The head needs at least one.
        swapper = swappers[0];
        if( swappers.Length > 1 )
        {
            secondaySwapper = swappers[ 1 ];
        }
        unlockedMaterial = swapper.getFirstMaterial();

        // Gold display overrides the head's own first material with goldMaterial.
        if (showAsGoldVariant)
        {
            unlockedMaterial = goldMaterial;
        }

        // Info keys come from the head model when it carries SpecialCharacterInformation.
        // Otherwise they are cleared, so values set on the prefab do not carry over.
        headInfo = headGameObject.GetComponent<SpecialCharacterInformation>();
        if (headInfo != null)
        {
            secretInfoKey = headInfo.secretInfoKey;
            unlockedInfoKey = headInfo.unlockedInfoKey;
            externalURLKey = headInfo.externalURLKey;
        }
        else
        {
            secretInfoKey = "";
            unlockedInfoKey = "";
            externalURLKey = "";
        }
        
        // Secret wins for a "secret" meta and for every gold variant except the coin doubler
        // character. "info" and "unlocked" are checked next, and anything else stays locked. Only
        // defaultUnlocked marks the slot unlocked up front.
        defaultState = CarouselItemState.locked;
        unlocked = false;
        if (meta.startingState == "secret" || (variant == PilotVariant.Gold && meta.characterID != PowerupController.instance.coinDoublerItemID))
        {
            defaultState = CarouselItemState.secret;
        }
        else if (meta.startingState == "info")
        {
            defaultState = CarouselItemState.info;
        }
        else if (meta.startingState == "unlocked")
        {
            defaultState = CarouselItemState.defaultUnlocked;
            unlocked = true;
        }
    }

	public virtual void carouselSlotWasSelected()
	{
		// Sends the selection up the hierarchy with this slot as the argument, so parents handling
		// carouselSelectionDidChange learn which slot was chosen.
		SendMessageUpwards("carouselSelectionDidChange", this);
	}

	/// <summary>
	/// Hides the character-select panels and unselected items and turns off carousel input, leaving
	/// only the info panel's back button. infoActionBackButtonWasPressed undoes these steps.
	/// </summary>
	public virtual void infoButtonWasPressed(VendingItemController controller)
	{
		GameController.instance.hidePanelWithName("CharacterSelectionWorldBanner");
		GameController.instance.hidePanelWithName("AnotherPrizeButtons");
		GameController.instance.hidePanelWithName("CharacterSelectBackButton");
		GameController.instance.hidePanelWithName("CharacterSelectName");
		GameController.instance.hidePanelWithName("CharacterSelectButtons");
		controller.hideUnselected();
		controller.inputControl.gameObject.SetActive(false);
		GameController.instance.showPanelWithName("InfoPanelBackButton", 0.1f);
	}

	/// <summary>
	/// Empty by default; subclasses put the info panel's action here.
	/// </summary>
	public virtual void infoActionButtonWasPressed(VendingItemController controller)
	{

	}

	public virtual void infoActionBackButtonWasPressed(VendingItemController controller)
	{
		controller.showUnselected();
		controller.inputControl.gameObject.SetActive(true);
		GameController.instance.hidePanelWithName("InfoPanelBackButton");
		GameController.instance.showPanelWithName("CharacterSelectBackButton", 0.1f);
		controller.showWinAPrizeInCarouselButton();
		GameController.instance.showPanelWithName("CharacterSelectionWorldBanner", 0);
		GameController.instance.showPanelWithName("CharacterSelectName", 0.1f);
		GameController.instance.showPanelWithName("CharacterSelectButtons", 0.1f);
	}

    public virtual void updateInfoFields(Text nameField, Text specialInfoField, GameObject linkButton, Text creditsLabel, GameObject creditsButton, Image itemNameSlug)
    {
        // A secret slot that is still locked shows only the secret description and stops here. A
        // gold variant shows the gold prize machine text instead, with no extra info.
        if (defaultState == CarouselItemState.secret && !isUnlocked())
        {
            nameField.text = LocalizationController.stringForKey("SECRET_CHARACTER_DESCRIPTION");
            if (isGoldVariant)
            {
                nameField.text = LocalizationController.stringForKey("unlock_goldprizemachine");
                specialInfoField.text = "";
            }
            else
            {
                specialInfoField.text = LocalizationController.stringForKey(secretInfoKey);
            }
            return;
        }
        bool timeLimited = EconomyController.itemIsTimeLimited(itemIdKey);
        bool gg = itemIdKey.ToLower().StartsWith("goodguy_");
        // Name lookup tries the variant key first and falls back to the base key, e.g. an
        // unlocalized "X_gold" shows the name of "X".
        string item = LocalizationController.stringForKey(itemIdKey);

        if (string.IsNullOrEmpty(item) && !string.IsNullOrEmpty(baseItemKey))
        {
            string val = LocalizationController.stringForKey(baseItemKey);
            if (!string.IsNullOrEmpty(val))
                item = val;
        }
        
        if (showAsGoldVariant)
        {
            // A rich-text color tag marks gold names.
            item = "<color=#FEEA00FF>" + item + "</color>";
        }
        
        if (itemNameSlug != null)
        {
            itemNameSlug.enabled = showAsGoldVariant;
        }
        
        // Time-limited items get the unlock-duration suffix, built from the configured duration in
        // seconds. Items whose key starts with "goodguy_" never get it.
        if (gg || !timeLimited)
        {
            nameField.text = item;
        }
        else
        {
            string unlockToken = LocalizationController.stringForKey("UNLOCK_TIME_SUFFIX");
            int unlockSeconds = EnvironmentController.intForKey("limited time item unlock duration seconds");
            TimeSpan unlockDuration = new TimeSpan(0, 0, unlockSeconds);
            unlockToken += " " + EconomyController.timeToString(unlockDuration);
            nameField.text = item + " " + unlockToken;
        }
        specialInfoField.text = "";

        // The credits button appears only when the head supplied an unlockedInfoKey.
        if (unlockedInfoKey != null && unlockedInfoKey.Length > 0)
        {
            if (creditsLabel != null)
            {
                creditsLabel.text = LocalizationController.stringForKey(unlockedInfoKey);
            }
            if (creditsButton != null)
            {
                creditsButton.SetActive(true);
            }
        }
        else if (creditsButton != null)
        {
            creditsButton.SetActive(false);
        }

        if (isUnlocked())
        {
            if (linkButton != null)
            {
                // With a URL key, the link button is turned on only outside demo builds. In a demo
                // build its active state is left as it was.
                if (externalURLKey != null && externalURLKey.Length > 0)
                {
                    if (!GameController.instance.isDemoBuild())
                    {
                        linkButton.SetActive(true);
                    }
                }
                else
                {
                    linkButton.SetActive(false);
                }
            }
            // An unlocked time-limited item shows its remaining time, ticking down via
            // updateTimeDisplay, and its name loses the duration suffix set above.
            if (timeLimited)
            {
                string prefix = LocalizationController.stringForKey("UNLOCK_TIME_PREFIX");
                string time = EconomyController.timeToSimpleString(EconomyController.timeToLimitedLock(itemIdKey));
                specialInfoField.text = prefix + " " + time;
                StartCoroutine(updateTimeDisplay(specialInfoField));
                nameField.text = item;
            }
        }
        else
        {
            if (linkButton != null)
            {
                linkButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reads the remaining time once, then counts it down locally by 0.2 s per tick rather than
    /// asking the economy again. The loop ends as soon as isSelected is false.
    /// </summary>
    IEnumerator updateTimeDisplay(Text textField)
    {
        string prefix = LocalizationController.stringForKey("UNLOCK_TIME_PREFIX");
        TimeSpan timeToUnlock = EconomyController.timeToLimitedLock(itemIdKey);

        while (isSelected)
        {
            string time = EconomyController.timeToSimpleString(timeToUnlock);
            textField.text = prefix + " " + time;
            yield return new WaitForSeconds(0.2f);
            timeToUnlock = timeToUnlock.Subtract(TimeSpan.FromSeconds(0.2));
        }
    }

    /// <summary>
    /// Time-limited items are checked first. Once their remaining time is zero or less, they are
    /// relocked in the economy and the cached flag is cleared, even if it was set. Otherwise a
    /// cached true wins, and an economy unlock is cached the first time it is seen. Calling this
    /// can therefore change economy state.
    /// </summary>
    public bool isUnlocked()
    {
        if (EconomyController.itemIsTimeLimited(itemIdKey))
        {
            MDebug.Log(itemIdKey + " is on limited unlock");
            TimeSpan lockTime = EconomyController.timeToLimitedLock(itemIdKey);
            MDebug.Log(itemIdKey + " has seconds " + lockTime.TotalSeconds);
            if (lockTime.TotalSeconds <= 0)
            {
                EconomyController.lockItem(itemIdKey);
                unlocked = false;
                return false;
            }
        }
        if (unlocked)
        {
            return true;
        }
        if (EconomyController.itemIsUnlocked(itemIdKey))
        {
            unlocked = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for a locked slot whose starting state is info; shouldShowSecretButton applies the
    /// same check for secret.
    /// </summary>
    public bool shouldShowInfoButton()
    {
        if (isUnlocked())
        {
            return false;
        }

        if (defaultState == CarouselItemState.info)
        {
            return true;
        }

        return false;
    }

    public bool shouldShowSecretButton()
    {
        if (isUnlocked())
        {
            return false;
        }
        if (defaultState == CarouselItemState.secret)
        {
            return true;
        }
        return false;
    }

    public virtual void updateHeadDisplay()
    {
        swapper.setFrame( 0 ); // reset animation in case it doesnt match the current state
        if (isUnlocked())
        {
            geometry.BroadcastMessage("activateSecondaryMovement", true, SendMessageOptions.DontRequireReceiver);
            swapper.changeMaterialOnAllFrames(unlockedMaterial);
            if( secondaySwapper != null )
            {
                secondaySwapper.changeMaterialOnAllFrames(unlockedMaterial);
                secondaySwapper.startAnimation();
            }
            if (itemParticleEffect != null)
            {
                itemParticleEffect.Play(true);
            }
            swapper.startAnimation();
        }
        else
        {
            geometry.BroadcastMessage("activateSecondaryMovement", false, SendMessageOptions.DontRequireReceiver);
            // A locked head stays on frame 0 without animating. A secret head turns black and its
            // particles are left as they were. Other locked heads take lockedMaterial and stop
            // their particles.
            if (defaultState == CarouselItemState.secret)
            {
                swapper.changeMaterialOnAllFrames(blackMaterial);
                if( secondaySwapper != null )
                {
                    secondaySwapper.changeMaterialOnAllFrames(blackMaterial);
                }
            }
            else
            {
                swapper.changeMaterialOnAllFrames(lockedMaterial);
                if( secondaySwapper != null )
                {
                    secondaySwapper.changeMaterialOnAllFrames(lockedMaterial);
                }
                if (itemParticleEffect != null)
                {
                    itemParticleEffect.Stop(true);
                }
            }

        }
    }

    public void UpdateHeadPackDisplay()
    {
        // Recolors every swap animation under this slot, inactive ones included, not only the two
        // stored swappers. Locked secret heads get lockedMaterial here, not blackMaterial.
        ModelSwapAnimation[] anims = GetComponentsInChildren<ModelSwapAnimation>(true);
        if (anims.Length > 0)
        {
            foreach (ModelSwapAnimation anim in anims)
            {
                if (isUnlocked())
                {
                    anim.changeMaterialOnAllFrames(unlockedMaterial);
                }
                else
                {
                    anim.changeMaterialOnAllFrames(lockedMaterial);
                }
            }
        }
    }

    public void setInitialRotation()
    {
        CharacterHeadSpinner spinner = geometry.GetComponent<CharacterHeadSpinner>();
        if (spinner != null)
        {
            // 250 matches the starting snap angle in CarouselMoveOnSelect.
            spinner.resetHeadRotation(0, 250);
        }
    }

    public void destroyModels()
    {
        // Without a primary swapper nothing is destroyed, even if a secondary one exists.
        if( swapper == null )
        {
            return;
        }
        swapper.destroyFrames();
        if (secondaySwapper == null)
        {
            return;
        }
        secondaySwapper.destroyFrames();
    }

    public void addModel( GameObject theModel )
    {
        if( swapper == null )
        {
            return;
        }
        // Every model after the first starts inactive, so only the first frame shows until the
        // swapper changes frames. Only the model's root layer is set.
        if( swapper.modelsToSwap.Count > 0 )
        {
            theModel.SetActive( false );
        }
        theModel.layer = gameObject.layer;
        swapper.modelsToSwap.Add( theModel );
    }
}
