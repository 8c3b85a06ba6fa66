/*
 * Central static hub for game notifications: each one has a delegate type, a static event that
 * components subscribe to, and a static method that raises it only when at least one handler is
 * attached. Code outside this class cannot invoke a C# event directly, so it calls the raise
 * method, and subscribed handlers then run synchronously in subscription order; an exception in
 * one stops the ones after it. Because the events are static they outlive scenes and component
 * instances, so subscribers must remove their handlers, as AudioManager does in OnDisable. The
 * class holds no instance state although it derives from MonoBehaviour.
 */
using UnityEngine;

public class EventManager : MonoBehaviour {
	public delegate void ResetLevelHandler();
	public static event ResetLevelHandler onResetLevelE;

	public delegate void ChangeLevelHandler(string sceneName, int level, int stage, int challenge);
	public static event ChangeLevelHandler onChangeLevelE;

	public delegate void ParamPageOpenHandler();
	/// <summary>
	/// Page open and close are two events rather than one with a flag, so a listener that tracks
	/// the page state must subscribe to both.
	/// </summary>
	public static event ParamPageOpenHandler onParamPageOpenE;

	public delegate void ParamPageCloseHandler();
	public static event ParamPageCloseHandler onParamPageCloseE;

	public delegate void DebugTextHandler(string s);
	public static event DebugTextHandler onDebugTextE;

	/// <summary>
	/// The total score travels with the streak, curve, chain and bounce counts in one call, so a
	/// listener always receives all five values from the same update.
	/// </summary>
	public delegate void ScoreUpdateHandler(int score, int streak, int curve, int chain, int bounce);
	public static event ScoreUpdateHandler onScoreUpdateE;

	public delegate void HighScoreUpdateHandler();
	public static event HighScoreUpdateHandler onHighScoreUpdateE;

	public delegate void KickAttemptUpdateHandler(int count);
	public static event KickAttemptUpdateHandler onKickAttemptUpdateE;

	public delegate void ScoreMultiplierHandler(int multi);
	public static event ScoreMultiplierHandler onScoreMultiE;

	/// <summary>
	/// Streak, double-hit and curve events forward a caller-supplied Transform without checking it
	/// for null.
	/// </summary>
	public delegate void StreakShotHandler(Transform transform, int streak);
	public static event StreakShotHandler onStreakShotE;

	public delegate void DoubleHitHandler(Transform transform);
	public static event DoubleHitHandler onDoubleHitE;

	public delegate void CurveShotHandler(Transform transform);
	public static event CurveShotHandler onCurveShotE;

	public delegate void GameOverHandler(bool isPass);
	public static event GameOverHandler onGameOverE;

	/// <summary>
	/// AudioManager.OnBallCollision handles this and reads collision.collider.tag, so BallHit must
	/// receive a non-null collision while that handler is subscribed.
	/// </summary>
	public delegate void BallCollisionHandler(Collision collision, string name);
	public static event BallCollisionHandler onBallCollisionE;

	public delegate void BallLaunchHandler();
	public static event BallLaunchHandler onBallLaunchE;

	public delegate void BallResetPositionHandler();
	public static event BallResetPositionHandler onBallResetPositionE;

	/// <summary>
	/// Raised by BallCoin; AudioManager reads the collider's tag, so the collider passed in must be
	/// non-null while it listens.
	/// </summary>
	public delegate void BallTriggerColliderHandler(Collider collider);
	public static event BallTriggerColliderHandler onBallTriggerE;

	public delegate void BulletTimeHandler();
	public static event BulletTimeHandler onBulletTimeE;

	public delegate void SeaTriggerHandler();
	public static event SeaTriggerHandler onSeaTriggerE;

	public delegate void JerseyHandler();
	public static event JerseyHandler onJerseyTearedE;

	/// <summary>
	/// Reuses BallResetPositionHandler rather than a dedicated delegate, so any parameterless
	/// method can subscribe; it is still a separate event, raised only by OnGoalKick.
	/// </summary>
	public static event BallResetPositionHandler onGoalKickE;

