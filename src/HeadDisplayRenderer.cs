/*
 * Shows a single head or slot item on its own camera, rendered into a square RenderTexture. Start
 * creates the texture from the configured size and hides both mounts. activateHead and
 * activateStarterPackDisplay each clear both mounts, then switch the camera and one mount
 * together. loadupHead and loadupItem replace whatever sits under geoMount, place the new model at
 * its origin, and turn the mount to 255 degrees about Y.
 */
using UnityEngine;
using Ellavex;

public class HeadDisplayRenderer : MonoBehaviour
{
	public Camera headCam;
	public RenderTexture headSpinTexture;
	public GameObject headPrefab;
	public Material defaultMaterial;
    public GameObject starterPackMount;
	public Transform geoMount;
    public string displayedHeadID;
    public int renderTextureWidth = 256;
    public int renderTextureHeight = 256;

	void Start ()
	{
		// Uses a 16-bit depth buffer. The camera aspect is forced to 1 whatever width and height
		// are set.
		headSpinTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, 16, RenderTextureFormat.ARGB32);
		headCam.targetTexture = headSpinTexture;
		headCam.aspect = 1f;
        clearAllObjects();
	}

    public void clearAllObjects() {
        starterPackMount.SetActive(false);
        geoMount.gameObject.SetActive(false);
    }

    public void activateStarterPackDisplay(bool doActivate) {
        clearAllObjects();
        headCam.enabled = doActivate;
        starterPackMount.SetActive(doActivate);
    }

    public void activateHead(bool doActivate) {
        clearAllObjects();
        headCam.enabled = doActivate;
        geoMount.gameObject.SetActive(doActivate);
    }

	public void loadupHead( string itemID) {
        displayedHeadID = itemID;
		geoMount.DestroyChildren();

        GameObject headGO = ObjectFactory.instance.pooledObject (displayedHeadID);
		// SetParent keeps world rotation by default. Zeroing the mount first makes the head's
		// world rotation become its local rotation, and the later 255-degree turn carries it
		// along.
		geoMount.transform.localEulerAngles = new Vector3 (0, 0, 0);
		headGO.transform.SetParent (geoMount);	
		headGO.transform.localPosition = Vector3.zero;
		headGO.transform.localScale = Vector3.one;
		geoMount.transform.localEulerAngles = new Vector3 (0, 255, 0);
	
		// The pooled head must carry a ModelSwapAnimation; every frame is given defaultMaterial
		// before the animation starts.
		var modelSwap = headGO.GetComponent<ModelSwapAnimation>();
		modelSwap.changeMaterialOnAllFrames (defaultMaterial);
		modelSwap.prepModels();
		modelSwap.startAnimation ();
	}


    /// <summary>
    /// Returns false when there is no SlotItemController or it has no geometry for the ID. geoMount
    /// is emptied and displayedHeadID updated in every case.
    /// </summary>
    public bool loadupItem(string itemID) {
        displayedHeadID = itemID;
        geoMount.DestroyChildren();

        var slotItemController = GameObject.FindObjectOfType <SlotItemController>();
		if (slotItemController != null)
		{
			var geoForItem = slotItemController.grabGeoForID(itemID);
			if (geoForItem != null)
			{
				var item = GameObject.Instantiate<GameObject>(geoForItem);
				item.SetActive(true);
				geoMount.transform.localEulerAngles = new Vector3(0,0,0);
				item.transform.SetParent(geoMount);
				// Items sit 0.05 units above the mount; one specific item ID is shown at half
				// scale.
				item.transform.localPosition = new Vector3(0 ,0.05f, 0);
				item.transform.localScale = Vector3.one;
				if (itemID == "item_tom_cruze_missile") {
					item.transform.localScale = new Vector3 (.5f, .5f, .5f);
				}
				geoMount.transform.localEulerAngles = new Vector3(0,255,0);


				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			MDebug.LogBlue ("Well, we have no SlotItemController");
			return false;
		}
	}
}
