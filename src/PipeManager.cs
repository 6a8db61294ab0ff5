using UnityEngine;

/// <summary>
/// Scrolls the pipe pairs and the grounds. A pair that leaves on the left comes back behind the last
/// one at a new height, and now and then it brings the food.
/// </summary>
public class PipeManager : Singleton<PipeManager>
{
	public Transform[] pipes;
	public Ground[] grounds;
	public GameObject food;
	public float moveVelocity;
	public float pipeWidth;
	public float gap;
	public float space;
	public float startX;
	public float leftX;
	public float minY;
	public float maxY;
	public int foodInterval;
	public bool runPipe;
	public bool isFoodExist;

	private int pipeCount;

	public bool runGround
	{
		set
		{
			foreach(var ground in grounds)
			{
				ground.enabled = value;
			}
		}
		get
		{
			return grounds[0].enabled;
		}
	}

	void Awake()
	{
		foreach(var pipe in GetComponentsInChildren<PipeSize>(true))
		{
			pipe.RefreshSize(pipeWidth, gap);
		}
	}

	void Update()
	{
		if(!runPipe)
		{
			return;
		}
		foreach(var pipe in pipes)
		{
			pipe.localPosition += Vector3.left * moveVelocity * Time.smoothDeltaTime;
			if(pipe.localPosition.x < leftX)
			{
				PlacePipe(pipe, pipe.localPosition.x + space * pipes.Length);
				if(!isFoodExist && ++pipeCount % foodInterval == 0)
				{
					food.transform.parent = pipe;
					food.transform.localPosition = Vector3.zero;
					food.SetActive(true);
					isFoodExist = true;
				}
			}
		}
	}

	void PlacePipe(Transform pipe, float x)
	{
		pipe.localPosition = new Vector3(x, Random.Range(minY, maxY), pipe.localPosition.z);
	}

	public void NewGame()
	{
		PipeClear();
		food.SetActive(false);
		isFoodExist = false;
	}

	/// <summary>
	/// Puts every pair back off-screen to the right, in order.
	/// </summary>
	public void PipeClear()
	{
		for(int i = 0; i < pipes.Length; i++)
		{
			PlacePipe(pipes[i], startX + space * i);
		}
	}
}
