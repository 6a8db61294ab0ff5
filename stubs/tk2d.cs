// Stand-in for 2D Toolkit, the renderer: sprites, sliced sprites, animators and text meshes keep what
// they are given. A text mesh prints its object's name and its new text when the text changes.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour {
  public Color color = Color.white;
  public string spriteName;
  public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite {
  public Vector2 dimensions;
}

public class tk2dAnimatedSprite : tk2dSprite {
  public string clipName;
  public void Play(string name) { clipName = name; }
}

public class tk2dSpriteAnimator : MonoBehaviour {
  public string clipName;
  public bool isPlaying;
  public void Play(string name) {
    clipName = name;
    isPlaying = true;
  }
  public void Stop() { isPlaying = false; }
  public void StopAndResetFrame() { isPlaying = false; }
}

public class tk2dTextMesh : MonoBehaviour {
  string _text = "";
  public Color color = Color.white;
  public string text {
    get { return _text; }
    set {
      if (value == _text) return;
      _text = value;
      Debug.Log("[" + name + "] " + value);
    }
  }
}
