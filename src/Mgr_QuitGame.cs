using UnityEngine;
using System;

/// <summary>
/// The back key raises onPreQuit when something listens (a pay SDK's exit, which then quits), and
/// otherwise quits.
/// </summary>
public class Mgr_QuitGame : MonoBehaviour
{
	public static event Action onPreQuit;

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(onPreQuit != null)
			{
				onPreQuit();
			}
			else
			{
				Application.Quit();
			}
		}
	}
}
