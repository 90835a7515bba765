/*
 * Plays a transform particle effect whenever the model swap blocks change. It picks the fit-out
 * effect if any ancestor has a PlayerController, and the carousel effect otherwise.
 */
using UnityEngine;

public class MultiModelSwapParticles : MonoBehaviour
{
    private ParticleSystem transformEffect;
    public ParticleSystem fitOutParticle;
    public ParticleSystem carouselOutParticle;

    private bool hasStarted = false;

    private void figureOutWhereIAm()
    {
        for (Transform p = transform.parent; p != null; p = p.parent)
        {
            PlayerController player = p.GetComponent<PlayerController>();
            if (player != null)
            {
                setFitoutParticles();
                return;
            }
        }

        setCarouselParticles();
    }

    private void setFitoutParticles()
    {
        transformEffect = fitOutParticle;
    }

    private void setCarouselParticles()
    {
        transformEffect = carouselOutParticle;
    }

    public void modelSwapBlocksDidChange(bool primaryIsActive)
    {
        if (transformEffect)
        {
            // Stop(true) also stops child systems, and it runs before the effect is chosen again,
            // so the old effect does not keep playing.
            transformEffect.Stop(true);
        }

        // hasStarted stays false, so the effect is chosen again on every message.
        if(hasStarted == false)
        {
            figureOutWhereIAm();
        }

        // Both branches play the same effect, so primaryIsActive does not change the result.
        if(primaryIsActive)
        {
            transformEffect.Play();
        }
        else
        {
            transformEffect.Play();
        }
    }

}
