/*
 * Holds one extra set of model frames for a swap animation, plus a cache of their MeshRenderers
 * that the material and alpha calls work on. prepModels and swapBlocks hide every frame, and
 * prepModels also empties the renderer cache. checkMaterialArray therefore has to run afterwards,
 * or setAlphaOnAllFrames and changeMaterialOnAllFrames reach no renderer.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ModelSwapHolder
{
	public List<GameObject> secondaryModels = new List<GameObject>();
	private List<MeshRenderer> secondaryRenderersToSwap = new List<MeshRenderer>();

	public ModelSwapHolder()
	{

	}

	public void clearFrames()
	{
		secondaryModels.Clear();
	}

	public void destroyFrames()
	{
		for(int i = 0; i < secondaryModels.Count; i++)
		{
            // Outside play mode Unity does not allow Destroy, so the editor path uses
            // DestroyImmediate. In both cases the list is cleared afterwards.
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(secondaryModels[i]);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(secondaryModels[i]);
            }            
        }
        clearFrames();
	}

	public void setAlphaOnAllFrames(float alpha)
    {
        for (int i = 0; i < secondaryRenderersToSwap.Count; i++)
        {
            // This writes to sharedMaterial, which changes the material itself, so every renderer
            // that uses it gets the new alpha.
            secondaryRenderersToSwap[i].sharedMaterial.SetFloat("_AlphaLevel", alpha);
        }
    }

    public void checkMaterialArray()
    {
        // Models without a MeshRenderer are skipped and leave the cache shorter than the model
        // list, so such a set is rebuilt on every call.
        if (secondaryRenderersToSwap.Count == 0 || secondaryRenderersToSwap.Count != secondaryModels.Count)
        {
            secondaryRenderersToSwap.Clear();
            for (int i = 0; i < secondaryModels.Count; i++)
            {
                MeshRenderer currentRender = secondaryModels[i].GetComponent<MeshRenderer>();
                if (currentRender != null)
                {
                    secondaryRenderersToSwap.Add(currentRender);
                }
            }
        }
    }

    public void changeMaterialOnAllFrames(Material theMaterial)
    {
        for (int i = 0; i < secondaryRenderersToSwap.Count; i++)
        {
            secondaryRenderersToSwap[i].sharedMaterial = theMaterial;
        }
    }

	public void prepModels()
	{
		secondaryRenderersToSwap.Clear();
		for(int i = 0; i < secondaryModels.Count; i++)
		{
			secondaryModels[i].SetActive(false);
		}
	}

	public void swapBlocks()
	{
		for(int i = 0; i < secondaryModels.Count; i++)
		{
			secondaryModels[i].SetActive(false);
		}
	}
}
