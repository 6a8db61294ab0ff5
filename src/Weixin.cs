/*
 * Hides the share button when WeChat sharing is not possible. It also shows the HUD reward marker
 * only while the reward is due, and does both checks in Start and on each later enable. After a
 * share on the "weixin" channel it hides itself.
 */
using UnityEngine;
using Lanroro;

public class Weixin : MonoBehaviour
{
	bool mStarted = false;

	void Start() {
		mStarted = true;

		if (!SingletonAuto<ShareManager>.Instance.CanShareWithWeixin()) {
			gameObject.SetActive(false);
		}

		Singleton<HUD>.Instance.weixinReward.gameObject.SetActive(Singleton<HUD>.Instance.ShouldWeiXinReward());

		ShareManager.onShareDone += delegate (string channel) {
			if (channel == "weixin") {
				gameObject.SetActive(false);
			}
		};
	}
	
	void OnEnable() {
		// The first OnEnable comes before Start, which does the same checks itself.
		if (!mStarted)
			return;
		if (!SingletonAuto<ShareManager>.Instance.CanShareWithWeixin()) {
			gameObject.SetActive(false);
		}
		Singleton<HUD>.Instance.weixinReward.gameObject.SetActive(Singleton<HUD>.Instance.ShouldWeiXinReward());	
	}
}
