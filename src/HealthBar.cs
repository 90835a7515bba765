/*
 * Lays out the child sprites as a row of shield ticks centred on the parent, with one active child
 * per shield unit, and tints them by shield level. In the editor, the gizmo pass previews the
 * layout in the danger colour. At runtime, Update re-lays and recolours every frame.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {

	public Health healthToShow;
	public float tickWidth = 0.034f;
	public Color healthyColor = Color.green;
	public Color unhealthyColor = Color.yellow;
	public Color dangerColor = Color.red;


	void OnDrawGizmos() {

		if (Application.isPlaying) {
			return;
		}


		if (healthToShow != null) {
			arrangeKids(healthToShow.shield, dangerColor);
		}
	}


	public void arrangeKids(float shieldStrength, Color theColor) {

		// width of total is (shieldstrength-1) times tickWidth
		float totalWidth = (shieldStrength-1) * tickWidth;
		// Ticks sit tickWidth apart around zero: with shield 3 and tickWidth 0.034, the total
		// width is 0.068, so ticks land at x = -0.034, 0 and 0.034.
		Vector3 startPos = Vector3.zero;
		startPos.x -= totalWidth/2.0f;



		for (int i = 0; i < transform.childCount; i++) {

			// A fractional shield rounds up: 2.5 activates children 0, 1 and 2, since 2 < 2.5.
			if (i < shieldStrength) {

				transform.GetChild(i).localPosition = startPos;
				transform.GetChild(i).gameObject.SetActive(true);

				startPos.x += tickWidth;

				transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color = theColor;
			}
			else {
				transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		Color goodColor = healthyColor;
		// The checks run in order, so a shield below 2 ends red, 2 up to 3 ends yellow, and 3 or
		// more stays green.
		if (healthToShow.shield < 3) {
			goodColor = unhealthyColor;
		}
		if (healthToShow.shield < 2) {
			goodColor = dangerColor;
		}

		arrangeKids(healthToShow.shield, goodColor);
	}
}
