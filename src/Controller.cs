/*
 * Turns left mouse or touch presses into game input. When unlocked a press makes the bird jump;
 * when locked with predie set it hastens the HUD revive. Presses whose ray hits the layer mask are
 * ignored.
 */
using UnityEngine;

// 控制层
public class Controller : Singleton<Controller>
{
	public Bird bird;
	
	public bool locked;	
	public bool predie;
	public LayerMask layer;
	
	private void Update()
	{		
		if(!locked)
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity, layer))
				{
					bird.Jump();	
				}
			}
		}
		else if(predie)
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity, layer))
				{
					HUD.Instance.HasteRevive();
				}
			}
		}
	}

}
