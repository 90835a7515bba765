/*
 * Plays frames from one holder of models at a time and switches to the next holder on a timer.
 * Each cleanup, material and alpha call runs the base version first, then repeats it on every
 * holder. moveToNextFrame drives both parts: it counts the timer down, rotates holders through
 * swapBlocks when the timer runs out, then shows the current frame and advances the frame index.
 */
using UnityEngine;
using System.Collections.Generic;

//has more ModelSwapAnimations on it, that it cycles through in order

public class MultiModelSwapAnimation : ModelSwapAnimation
{
    public List<ModelSwapHolder> secondaryModelHolders = new List<ModelSwapHolder>();
    private int secondaryModelHolderIndex = 0;
	public float timeBetweenBlocks = 2;
	private float swapCountdown = 0;

	public override void clearFrames()
	{
		base.clearFrames();
		
		for(int i = 0; i <secondaryModelHolders.Count; i++)
		{
			secondaryModelHolders[i].clearFrames();
		}
	}

    public override void destroyFrames()
    {
        base.destroyFrames();
        for (int i = 0; i < secondaryModelHolders.Count; i++)
        {            
			secondaryModelHolders[i].destroyFrames();
        }
    }

    public override void setAlphaOnAllFrames(float alpha)
    {
        base.setAlphaOnAllFrames(alpha);
        for (int i = 0; i < secondaryModelHolders.Count; i++)
        {
			secondaryModelHolders[i].setAlphaOnAllFrames(alpha);
        }
    }

    public override void checkMaterialArray()
    {
        base.checkMaterialArray();

        for (int i = 0; i < secondaryModelHolders.Count; i++)
        {
			secondaryModelHolders[i].checkMaterialArray();
        }
    }

    public override void changeMaterialOnAllFrames(Material theMaterial)
    {
        base.changeMaterialOnAllFrames(theMaterial);
        for (int i = 0; i < secondaryModelHolders.Count; i++)
        {
			secondaryModelHolders[i].changeMaterialOnAllFrames(theMaterial);
        }
    }

	public override void prepModels()
	{
		base.prepModels();
		
		// The timer restarts at the full block length each time the models are prepared.
		swapCountdown = timeBetweenBlocks;
		
		for(int i = 0; i < secondaryModelHolders.Count; i++)
		{
			secondaryModelHolders[i].prepModels();
		}
	}

    public override void setFrame(int index)
    {
        if(secondaryModelHolders.Count == 0)
		{
			return;
		}
		
		// swapBlocks wraps this index back to 0, so it stays inside the holder list.
		ModelSwapHolder currentHolder = secondaryModelHolders[secondaryModelHolderIndex];
		
		// An index past the end of this holder leaves whatever frame is shown untouched.
		if(index >= currentHolder.secondaryModels.Count)
		{
			return;
		}
		
		
        // Hiding the previous frame keeps only one frame visible at a time.
        if (currentFrame != null)
        {
            currentFrame.SetActive(false);
        }

        currentFrame = currentHolder.secondaryModels[index];
        currentFrame.SetActive(true);

        //play sound frame changed
        if (frameChangeSoundEvent != SoundEventIDs.none)
        {
            SoundController.playSoundEvent(frameChangeSoundEvent);
        }
    }

	/// <summary>
	/// Left empty, so jumping straight to a frame does nothing here; frames change only through
	/// moveToNextFrame.
	/// </summary>
	public override void moveToFrame(int index)
	{
	}

    public override void moveToNextFrame()
    {
		// Each call counts as one animation frame of 1/fps seconds. For example, with fps 10 and
		// timeBetweenBlocks 2, the blocks swap after 20 calls.
		swapCountdown -= 1.0f/fps;
		if(swapCountdown <= 0)
		{
			swapBlocks();
			swapCountdown = timeBetweenBlocks;
		}
		
		if(secondaryModelHolders.Count == 0)
		{
			return;
		}
		
		setFrame(frameIndex);
        frameIndex++;

		int currentLength = secondaryModelHolders[secondaryModelHolderIndex].secondaryModels.Count;
		if(loops && frameIndex >= currentLength) { frameIndex = 0; }	
		// For a non-looping holder, frameIndex stays past the end, so later setFrame calls return
		// early until the next swap resets it to 0.
		if(!loops && frameIndex >= currentLength) { currentFrame.SetActive(false); }
		
    }
	
	private void swapBlocks()
	{
		// This hides the frames of every holder, not only the current one, so nothing from the old
		// block stays visible.
		int numberOfSwapBlocks = secondaryModelHolders.Count;
		for(int i = 0; i < numberOfSwapBlocks; i++)
		{
			secondaryModelHolders[i].swapBlocks();
		}
		
		secondaryModelHolderIndex++;
		if(secondaryModelHolderIndex >= numberOfSwapBlocks)
		{
			secondaryModelHolderIndex = 0;
		}
		
		frameIndex = 0;
		// This notifies other components on the same GameObject, such as MultiModelSwapParticles.
		// DontRequireReceiver avoids an error when none of them listens.
		this.SendMessage("modelSwapBlocksDidChange", false, SendMessageOptions.DontRequireReceiver);
	}
	
	
}
