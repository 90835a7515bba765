/*
 * A protective bubble around the player, driven by autogun callbacks. autogunDidStart shows the
 * large collider, makes the player unbreakable and grows the bubble from near zero to full size
 * over half a second. autogunWillStop starts flashing between two materials. autogunDidStop hides
 * the collider, clears unbreakable, and shrinks the bubble before deactivating it. The renderers
 * found under the object at Start receive the material swaps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainsawBubble : MonoBehaviour
{
    public bool flashing;
    public GameObject bigCollider;
    public List<MeshRenderer> renderers = new List<MeshRenderer>();
    public Material flashMaterial;
    public Material normalMaterial;
    public PlayerController thePlayer;

    public void Start()
    {
        bigCollider.SetActive(false);
        findRenderingObjects();
    }

    public void findRenderingObjects()
    {
        // Clearing first lets this be called again without collecting duplicates.
        renderers.Clear();
        var tmpRenderers = transform.GetComponentsInChildren<MeshRenderer>();
        renderers.AddRange(tmpRenderers);
    }

    public void autogunWillStop(float time)
    {
        flashing = true;
        StartCoroutine(flash());
    }

    IEnumerator flash()
    {
        var flipflop = true;
        // The flash material holds for one frame and the normal material for two, and the loop
        // runs while flashing stays true.
        while (flashing)
        {
            if(flipflop)
            {
                setAllMaterials(flashMaterial);
                yield return null;
            }
            else
            {
                setAllMaterials(normalMaterial);
                yield return null;
                yield return null;
            }
            flipflop = !flipflop;
        }
    }

    void setAllMaterials(Material theMaterial)
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].material = theMaterial;
        }
    }

    public void autogunDidStart()
    {
        bigCollider.SetActive(true);
        thePlayer.setUnbreakable(true);
        // The normal material is restored in case an earlier flash left the flash material
        // applied.
        setAllMaterials(normalMaterial);
        MDebug.Log("CHAINSAW START");
        // The bubble starts from a near-zero scale of 0.001 and lerps to full size over 0.5
        // seconds.
        transform.localScale = Vector3.one * .001f;
        AnimationHelper.lerpMe(this, .5f, (lerpValue) =>
        {
            transform.localScale = Vector3.Lerp(Vector3.one * .001f, Vector3.one, lerpValue);
        });
    }

    public void autogunDidStop()
    {
        bigCollider.SetActive(false);
        thePlayer.setUnbreakable(false);
        AnimationHelper.lerpMe(this, .5f, (lerpValue) =>
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * .001f, lerpValue);
        },()=>
        {
            // Deactivation happens only in the completion callback, after the shrink finishes.
            gameObject.SetActive(false);
        });
    }
}
