/*
 * Promotion triggers that implement TriggerInterface. CreateTrigger reads settings from a
 * dictionary, RunTrigger starts the action and raises StartDelegate, and RewardTrigger raises
 * EndDelegate. The package trigger sets the featured levels and plays them. The product trigger
 * starts a promoted purchase and rewards when that same product succeeds. The factory trigger sets
 * the active tournament and rewards on a "create_level" click, while the video trigger rewards
 * when an ad pays out, and the clickity and cross-promote triggers reward straight after running.
 * GiftBoxContents reads gift amounts and a probability from a dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IxreRia.Promo{


    public class PromotedPackage : TriggerInterface {

        string PackageID;


        List<string> LevelIDs;

        public bool isPopup;

        public event StartEventHandler StartDelegate;
        public event CompleteEventHandler EndDelegate;

        public void CreatePopup(){

        }

        /// <summary>
        /// A missing "ID" or "Levels" key leaves that field unchanged, and each level entry must be
        /// a string or the cast throws. Each call adds another game-state subscription.
        /// </summary>
        public void CreateTrigger(IDictionary items){
            if (items.Contains("ID")) {
                PackageID = (string)items ["ID"];
            }
            if (items.Contains ("Levels")) {
                List<object> levels = (List<object>)items ["Levels"];
                
                LevelIDs = new List<string>();
                foreach (object o in levels) {
                    LevelIDs.Add ((string)o);
                }
            }
            GameModel.instance.gameControl.GameStateChangedDelgate += GameStateChanged;
        }

        /// <summary>
        /// ShouldWin is ignored. Any listed navigation or loading state clears the tournament name
        /// and removes one subscription of this handler.
        /// </summary>
        void GameStateChanged(GameStateEnum newGameState){
            switch (newGameState) {
            case GameStateEnum.ShouldWin:
                break;
            case GameStateEnum.ShouldGoHome:
            case GameStateEnum.ShouldGoHomeFromDaily:
            case GameStateEnum.ShouldGoHomeFromFactory:
            case GameStateEnum.ShouldGoHomeFromSettings:
            case GameStateEnum.ShouldGoHomeFromLeaderboard:
            case GameStateEnum.ShouldGoHomeFromWin:
			case GameStateEnum.ShouldGoToFactory:
            case GameStateEnum.ShouldGoToSettings:
            case GameStateEnum.Settings:
            case GameStateEnum.ShouldGoToLeaderboard:
            case GameStateEnum.StartLoading:
            case GameStateEnum.DoneLoading:
				PromotedModel.instance.ActiveTournamentName = string.Empty;
				GameModel.instance.gameControl.GameStateChangedDelgate -= GameStateChanged;
                break;

            }
        }

        /// <summary>
        /// ActiveFeaturePack is always overwritten, but FeaturePack is set only when it is null, so
        /// an existing level list is kept. The "gif_play" click follows the start event.
        /// </summary>
        public void RunTrigger(){
            PromotedModel.instance.ActiveFeaturePack = PackageID;
            if (PromotedModel.instance.FeaturePack == null) {
                PromotedModel.instance.FeaturePack = LevelIDs;
            }
            if (StartDelegate != null) {
                StartDelegate ();
            }
            GameModel.instance.gameControl.Clickity ("gif_play");
        }

        public void RewardTrigger(){
            if (EndDelegate != null) {
                EndDelegate ();
            }
        }

    }

    public class PromotedProduct : TriggerInterface {
        string ProductID;

        public bool isPopup;

        public event StartEventHandler StartDelegate;
        public event CompleteEventHandler EndDelegate;

        public void CreatePopup(){

        }

        public void CreateTrigger(IDictionary items){
            ProductID = (string)items ["ID"];

            Purchaser.instance.PurchasePromotedDelegate += PurchaseHandler;
        }

        /// <summary>
        /// Rewards only when the purchase succeeds and its product ID matches this trigger's ID.
        /// Other promoted purchases are ignored.
        /// </summary>
        void PurchaseHandler(bool didSucceed, string productID){
            if (didSucceed && ProductID == productID) {
                RewardTrigger ();
            }
        }

        public void RunTrigger(){
            // The purchase is requested before StartDelegate runs. The reward comes later, through
            // PurchaseHandler.
            Purchaser.instance.PurchasePromoted(ProductID);
            if (StartDelegate != null) {
                StartDelegate ();
            }
        }

        public void RewardTrigger(){
            if (EndDelegate != null) {
                EndDelegate ();
            }
        }

    }


    public class PromotedFactory : TriggerInterface {
    public bool isPopup;
    string clickity = "Factory";
    string endclickity = "create_level";
    string TournamentID = string.Empty;
    string TournamentDescription = string.Empty;

    public event StartEventHandler StartDelegate;
    public event CompleteEventHandler EndDelegate;

    public void CreatePopup(){

    }

    public void CreateTrigger(IDictionary items){
			if (items.Contains ("ID")) {
				TournamentID = (string)items ["ID"];
			}
			if (items.Contains ("Description")) {
				TournamentDescription = (string)items ["Description"];
			}
    }

    /// <summary>
    /// The listener is added after the Factory click, so that click never reaches it. Only a later
    /// "create_level" click completes the trigger.
    /// </summary>
    public void RunTrigger(){
        PromotedModel.instance.ActiveTournament = this.TournamentID;
        PromotedModel.instance.ActiveTournamentName = this.TournamentDescription;
        GameModel.instance.gameControl.Clickity(clickity);
        GameModel.instance.gameControl.ClickityActionDelgate += ResponseListener;

        if (StartDelegate != null) {
            StartDelegate ();
        }
    }

    void ResponseListener(string answer){
        if (answer == endclickity) {
            RewardTrigger ();
        }
    }

    /// <summary>
    /// Clears the tournament and removes the listener before ending, so a second "create_level"
    /// click does not reward again.
    /// </summary>
    public void RewardTrigger(){
        PromotedModel.instance.ActiveTournament = string.Empty;
        PromotedModel.instance.ActiveTournamentName = string.Empty;

        GameModel.instance.gameControl.ClickityActionDelgate -= ResponseListener;

        if (EndDelegate != null) {
            EndDelegate ();
        }
    }


}
    public class PromotedClickity : TriggerInterface
    {
        string clickity;

        public bool isPopup;


        public event StartEventHandler StartDelegate;
        public event CompleteEventHandler EndDelegate;

        public void CreatePopup()
        {

        }

        public void CreateTrigger(IDictionary items)
        {
            clickity = (string)items["ID"];
        }

        public void RunTrigger()
        {
            GameModel.instance.gameControl.Clickity(clickity);

            if (StartDelegate != null)
            {
                StartDelegate();
            }

            // Completes at once: EndDelegate follows StartDelegate without waiting for any result
            // of the click.
            RewardTrigger();
        }

        public void RewardTrigger()
        {
            if (EndDelegate != null)
            {
                EndDelegate();
            }
        }
    }
    public class PromotedVideo : TriggerInterface{

        public bool isPopup;

        public event StartEventHandler StartDelegate;
        public event CompleteEventHandler EndDelegate;

        string extrasID = string.Empty;
        string clickity = "Video";

        public void CreatePopup(){

        }

        public void CreateTrigger(IDictionary items){
            extrasID = (string)items ["ID"];
            // Listens on the shared rewarded-video instance, so a reward from any video completes
            // this trigger.
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;

        }

        void HandleRewardBasedVideoRewarded (object sender, GoogleMobileAds.Api.Reward args)
        {
            RewardTrigger ();
            // Unsubscribes after the first reward, so each CreateTrigger call yields at most one
            // reward.
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        }


        public void RunTrigger(){
            GameModel.instance.gameControl.Clickity (clickity);
            if (StartDelegate != null) {
                StartDelegate ();
            }
        }

        public void RewardTrigger(){
            // Only the "2XReward" ID uses up the 2X reward. Any other ID just raises EndDelegate.
            if (extrasID == "2XReward") {
                PromotedModel.instance.Use2XRewardID ();
            }
            if (EndDelegate != null) {
                EndDelegate ();
            }
        }
    }

    public class PromotedCrossPromote : TriggerInterface{

        string AndroidURL;
        string IOSURL;

        public bool isPopup;

        public event StartEventHandler StartDelegate;
        public event CompleteEventHandler EndDelegate;

        public void CreatePopup(){

        }

        public void CreateTrigger(IDictionary items){
            AndroidURL = (string)items["AndroidURL"];
            IOSURL = (string)items["IOSURL"];
        }

        public void RunTrigger(){
            // Android opens AndroidURL. Every other platform, including the editor, opens IOSURL.
            if (Application.platform == RuntimePlatform.Android) {
                Application.OpenURL (AndroidURL);
            } else {
                Application.OpenURL (IOSURL);
            }

            if (StartDelegate != null) {
                StartDelegate ();
            }

            RewardTrigger ();

        }

        public void RewardTrigger(){
            if (EndDelegate != null) {
                EndDelegate ();
            }
        }
    }


    [System.Serializable]
    public class GiftBoxContents :ScriptableObject {


        [SerializeField]
        public long Coins;
        [SerializeField]
        public long Skips;
        [SerializeField]
        public long Reveals;
        [SerializeField]
        public long DoubleCoins;
        [SerializeField]
        public float Probability;

        [SerializeField]
        public string GiftBoxID = string.Empty;


        /// <summary>
        /// Probability defaults to 1 when absent and must be stored as a boxed double; the counts
        /// must be boxed longs. Absent counts stay 0, and GiftBoxID stays empty.
        /// </summary>
        public GiftBoxContents(IDictionary json){
            if (json.Contains ("Probability")) {
                Probability = (float)((double)json ["Probability"]);
            } else {
                Probability = 1;
            }


            if (json.Contains ("Coins")) {
                Coins = (long)json ["Coins"];
            }

            if (json.Contains ("Skips")) {
                Skips = (long)json ["Skips"];
            }

            if (json.Contains ("Reveals")) {
                Reveals = (long)json ["Reveals"];
            }

            if (json.Contains ("DoubleCoins")) {
                DoubleCoins = (long)json ["DoubleCoins"];
            }

            if (json.Contains ("GiftBoxID")) {
                GiftBoxID = (string)json ["GiftBoxID"];
            }

        }
    }



}
