/*
 * Shows or hides modelsToHide depending on where this object sits. Under a PlayerController it
 * uses hideInFitout; anywhere else, the carousel, it uses hideInCarousel. Start walks the parents
 * once to decide. OnEnable reapplies the stored decision each time the object is enabled.
 */
using UnityEngine;

public class SpecialCharacterHideModel : MonoBehaviour {

	public GameObject[] modelsToHide;
	public bool hideInFitout = false;
	public bool hideInCarousel = false;
	private bool isShipMount = false;

	private void Start () {
		figureOutWhereIAm();
	}
	
	/// <summary>
	/// OnEnable runs before the first Start, when isShipMount is still false. On first enable the
	/// carousel setting therefore applies until Start corrects it.
	/// </summary>
	void OnEnable() {
		reactivate();
	}

	private void reactivate() {
		if (isShipMount) {
			setFitoutModels();
		} else {
			setCarouselModels();
		}
	}

	private void figureOutWhereIAm() {
		Transform nextParent = transform.parent;
		// Every ancestor is checked, not just the direct parent.
		while(nextParent != null) {
			PlayerController pc = nextParent.GetComponent<PlayerController>();
			if (pc != null) {
				isShipMount = true;
				setFitoutModels();
				return;
			}
			nextParent = nextParent.parent;
		}
		isShipMount = false;
		setCarouselModels();
	}

	private void setFitoutModels() {
		if (hideInFitout) {
			for (int i = 0; i < modelsToHide.Length; i++) {
				modelsToHide[i].SetActive(false);
			}
		} else {
			for (int i = 0; i < modelsToHide.Length; i++) {
				modelsToHide[i].SetActive(true);
			}
		}
	}

	private void setCarouselModels() {
		if (hideInCarousel) {
			for (int i = 0; i < modelsToHide.Length; i++) {
				modelsToHide[i].SetActive(false);
			}
		} else {
			for (int i = 0; i < modelsToHide.Length; i++) {
				modelsToHide[i].SetActive(true);
			}
		}
	}
}
