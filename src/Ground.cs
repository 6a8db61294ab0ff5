/*
 * Scrolls the ground texture horizontally to show movement. Its cycle length comes from the
 * ground's width and PipeManager's speed, and arrow sets the direction.
 */
using UnityEngine;

public class Ground : MonoBehaviour 
{
	public PipeManager pm;
	public float duration = 60;
	public int arrow = 1;

	private float elapsed;
	// Use this for initialization
	void Start () 
	{
		// duration = scaleX / moveVelocity / 10; for example width 20 at speed 1 gives a 2 s
		// cycle.
		duration = transform.localScale.x / pm.moveVelocity / 10f;	
	}

	void OnEnable()
	{
		elapsed = 0;
	}

	// Update is called once per frame
	void Update () 
	{
		elapsed += Time.smoothDeltaTime;
		renderer.material.SetTextureOffset("_MainTex", new Vector2(arrow * elapsed / duration, 0f));
		// Subtracting one cycle keeps the offset between 0 and 1 with no visible jump on a
		// repeating texture, and stops elapsed from growing without bound.
		if(elapsed > duration)
		{
			elapsed -= duration;
		}
	}
}
