/*
 * Samples the first touch, or the held left mouse button, each frame. The samples are thinned by
 * frame count before the player's finger state is checked.
 */
using UnityEngine;

public class HeatmapTouchCollector : MonoBehaviour
{

		public PlayerController player;
		[Range (1, 60)]
		public int heatmapInputCaptureRate = 1;

		void bootstrap ()
		{
				// Check to see if we disable heatmap anayltics
				if (!EnvironmentController.boolForKey ("heatmapAnalytics")) {
						// Destroys the whole GameObject, not just this component, when heatmap
						// analytics are switched off.
						Destroy (this.gameObject); 
				}
		}
	
		void Update ()
		{

				if (Input.touchCount > 0) {
					collectInput(Input.GetTouch(0).position);
				}else if (Input.GetMouseButton(0)) {
					collectInput(Input.mousePosition);
				}
		}

		void collectInput (Vector2 thePoint)
		{
				// A rate of 1 samples every frame, and a rate of 10 samples every tenth frame. The
				// Range attribute keeps inspector values between 1 and 60, which avoids a modulo
				// by zero there.
				if (Time.frameCount % heatmapInputCaptureRate == 0) {
						if (player.fingerIsDown) {
						}
				}
				
		}

}
