/*
 * Sets the global time scale once at start, so the whole game runs slower while capturing (0.1
 * runs at a tenth of normal speed).
 */
using UnityEngine;

public class SetTimeScale : MonoBehaviour
{
    public float timeScaleForCapture = 0.1f;

    private void Start()
    {
        Time.timeScale = this.timeScaleForCapture;
    }
}
