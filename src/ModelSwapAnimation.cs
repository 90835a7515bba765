/*
 * Shows a list of models one at a time by activating one and deactivating the one shown before,
 * driven by a coroutine that startAnimation begins. frameIndex holds the next frame to show and
 * currentFrame the one showing; setFrame does the swap and plays the frame sound. prepModels makes
 * only the first model visible and resets the index. renderersToSwap caches the models'
 * MeshRenderers, is rebuilt when needed, and serves the material and alpha changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stop-motion animation: shows one model of modelsToSwap at a time, moving on fps times a
/// second.
/// </summary>
public class ModelSwapAnimation : MonoBehaviour
{
	public List<GameObject> modelsToSwap = new List<GameObject> ();
	public float fps = 10f;
	public bool loops = true;
	public SoundEventType frameChangeSoundEvent = SoundEventIDs.none;

	protected GameObject currentFrame;
	protected int frameIndex;

	private List<MeshRenderer> renderersToSwap = new List<MeshRenderer> ();
	private Coroutine animationRoutine;

	public void startAnimation ()
	{
		// Stopping first keeps two coroutines from advancing frames at once.
		stopAnimation ();
		// StartCoroutine cannot run on an inactive object, so nothing starts then.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		frameIndex = 0;
		animationRoutine = StartCoroutine (animate ());
	}

	public void stopAnimation ()
	{
		if (animationRoutine != null) {
			StopCoroutine (animationRoutine);
		}
		animationRoutine = null;
	}

	IEnumerator animate ()
	{
		while (true) {
			moveToNextFrame ();
			// The first frame is still shown; at fps zero or below the loop ends instead of
			// dividing by zero. At fps 10 each frame lasts 0.1 seconds.
			if (fps <= 0f) {
				yield break;
			}
			yield return new WaitForSeconds (1f / fps);
		}
	}

	public virtual void clearFrames ()
	{
		modelsToSwap.Clear ();
		renderersToSwap.Clear ();
		currentFrame = null;
	}

	/// <summary>
	/// Destroy only works in play mode, so edit mode uses DestroyImmediate.
	/// </summary>
	public virtual void destroyFrames ()
	{
		for (int i = 0; i < modelsToSwap.Count; i++) {
			if (Application.isPlaying) {
				Destroy (modelsToSwap [i]);
			} else {
				DestroyImmediate (modelsToSwap [i]);
			}
		}
		clearFrames ();
	}

	public virtual void setAlphaOnAllFrames (float alpha)
	{
		checkMaterialArray ();
		for (int i = 0; i < renderersToSwap.Count; i++) {
			// sharedMaterial is edited, so the alpha also reaches every other object using that
			// material.
			renderersToSwap [i].sharedMaterial.SetFloat ("_AlphaLevel", alpha);
		}
	}

	public virtual void checkMaterialArray ()
	{
		// Models without a MeshRenderer are skipped, so the counts then stay unequal and the cache
		// is rebuilt on every call.
		if (renderersToSwap.Count == 0 || renderersToSwap.Count != modelsToSwap.Count) {
			renderersToSwap.Clear ();
			for (int i = 0; i < modelsToSwap.Count; i++) {
				MeshRenderer currentRender = modelsToSwap [i].GetComponent<MeshRenderer> ();
				if (currentRender != null) {
					renderersToSwap.Add (currentRender);
				}
			}
		}
	}

	public virtual void changeMaterialOnAllFrames (Material theMaterial)
	{
		checkMaterialArray ();
		for (int i = 0; i < renderersToSwap.Count; i++) {
			renderersToSwap [i].sharedMaterial = theMaterial;
		}
	}

	public Material getFirstMaterial ()
	{
		checkMaterialArray ();
		if (renderersToSwap.Count == 0) {
			return null;
		}
		return renderersToSwap [0].sharedMaterial;
	}

	/// <summary>
	/// Only the first model stays visible.
	/// </summary>
	public virtual void prepModels ()
	{
		// Clearing makes the next checkMaterialArray rebuild the renderer cache.
		renderersToSwap.Clear ();
		for (int i = 0; i < modelsToSwap.Count; i++) {
			modelsToSwap [i].SetActive (i == 0);
		}
		currentFrame = modelsToSwap.Count > 0 ? modelsToSwap [0] : null;
		frameIndex = 0;
	}

	public virtual void setFrame (int index)
	{
		// Out-of-range indices are ignored and the current frame stays shown.
		if (index < 0 || index >= modelsToSwap.Count) {
			return;
		}
		if (currentFrame != null) {
			currentFrame.SetActive (false);
		}
		currentFrame = modelsToSwap [index];
		currentFrame.SetActive (true);
		if (frameChangeSoundEvent != SoundEventIDs.none) {
			SoundController.playSoundEvent (frameChangeSoundEvent);
		}
	}

	public virtual void moveToFrame (int index)
	{
		// moveToNextFrame shows frameIndex before advancing, so its next call shows this same
		// frame again.
		frameIndex = index;
		setFrame (index);
	}

	/// <summary>
	/// Without loops the last frame is hidden at the end and the animation stays there.
	/// </summary>
	public virtual void moveToNextFrame ()
	{
		if (modelsToSwap.Count == 0) {
			return;
		}
		// With three models and loops, frameIndex runs 0, 1, 2 and wraps to 0; without loops it
		// reaches 3, the last model is hidden, and later calls pass 3 to setFrame, which ignores
		// it.
		setFrame (frameIndex);
		frameIndex++;
		if (loops && frameIndex >= modelsToSwap.Count) {
			frameIndex = 0;
		}
		if (!loops && frameIndex >= modelsToSwap.Count && currentFrame != null) {
			currentFrame.SetActive (false);
		}
	}
}
