// Stand-in for HOTween (Holoville.HOTween): tweens a named field or property (float, Vector3, Color)
// of any object, linearly, over the frames the engine runs; Shake wobbles it and puts it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
  public class TweenParms {
    internal List<Tuple<string, object, bool>> props = new List<Tuple<string, object, bool>>();
    public TweenParms Prop(string propName, object endVal, bool isRelative = false) {
      props.Add(Tuple.Create(propName, endVal, isRelative));
      return this;
    }
  }

  public class Tweener {
    internal object target;
    internal float duration, elapsed, amplitude, period;
    internal bool playing = true, shake;
    internal TweenParms parms;
    object[] from;
    public bool isComplete;

    internal void Advance(float dt) {
      if (from == null) from = parms.props.Select(p => Get(p.Item1)).ToArray();
      elapsed = Math.Min(elapsed + dt, duration);
      float t = duration > 0f ? elapsed / duration : 1f;
      for (int i = 0; i < from.Length; i++) {
        var p = parms.props[i];
        if (shake) {
          float wave = elapsed < duration ? amplitude * (1f - t) * Mathf.Sin(2f * Mathf.PI * elapsed / period) : 0f;
          Set(p.Item1, (Vector3)from[i] + (Vector3)p.Item2 * wave);
        } else {
          var to = p.Item3 ? (object)((Vector3)from[i] + (Vector3)p.Item2) : p.Item2;
          Set(p.Item1, Lerp(from[i], to, t));
        }
      }
      isComplete = elapsed >= duration;
    }

    static object Lerp(object a, object b, float t) {
      if (a is float) return (float)a + ((float)b - (float)a) * t;
      if (a is Color) return Color.Lerp((Color)a, (Color)b, t);
      return Vector3.Lerp((Vector3)a, (Vector3)b, t);
    }

    object Get(string name) {
      var prop = target.GetType().GetProperty(name);
      return prop != null ? prop.GetValue(target) : target.GetType().GetField(name).GetValue(target);
    }

    void Set(string name, object value) {
      var prop = target.GetType().GetProperty(name);
      if (prop != null) prop.SetValue(target, value);
      else target.GetType().GetField(name).SetValue(target, value);
    }

    public IEnumerator WaitForCompletion() {
      while (!isComplete) yield return null;
    }
  }

  public class Sequence {
    List<Tuple<float, Tweener>> items = new List<Tuple<float, Tweener>>();
    float elapsed;
    bool playing;
    public bool isComplete;

    public void Insert(float time, Tweener tween) {
      tween.playing = false;
      items.Add(Tuple.Create(time, tween));
    }

    public void Play() {
      playing = true;
      HOTween.sequences.Add(this);
    }

    internal void Advance(float dt) {
      if (!playing) return;
      elapsed += dt;
      foreach (var item in items) {
        if (elapsed > item.Item1 && !item.Item2.isComplete) item.Item2.Advance(Math.Min(dt, elapsed - item.Item1));
      }
      isComplete = items.All(i => i.Item2.isComplete);
    }

    public IEnumerator WaitForCompletion() {
      while (!isComplete) yield return null;
    }
  }

  public class HOTweenComponent : MonoBehaviour {
    void Update() {
      foreach (var tween in HOTween.tweens.ToArray()) {
        if (tween.playing) tween.Advance(Time.deltaTime);
      }
      foreach (var sequence in HOTween.sequences.ToArray()) sequence.Advance(Time.deltaTime);
      HOTween.tweens.RemoveAll(t => t.isComplete);
      HOTween.sequences.RemoveAll(s => s.isComplete);
    }
  }

  public static class HOTween {
    internal static List<Tweener> tweens = new List<Tweener>();
    internal static List<Sequence> sequences = new List<Sequence>();
    static HOTweenComponent runner;

    /// <summary>
    /// All three arguments are ignored and the runner object is always kept across level loads,
    /// whereas in HOTween itself permanentInstance decides whether it is kept.
    /// </summary>
    public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowEditorPlay) { Run(); }
    /// <summary>
    /// Does nothing in this stub, so tweens of the same property on the same target all keep
    /// running; HOTween's overwrite manager would stop the older one.
    /// </summary>
    public static void EnableOverwriteManager(bool logWarnings) { }

    public static Tweener To(object target, float duration, TweenParms parms) {
      return Add(new Tweener { target = target, duration = duration, parms = parms });
    }

    public static Tweener Shake(object target, float duration, TweenParms parms, float amplitude, float period) {
      return Add(new Tweener { target = target, duration = duration, parms = parms, amplitude = amplitude, period = period, shake = true });
    }

    static Tweener Add(Tweener tween) {
      Run();
      tweens.Add(tween);
      return tween;
    }

    static void Run() {
      if (runner != null) return;
      var go = new GameObject("HOTween");
      GameObject.DontDestroyOnLoad(go);
      runner = go.AddComponent<HOTweenComponent>();
    }
  }
}
