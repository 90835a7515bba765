/*
 * Fits a quad just inside the camera's far clip plane to cover the view and scrolls its material's
 * texture offset for a moving tiled backdrop. placeAndSize sets the position, scale and tiling. It
 * runs on enable, from OnDrawGizmos in the editor when not playing, and from Update once a
 * material is first found. Update advances the offset by the speeds each frame and wraps each
 * component back within ±1. Because it writes sharedMaterial, every renderer sharing that material
 * is affected.
 */
using UnityEngine;
using Ellavex;

public class BackgroundTileAnimator : MonoBehaviour 
{
    public Camera myCamera;
    public float tiles = 5;
    public float ySpeed = 1;
    public float xSpeed = 0;
    public bool preserveAspect = false;
    public float aspectWidth = 100;
    public float aspectHeight = 200;
    public float farClipOffset = -0.1f;

    Vector2 uvOffset = new Vector2();
    Material mat;

    void OnDrawGizmos()
    {
        if (myCamera != null && myCamera.enabled && !Application.isPlaying)
        {
            mat = GetComponent<Renderer>().sharedMaterial;
            placeAndSize();
        }
    }

    void OnEnable()
    {
        mat = GetComponent<Renderer>().sharedMaterial;
        if (mat != null)
        {
            placeAndSize();
        }
    }

    public void placeAndSize()
    {
		float farClip = myCamera.farClipPlane;
		// farClipOffset is a fraction of the far distance, for example far 1000 with −0.1 gives
		// 900.
		farClip += farClip * farClipOffset;
		
		// A viewport narrower than a tenth of the screen is left unsized.
		if(myCamera.rect.size.x < 0.1f)
		{
			return;
		}

        Vector3 bottomLeft = myCamera.ViewportToWorldPoint(new Vector3(0, 0, farClip));
        Vector3 bottomRight = myCamera.ViewportToWorldPoint(new Vector3(1, 0, farClip));
        Vector3 topRight = myCamera.ViewportToWorldPoint(new Vector3(1, 1, farClip));
        Vector3 ourPosition = new Vector3(0, 0, farClip - .01f);

        transform.localPosition = ourPosition;

        // Despite the names, width is the vertical extent of the view and height the horizontal
        // one, so the scale of (height, width) matches the screen.
        float width = Vector3.Distance(topRight, bottomRight);
        float height = Vector3.Distance(bottomRight, bottomLeft);

        if (preserveAspect)
        {
            if (width > height)
            {
                if (aspectHeight > aspectWidth)
                {
                    // Preserving aspect stretches one axis past the view using
                    // aspectHeight/aspectWidth; only views wider than tall are handled.
                    float newHeight = width * (aspectHeight / aspectWidth);
                    transform.localScale = new Vector3(height, newHeight, 1);
                }
                else
                {
                    float newWidth = height * (aspectWidth / aspectHeight);
                    transform.localScale = new Vector3(newWidth, width, 1);
                }
            }
            else
            {
                // WE SHOULD NEVER BE HERE
            }
        }
        else
        {
            Vector3 transformScale = new Vector3(height, width, 1);
            transform.localScale = transformScale;
        }

        uvOffset = Vector2.zero;
        // Tiles across the texture's x axis in proportion to the view's shape, for example
        // horizontal 9 and vertical 16 with tiles 5 gives 2.8125 by 5.
        float tileY = height / width * tiles;

        mat.mainTextureScale = new Vector2(tileY, tiles);
    }

    // Update is called once per frame
    void Update()
    {
        if (mat == null)
        {
            mat = GetComponent<Renderer>().sharedMaterial;
            if (mat != null)
            {
                placeAndSize();
            }
            else
            {
                return;
            }
        }

        uvOffset.x += xSpeed * Time.deltaTime;
        uvOffset.y += ySpeed * Time.deltaTime;
        mat.mainTextureOffset = uvOffset;

        // Wrapping keeps the offset from growing without bound.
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
