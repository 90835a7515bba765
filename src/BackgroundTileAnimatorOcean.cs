/*
 * Scrolls the renderer's shared material texture offset every frame. The vertical speed is
 * switched by notifications: fitOutySpeed after a game-restart notification and ySpeed after the
 * first player input. Until either arrives, currentYSpeed is 0, so only xSpeed moves the texture.
 * placeAndSize only moves the object to scenePosition.
 */
using UnityEngine;
using Ellavex;

public class BackgroundTileAnimatorOcean : MonoBehaviour 
{
    public Camera myCamera;
    public float tiles = 5;
    public float ySpeed = 1;
    public float fitOutySpeed = -0.05f;
    public float xSpeed = 0;
    public Vector3 scenePosition;

    Vector2 uvOffset = new Vector2();
    Material mat;
    /// <summary>
    /// Starts at 0 and changes only through the two notification handlers.
    /// </summary>
    float currentYSpeed;

    // Use this for initialization
    void Start()
    {
        NotificationServer.instance.addObserver(this.gameObject, "GameShouldRestartNotification", GameShouldRestartNotification);
        NotificationServer.instance.addObserver(this.gameObject, "FirstPlayerInputNotification", FirstPlayerInputNotification);
    }

    void OnDrawGizmos()
    {
        if (myCamera != null && myCamera.enabled && !Application.isPlaying)
        {
            mat = GetComponent<Renderer>().sharedMaterial;
        }
    }

    void OnEnable()
    {
        // Caches the material before the first Update, which uses it without a null check.
        mat = GetComponent<Renderer>().sharedMaterial;
    }

    public void GameShouldRestartNotification()
    {
        currentYSpeed = fitOutySpeed;
    }

    public void FirstPlayerInputNotification()
    {
        currentYSpeed = ySpeed;
    }

    public void placeAndSize()
    {
        transform.localPosition = scenePosition;
    }

    // Update is called once per frame
    void Update()
    {
        uvOffset.x += xSpeed * Time.deltaTime;
        uvOffset.y += currentYSpeed * Time.deltaTime;
        mat.mainTextureOffset = uvOffset;

        // Each component is wrapped back within ±1 after it is applied.
        if (uvOffset.y > 1)
        {
            uvOffset.y -= 1;
        }

        if (uvOffset.y < -1)
        {
            uvOffset.y += 1;
        }

        if (uvOffset.x > 1)
        {
            uvOffset.x -= 1;
        }

        if (uvOffset.x < -1)
        {
            uvOffset.x += 1;
        }
    }
}