	public delegate void GladiatorGameHandler();
	public static event GladiatorGameHandler onGladiatorGameFinishedE;

	public delegate void SmartTargetHandler(GameObject gameObject);
	public static event SmartTargetHandler onSmartTargetActivatedE;

	public delegate void ExtendGameHandler();
	public static event ExtendGameHandler onExtendGameE;

	public delegate void SoundButtonHandler();
	public static event SoundButtonHandler onSoundButtonE;

	public delegate void KickOffHandler();
	public static event KickOffHandler onKickOffE;

	public delegate void CoinHandler(int val);
	public static event CoinHandler onCoinUpdateE;

	public delegate void SoundEnableHandler(bool val);
	public static event SoundEnableHandler onSoundEnableE;

	public delegate void MusicEnableHandler(bool val);
	public static event MusicEnableHandler onMusicEnableE;

	/// <summary>
	/// All seven arguments pass through OnShopNotification in this order; swapping two of the bool
	/// flags at a call site still compiles, so argument order must be checked by hand.
	/// </summary>
	public delegate void ShopNotificationHandler(bool show, int identifier, int category, string text, bool buttonYes, bool buttonNo, bool buttonPremium);
	public static event ShopNotificationHandler onShopNotificationE;

	public delegate void ShopBuyHandler(int itemNum, int type);
	public static event ShopBuyHandler onShopBuyItemE;

	public delegate void DataChangeCurrencyHandler(int change);
	public static event DataChangeCurrencyHandler onChangeCurrencyE;

	public delegate void DataEquipItemHandler(string num);
	public static event DataEquipItemHandler onEquipItemE;

	public delegate void DataUnequipItemHandler(string num);
	public static event DataUnequipItemHandler onUnequipItemE;

	public delegate void DataSaveInventoryHandler();
	public static event DataSaveInventoryHandler onSaveInventoryE;

	public delegate void DataSaveProgressHandler();
	public static event DataSaveProgressHandler onSaveProgressE;

	public delegate void DataSaveOptionsHandler();
	public static event DataSaveOptionsHandler onSaveOptionsE;

	public delegate void DataLoadGameHandler();
	public static event DataLoadGameHandler onLoadGameE;

	public delegate void ResetProfileHandler();
	public static event ResetProfileHandler onResetProfileE;

	public delegate void SpawnFinishedHandler();
	public static event SpawnFinishedHandler onSpawnFinishedE;

	public delegate void QteChargeHandler(float val);
	public static event QteChargeHandler onQteFinishedE;

	/// <summary>
	/// The purchase, restore and query events omit the E suffix that the other events use, so
	/// subscribers must use these exact names.
	/// </summary>
	public delegate void IAPSucceedHandler(string productId, int productEnum);
	public static event IAPSucceedHandler onIAPSuccessful;

	public delegate void IAPFailedHandler(string errorMessage);
	public static event IAPFailedHandler onIAPFail;

	public delegate void RestoreFinishedHandler(string messageId);
	public static event RestoreFinishedHandler onRestoreFinished;

	public delegate void RestoreFailHandler(string errorMessage); 
	public static event RestoreFailHandler onRestoreFail;

	/// <summary>
	/// The same array reference goes to every listener, so changes that one listener makes to it
	/// are seen by the listeners after it.
	/// </summary>
	public delegate void QueryInventoryHandler(InAppPurchase.IAPProduct[] products);
	public static event QueryInventoryHandler onQueryFinished;

	public delegate void PostNotificationHandler(int type, bool status);
	public static event PostNotificationHandler onPostNotification;

	public delegate void TryPostHandler(string type);
	public static event TryPostHandler onTryPostE;

	public delegate void NotifEndHandler(bool state);
	public static event NotifEndHandler onNotifEndE;

	/// <summary>
	/// The default for parameter here never takes effect through OpenNotification, which always
	/// passes all six arguments.
	/// </summary>
	public delegate void OpenNotificationHandler(string yesCmd, string text, bool enableYes, bool enableNo, string imageId, object parameter = null);
	public static event OpenNotificationHandler onOpenNotificationE;

