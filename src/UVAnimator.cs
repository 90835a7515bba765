/*
 * Scrolls the renderer material's main texture offset each frame by xSpeed and ySpeed per second.
 * Each axis wraps by one once it passes plus or minus 1, which keeps the stored offset small.
 */
using UnityEngine;


public class UVAnimator : MonoBehaviour
{
	public float xSpeed;
	public float tiles = 20f;
	public float ySpeed = 1f;
	private Vector2 uvOffset;

	private void Start()
	{
	}

	private void Update()
	{
		this.uvOffset.x = this.uvOffset.x + this.xSpeed * Time.deltaTime;
		this.uvOffset.y = this.uvOffset.y + this.ySpeed * Time.deltaTime;
		base.GetComponent<Renderer>().material.mainTextureOffset = this.uvOffset;
		if (this.uvOffset.y > 1f)
		{
			this.uvOffset.y -= 1f;
		}
		if (this.uvOffset.y < -1f)
		{
			this.uvOffset.y += 1f;
		}
		if (this.uvOffset.x > 1f)
		{
			this.uvOffset.x -= 1f;
		}
		if (this.uvOffset.x < -1f)
		{
			this.uvOffset.x += 1f;
		}
	}
}
