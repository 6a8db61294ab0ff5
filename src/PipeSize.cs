/*
 * Scales a pipe segment uniformly so it matches a requested width, then puts it above or below the
 * gap by isUp. It also stretches the collider and sliced sprite so the pipe keeps the same world
 * height. RefreshSize turns the width into a scale factor and hands off to RefreshSizeScale.
 */
using UnityEngine;

/// <summary>
/// 管道的生成大小属性
/// </summary>
public class PipeSize : MonoBehaviour
{
	public bool isUp;
	public Vector2 size;
	public float height;
	public float width;
	public tk2dSlicedSprite image;

	static Vector2 standardSize = new Vector2(1.05f, 7);
	
	private BoxCollider _collider;
	public BoxCollider collider {
		get {
			if (_collider == null) {
				_collider = GetComponent<BoxCollider>();
			}
			return _collider;
		}
	}

	public void RefreshSizeScale(float scale, float scoreHeight) {
		int s = isUp ? 1 : -1;
		transform.localScale = new Vector3(scale, scale, 1);
		// The centre sits half of (gap + standard height) from the parent origin: with scoreHeight
		// 3 and isUp, y = (3 + 7) / 2 = 5, and a lower pipe gets -5.
		transform.localPosition = new Vector3(transform.localPosition.x, (scoreHeight + standardSize.y) * s / 2, transform.localPosition.z);
		// Dividing by scale cancels the transform's scaling, so the world height stays 7: scale 2
		// gives a local height of 3.5.
		float scaled = standardSize.y / scale;
		collider.size = new Vector3(standardSize.x, scaled, collider.size.z);
		image.dimensions = new Vector2(image.dimensions.x, scaled * 100);
	}
	
	// Box
	// size x: 1.05
	// size y: 7
	public void RefreshSize(float width, float scoreHeight) {
		RefreshSizeScale(width / standardSize.x, scoreHeight);
	}
}