	public delegate void CancelNotificationHandler();
	public static event CancelNotificationHandler onCancelNotificationE;

	/// <summary>
	/// Four boost events share this parameterless delegate type; each has its own raise method
	/// below.
	/// </summary>
	public delegate void BoostHandler();
	public static event BoostHandler onBiggerBallE;
	public static event BoostHandler onExplosionE;
	public static event BoostHandler onTapShootE;
	public static event BoostHandler onMultiCoinE;

	/// <summary>
	/// Briefing load and close share one delegate type but remain separate events with separate
	/// raise methods.
	/// </summary>
	public delegate void BriefingHandler();
	public static event BriefingHandler onBriefLoadE;
	public static event BriefingHandler onBriefCloseE;

	public delegate void MapNotifHandler(bool enable, int val);
	public static event MapNotifHandler onMapNotifLoadE;

	public delegate void MapAnimationHandler(int level, int stage);
	public static event MapAnimationHandler onMapAnimationPressedE;

	public delegate void LocalizeHandler(Localization language);
	public static event LocalizeHandler onLocalize;

	/// <summary>
	/// Every raise method follows this pattern: invoking an event with no subscribers throws
	/// NullReferenceException, so the null check turns a raise with no listeners into a no-op.
	/// </summary>
	public static void ResetLevel(){
		if (onResetLevelE != null) {
			onResetLevelE ();
		}
	}

	/// <summary>
	/// The scene name and the level, stage and challenge numbers reach listeners unchanged and
	/// unchecked.
	/// </summary>
	public static void ChangeLevel(string sceneName, int level, int stage, int challenge){
		if (onChangeLevelE != null) {
			onChangeLevelE (sceneName, level, stage, challenge);
		}
	}

	public static void ParamPageOpen(){
		if (onParamPageOpenE != null) {
			onParamPageOpenE ();
		}
	}

	public static void ParamPageClose(){
		if (onParamPageCloseE != null) {
			onParamPageCloseE ();
		}
	}

	public static void DebugText(string s){
		if (onDebugTextE != null) {
			onDebugTextE (s);
		}
	}

	public static void ScoreUpdate(int score, int streak, int curve, int chain, int bounce){
		if (onScoreUpdateE != null) {
			onScoreUpdateE (score, streak, curve, chain, bounce);
		}
	}

	public static void HighScoreUpdate(){
		if (onHighScoreUpdateE != null) {
			onHighScoreUpdateE ();
		}
	}

	public static void StreakShot(Transform transform, int streak){
		if (onStreakShotE != null) {
			onStreakShotE (transform, streak);
		}
	}

	public static void DoubleHit(Transform transform){
		if (onDoubleHitE != null) {
			onDoubleHitE (transform);
		}
	}

	public static void CurveShot(Transform transform){
		if (onCurveShotE != null) {
			onCurveShotE (transform);
		}
	}

	public static void ScoreMultiplier(int multi){
		if (onScoreMultiE != null) {
			onScoreMultiE (multi);
		}
	}

	/// <summary>
	/// Raises onBulletTimeE; the method name and the event name differ.
	/// </summary>
	public static void BulletTimeOn(){
		if (onBulletTimeE != null) {
			onBulletTimeE ();
		}
	}

	/// <summary>
	/// The count is forwarded unchanged; no range is enforced here.
	/// </summary>
	public static void KickAttemptUpdate(int count){
		if (onKickAttemptUpdateE != null) {
			onKickAttemptUpdateE (count);
		}
	}

	public static void GameOverNotif(bool isPass){
		if (onGameOverE != null) {
			onGameOverE (isPass);
		}
	}
		
	/// <summary>
	/// Raises onBallCollisionE; the name string rides alongside the collision, and AudioManager
	/// ignores it in favour of the collider's tag.
	/// </summary>
	public static void BallHit(Collision collision, string name){
		if (onBallCollisionE != null) {
			onBallCollisionE (collision, name);
		}
	}

