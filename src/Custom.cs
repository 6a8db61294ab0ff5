/*
 * Coroutine helpers that fade every tk2d sprite or text mesh under a parent to transparent, then
 * deactivate the parent and restore full alpha so it is opaque when shown again. FadeOutSprite
 * runs all fades in one HOTween Sequence and waits for it through HUD's coroutine runner; it can
 * also hide box-collider objects during the fade. FadeOutText starts separate tweens and waits a
 * fixed time instead.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public static class Custom
{
	public static IEnumerator FadeOutSprite(GameObject objectParent, float fadeOutTime, bool outActive = false, bool boxColliderDisable = false)
	{
		tk2dBaseSprite[] tArray = objectParent.GetComponentsInChildren<tk2dBaseSprite>();
		Sequence seq = new Sequence ();
		foreach (var item in tArray) 
		{
			var c = new Color (item.color.r, item.color.g, item.color.b, 0);
			seq.Insert (0f, HOTween.To(item, fadeOutTime, new TweenParms ().Prop ("color", c)));
		}
		BoxCollider[] bArray = null;
		if(boxColliderDisable)
		{
			bArray = objectParent.GetComponentsInChildren<BoxCollider>();
			foreach(var item in bArray)
			{
				// Whole collider GameObjects are deactivated, not just the colliders, and the
				// second loop reactivates them after the fade.
				item.gameObject.SetActive(false);
			}
		}
		seq.Play();
		yield return HUD.Instance.StartCoroutine(seq.WaitForCompletion());
	
		// Alpha is restored only after the parent's active state is set, so an object that ends up
		// deactivated has its reset hidden.
		objectParent.SetActive (outActive);
		foreach (var item in tArray) 
		{
			item.color = new Color (item.color.r, item.color.g, item.color.b, 1f);
		}
		if(boxColliderDisable)
		{
			foreach(var item in bArray)
			{
				item.gameObject.SetActive(true);
			}
		}
	}

	public static IEnumerator FadeOutText(GameObject objectParent, float fadeOutTime)
	{
		tk2dTextMesh[] tArray = objectParent.GetComponentsInChildren<tk2dTextMesh>();
		foreach (var item in tArray) 
		{
			var c = new Color (item.color.r, item.color.g, item.color.b, 0);
			HOTween.To (item, fadeOutTime, new TweenParms ().Prop ("color", c));
		}
		
		yield return new WaitForSeconds(fadeOutTime);
		objectParent.SetActive (false);
		foreach (var item in tArray) 
		{
			item.color = new Color (item.color.r, item.color.g, item.color.b, 1f);
		}
	}
}
