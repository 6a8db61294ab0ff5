using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Lanroro {
  /// <summary>
  /// Sharing, the store page and the developer page, through the APK's share wrapper. A finished share
  /// comes back as OnShareDone with its channel, "weixin" for WeChat.
  /// </summary>
  public class ShareManager : SingletonAuto<ShareManager> {
    static public event Action<String> onShareDone;

    static AndroidJavaClass plugin {
      get { return new AndroidJavaClass("com.lanroro.libs.Share"); }
    }

    public void RateApp() {
      plugin.CallStatic("rateApp", Common.activity);
    }

    public void ShowDeveloperPage() {
      plugin.CallStatic("showDeveloperPage", Common.activity);
    }

    public Boolean CanShareWithWeixin() {
      return plugin.CallStatic<Boolean>("canShareWithWeixin", Common.activity);
    }

    public IEnumerator ShareScreenshot(String message) {
      Application.CaptureScreenshot("screenshot.png");
      // The screenshot is written at the end of the frame.
      yield return null;
      plugin.CallStatic("shareImage", Common.activity, name, Path.Combine(Application.persistentDataPath, "screenshot.png"), message);
    }

    public void ShareWebpageWithWeixin(String title, String description) {
      plugin.CallStatic("shareWebpageWithWeixin", Common.activity, name, title, description);
    }

    void OnShareDone(String channel) {
      if (onShareDone != null) {
        onShareDone(channel);
      }
    }
  }
}
