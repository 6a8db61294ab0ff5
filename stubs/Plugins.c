/* Stand-in for the native plugins: libsfunityoffline (the Snowfish pay SDK that EPay binds) and the
   iOS plugin behind [DllImport("__Internal")] (ChartBoost and the App Store, for iOSWrapper). Answers go
   back through the engine's UnitySendMessage. Pay and purchase answer unpaid; only a test sets store_pays. */
#include <stdio.h>
#include <string.h>

typedef void (*send_message)(const char *obj, const char *method, const char *message);
static send_message UnitySendMessage;
static char ad_target[256];
static int interstitial_cached, more_games_cached;
int store_pays = 0;

void SetUnitySendMessage(send_message fn) { UnitySendMessage = fn; }

static void say(const char *what, const char *detail) {
  printf("[native] %s %s\n", what, detail);
  fflush(stdout);
}

void onInit_listener(void *context, const char *obj, const char *listener) {
  say("sfunityoffline init for", obj);
  UnitySendMessage(obj, listener, "");
}
int isMusicEnabled(void *context) { return 1; }
void pay(void *context, const char *id, const char *obj, const char *method) {
  say("sfunityoffline pay", id);
  UnitySendMessage(obj, method, "{\"result\": \"1\"}");
}
void viewMoreGames(void *context) { say("sfunityoffline", "more games page"); }
void onExitWithUI(void *context, const char *obj, const char *method) {
  say("sfunityoffline", "exit confirmed");
  UnitySendMessage(obj, method, "");
}

void ChartBoost_Setup(const char *target, const char *appId, const char *signature) {
  snprintf(ad_target, sizeof ad_target, "%s", target);
  say("ChartBoost setup", appId);
}
void ChartBoost_StartSession(void) { say("ChartBoost", "session started"); }
int ChartBoost_HasCachedInterstitial(void) { return interstitial_cached; }
int ChartBoost_HasCachedMoreGames(void) { return more_games_cached; }
void ChartBoost_CacheInterstitial(void) {
  interstitial_cached = 1;
  UnitySendMessage(ad_target, "OnChartBoostInterstitialCached", "");
}
void ChartBoost_CacheMoreGames(void) {
  more_games_cached = 1;
  UnitySendMessage(ad_target, "OnChartBoostMoreGamesCached", "");
}
void ChartBoost_ShowInterstitial(void) {
  interstitial_cached = 0;
  say("ChartBoost", "interstitial shown");
  UnitySendMessage(ad_target, "OnChartBoostInterstitialClosed", "");
}
void ChartBoost_ShowMoreGames(void) {
  more_games_cached = 0;
  say("ChartBoost", "more games shown");
  UnitySendMessage(ad_target, "OnChartBoostMoreGamesClosed", "");
}

void Store_Purchase(const char *target, const char *productId) {
  say("App Store purchase", productId);
  UnitySendMessage(target, store_pays ? "OnTransactionSucceeded" : "OnTransactionFailed", store_pays ? productId : "unpaid");
}
void Store_Restore(const char *target) {
  say("App Store restore", "nothing to restore");
  UnitySendMessage(target, "OnTransactionFailed", "nothing to restore");
}