	public static void BallLaunch(){
		if (onBallLaunchE != null) {
			onBallLaunchE ();
		}
	}

	public static void BallResetPosition(){
		if (onBallResetPositionE != null) {
			onBallResetPositionE ();
		}
	}

	/// <summary>
	/// Raises the general trigger event for any collider; AudioManager plays the coin sound only
	/// for the tags in its list, so other triggers still reach every listener but stay silent
	/// there.
	/// </summary>
	public static void BallCoin(Collider collider){
		if (onBallTriggerE != null) {
			onBallTriggerE (collider);
		}
	}

	public static void SeaTrigger(){
		if (onSeaTriggerE != null) {
			onSeaTriggerE ();
		}
	}

	public static void OnJerseyTeared(){
		if (onJerseyTearedE != null) {
			onJerseyTearedE ();
		}
	}

	/// <summary>
	/// onGoalKickE shares only its delegate type with onBallResetPositionE; raising one never
	/// raises the other.
	/// </summary>
	public static void OnGoalKick(){
		if (onGoalKickE != null) {
			onGoalKickE ();
		}
	}

	public static void OnGladiatorGameFinished(){
		if (onGladiatorGameFinishedE != null) {
			onGladiatorGameFinishedE ();
		}
	} 

    public static void OnSmartTargetActivated(GameObject gameObject)
    {
        if (onSmartTargetActivatedE != null)
        {
            onSmartTargetActivatedE(gameObject);
        }
    }

	public static void OnExtendGame(){
		if (onExtendGameE != null) {
			onExtendGameE ();
		}
	}

	public static void SoundButton(){
		if (onSoundButtonE != null) {
			onSoundButtonE ();
		}
	}

	public static void KickOffButton(){
		if (onKickOffE != null) {
			onKickOffE ();
		}
	}

	public static void CoinUpdate(int val){
		if (onCoinUpdateE != null) {
			onCoinUpdateE (val);
		}
	}

	/// <summary>
	/// Sound and music switches are separate events, so a listener to one is not told about changes
	/// to the other.
	/// </summary>
	public static void EnableSound(bool val){
		if (onSoundEnableE != null) {
			onSoundEnableE (val);
		}
	}

	public static void EnableMusic(bool val){
		if (onMusicEnableE != null) {
			onMusicEnableE (val);
		}
	}

	public static void OnShopNotification(bool show, int identifier, int category, string text, bool buttonYes, bool buttonNo, bool buttonPremium){
		if (onShopNotificationE != null) {
			onShopNotificationE (show, identifier, category, text, buttonYes, buttonNo, buttonPremium);
		}
	}

	/// <summary>
	/// The second argument is called category here and type in ShopBuyHandler; it is the same int
	/// either way.
	/// </summary>
	public static void OnShopBuyItem(int itemNum, int category){
		if (onShopBuyItemE != null) {
			onShopBuyItemE (itemNum, category);
		}
	}

	public static void OnChangeCurrency(int change){
		if (onChangeCurrencyE != null) {
			onChangeCurrencyE (change);
		}
	}

	/// <summary>
	/// Equip and unequip pass the item as a string, unlike OnShopBuyItem, which passes an int item
	/// number.
	/// </summary>
	public static void OnEquipItem(string num){
		if (onEquipItemE != null) {
			onEquipItemE (num);
		}
	}

	public static void OnUnequipItem(string num){
		if (onUnequipItemE != null) {
			onUnequipItemE (num);
		}
	}

	/// <summary>
	/// The three save events are independent, so a caller that wants inventory, progress and
	/// options all saved must raise each one.
	/// </summary>
	public static void OnSaveInventory(){
		if (onSaveInventoryE != null) {
			onSaveInventoryE ();
		}
	}

	public static void OnSaveProgress(){
		if (onSaveProgressE != null) {
			onSaveProgressE ();
		}
	}

