/*
 * Holds one named frame sequence and its playback rate, as built by the animationConfig command.
 */
using System;
using System.Collections.Generic;
using Ellavex;

public class AnimationInfo
{
	public String animID;
	public float fps = 8;

	List<string> frames = new List<string>();

	public AnimationInfo(string newID, float theFps, List<string> theFrames)
	{
		animID = newID;
		frames.AddRange(theFrames);
		fps = theFps;
	}

	/// <summary>
	/// An index past the end falls back to the first frame, so with three frames index 5 returns
	/// frame 0.
	/// </summary>
	public string frame(int index)
	{
		if (index >= frames.Count)
		{
			return frames[0];
		}
		return frames[index];
	}

	public override string ToString()
	{
		return "{fps:" + fps + "} " + SystemHelper.listToString(frames);
	}

}