	public static void OnSaveOptions(){
		if (onSaveOptionsE != null) {
			onSaveOptionsE ();
		}
	}

	public static void OnLoadGame(){
		if (onLoadGameE != null) {
			onLoadGameE ();
		}
	}

	public static void OnResetProfile(){
		if (onResetProfileE != null) {
			onResetProfileE ();
		}
	}

	public static void OnSpawnFinished(){
		if (onSpawnFinishedE != null) {
			onSpawnFinishedE ();
		}
	}

	/// <summary>
	/// Forwards the float to onQteFinishedE, whose delegate type is named QteChargeHandler.
	/// </summary>
	public static void OnQteFinished(float val){
		if (onQteFinishedE != null) {
			onQteFinishedE (val);
		}
	}

	/// <summary>
	/// The product id string and the int product value are forwarded together; nothing here checks
	/// that they refer to the same product.
	/// </summary>
	public static void IAPSuccessful(string productId, int productEnum){
		if (onIAPSuccessful != null) {
			onIAPSuccessful (productId, productEnum);
		}
	}

	public static void IAPFail(string errorMessage){
		if (onIAPFail != null) {
			onIAPFail (errorMessage);
		}
	}

	public static void RestoreFinished(string messageId){
		if (onRestoreFinished != null) {
			onRestoreFinished (messageId);
		}
	}

	public static void RestoreFail(string errorMessage){
		if (onRestoreFail != null) {
			onRestoreFail (errorMessage);
		}
	}

	public static void QueryInventory(InAppPurchase.IAPProduct[] products){
		if (onQueryFinished != null) {
			onQueryFinished (products);
		}
	}
		
	public static void PostNotification(int type, bool status){
		if (onPostNotification != null) {
			onPostNotification (type, status);
		}
	}

	public static void TryPost(string type){
		if(onTryPostE != null){
			onTryPostE(type);
		}
	}

	/// <summary>
	/// imageId defaults to an empty string and parameter to null when omitted, and both are then
	/// passed explicitly to the event.
	/// </summary>
	public static void OpenNotification(string command, string text, bool enableYes, bool enableNo, string imageId = "",  object parameter = null){
		if(onOpenNotificationE != null){
			onOpenNotificationE(command, text, enableYes, enableNo, imageId, parameter);
		}
	}

	public static void NotifEnd(bool state){
		if(onNotifEndE != null){
			onNotifEndE(state);
		}
	}

	public static void CancelNotification(){
		if(onCancelNotificationE != null){
			onCancelNotificationE();
		}
	}
		
	/// <summary>
	/// Each boost method raises only its own event, even though all four share BoostHandler.
	/// </summary>
	public static void BoostBiggerBall(){
		if (onBiggerBallE != null) {
			onBiggerBallE ();
		}
	}

	public static void BoostExplosion(){
		if (onExplosionE != null) {
			onExplosionE ();
		}
	}

	public static void BoostTap(){
		if (onTapShootE != null) {
			onTapShootE ();
		}
	}

	public static void BoostMultiCoin(){
		if (onMultiCoinE != null) {
			onMultiCoinE ();
		}
	}

	public static void BriefingLoad(){
		if (onBriefLoadE != null) {
			onBriefLoadE ();
		}
	}

	public static void BriefingClose(){
		if (onBriefCloseE != null) {
			onBriefCloseE ();
		}
	}

	/// <summary>
	/// The enable flag and the int value are forwarded together unchanged.
	/// </summary>
	public static void MapNotif(bool enable, int val){
		if (onMapNotifLoadE != null) {
			onMapNotifLoadE (enable, val);
		}
	}

	public static void OnMapAnimation(int level, int stage){
		if (onMapAnimationPressedE != null) {
			onMapAnimationPressedE (level, stage);
		}
	}

	/// <summary>
	/// The Localization instance, null included, goes to listeners exactly as the caller supplies
	/// it.
	/// </summary>
	public static void Localize(Localization language){
		if (onLocalize != null) {
			onLocalize (language);
		}
	}

}
