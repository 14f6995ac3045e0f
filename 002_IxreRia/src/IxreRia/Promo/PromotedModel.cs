/*
 * Builds the list of promotion banners for the home-screen carousel and tells listeners when that
 * list is ready or has become invalid. At start it downloads a promotion JSON file for the current
 * language and region, falling back to a language-only file, then parses the "Slider" and "Popups"
 * entries into PromotedItem objects. It also mixes in built-in offers chosen from purchase count,
 * launch count, a remote setting and a two-day double-coins timer, skipping any ID already
 * claimed. Each item calls ImageLoad when its image arrives, and the slider is only marked ready
 * once every item has loaded. A language change clears the list and runs the whole download again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IxreRia.Promo

{
    public class PromotedModel : MonoBehaviour
    {
        private static PromotedModel _instance = null;

        public delegate void SliderAction();

        public SliderAction SliderLoadedDelegate;
        public SliderAction SliderInvalidDelegate;

        public bool SliderReady = false;

        public string ActiveTournament = string.Empty;
        public string ActiveTournamentName = string.Empty;

        /// <summary>
        /// Name of the feature pack in use; it forms part of the PlayerPrefs key that FeaturePack
        /// reads and writes.
        /// </summary>
        string activeFeaturePack = string.Empty;
        public string ActiveFeaturePack
        {
            get { return activeFeaturePack; }
            // Clearing the cached list makes the next FeaturePack read load the list stored for
            // the new pack name, not the old one.
            set { activeFeaturePack = value; featurePack = null; }
        }

        private List<string> featurePack = null;
        /// <summary>
        /// Returns null when no pack is active or nothing is stored. Otherwise the stored string is
        /// split on "~" once and cached, so "a~b" becomes ["a", "b"]. Setting a non-null list also
        /// saves it, and setting null only clears the cache.
        /// </summary>
        public List<string> FeaturePack
        {
            get
            {
                if (ActiveFeaturePack == string.Empty)
                    return null;

                if (featurePack == null)
                {
                    var FeaturePackString = PlayerPrefs.GetString("FeaturePack" + ActiveFeaturePack, string.Empty);
                    if (FeaturePackString != string.Empty)
                        featurePack = FeaturePackString.Split("~".ToCharArray()).ToList();
                }
                return featurePack;
            }
            set
            {
                featurePack = value;
                if (featurePack != null)
                    SaveFeaturePack();
            }
        }

        /// <summary>
        /// Writes the list as one "~"-joined string under "FeaturePack" plus the active pack name.
        /// featurePack must not be null when this is called.
        /// </summary>
        public void SaveFeaturePack()
        {
            PlayerPrefs.SetString("FeaturePack" + ActiveFeaturePack, string.Join("~", featurePack.ToArray()));
        }

        /// <summary>
        /// Lazily finds the scene's PromotedModel and keeps it alive across scene loads. It returns
        /// null if no such object exists in the scene.
        /// </summary>
        public static PromotedModel instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<PromotedModel>();

                    //Tell unity not to destroy this object when loading a new scene!
                    if (_instance != null)
                        DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        public UserRewardsPopupVc RewardPopupPrefab;

        public List<PromotedItem> SliderItems = new List<PromotedItem>();
        public List<PromotedItem> PopupItems = new List<PromotedItem>();


        /// <summary>
        /// Runs each time any item reports that its image has loaded, and once more after parsing.
        /// It returns early while any item is still loading, so only the last load gets past the
        /// first loop. It then drops items whose image is still null, walking backwards so RemoveAt
        /// does not skip the next element. Finally it marks the slider ready and notifies
        /// listeners. An empty list passes straight through and reports ready at once.
        /// </summary>
        void ImageLoad()
        {
            foreach (var item in SliderItems)
            {
                if (!item.hasLoaded)
                    return;
            }

            Debug.Log("ImageLoad");
            for (int i = SliderItems.Count - 1; i >= 0; i--)
            {
                if (SliderItems[i].Image == null)
                    SliderItems.RemoveAt(i);
            }

            SliderReady = true;
            if (SliderLoadedDelegate != null)
                SliderLoadedDelegate.Invoke();
        }

        /// <summary>
        /// The invalid event fires before removal so the slider destroys its buttons first. The
        /// loaded event then makes it rebuild them from the shortened list.
        /// </summary>
        public void ClaimPromo(PromotedItem item)
        {
            if (SliderInvalidDelegate != null)
                SliderInvalidDelegate.Invoke();

            SliderItems.Remove(item);

            if (SliderLoadedDelegate != null)
                SliderLoadedDelegate.Invoke();
        }

        /// <summary>
        /// Returns false for null or empty input or when the JSON root is not an object, so the
        /// caller can try the language-only file instead. Entries with a null ItemID, or one
        /// already in PromotedItem.ClaimedList, are never added. However, each of them is still
        /// created and still has ImageLoad attached.
        /// </summary>
        bool LoadFromString(string input)
        {
            if (input != null && input != string.Empty)
            {
                var root = MiniJSONV.Json.Deserialize(input) as IDictionary;

                if (root == null)
                    return false;

                if (root.Contains("Slider"))
                {
                    var Items = (List<object>)root["Slider"];
                    for (int index = 0; index < Items.Count; index++)
                    {
                        var item = (IDictionary)Items[index];
                        PromotedItem promoItem = ScriptableObject.CreateInstance<PromotedItem>();
                        promoItem.init(item);
                        promoItem.ImageLoadDelegate += ImageLoad;
                        
                        if (promoItem.ItemID != null && !PromotedItem.ClaimedList.Contains(promoItem.ItemID))
                        SliderItems.Add(promoItem);
                    }
                }

                if (root.Contains("Popups"))
                {
                    var Items = (List<object>)root["Popups"];
                    for (int index = 0; index < Items.Count; index++)
                    {
                        var item = (IDictionary)Items[index];
                        PromotedItem promoItem = ScriptableObject.CreateInstance<PromotedItem>();
                        promoItem.init(item);
                        promoItem.ImageLoadDelegate += ImageLoad;

                        if (promoItem.ItemID != null && !PromotedItem.ClaimedList.Contains(promoItem.ItemID))
                            PopupItems.Add(promoItem);
                        }
                }



                // Local offers are added only after a remote file has parsed, so they are never
                // shown on their own. The ImageLoad call that follows covers the case where no
                // item is still waiting on an image.
                AddLocalItems();
                ImageLoad();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a STARTER1 banner from inline JSON and puts it at the front of the list instead
        /// of at a random position.
        /// </summary>
        void StarterPackActiveDelegate()
        {
            var starterPackImage = "https://assets.example/Promo/Create_en.png";

            var Input = "{" +
                "\"ItemID\": \"STARTER1\"," +
                "\"ImageFileNames\": \"" + starterPackImage + "\"," +
                "\"Rewards\": {" +
                "\"IsPromo\":false," +
                "\"Coins\": 1500," +
                "\"NoAds\":1," +
                "\"IsOneTime\":false" +
                "}," +
                "\"TriggerType\": {" +
                "\"Product\": {" +
                "\"ID\":\"Starter\"" +
                "}" +
                "}" +
            "}";

            var item = (IDictionary)MiniJSONV.Json.Deserialize(Input);
            PromotedItem promoItem = ScriptableObject.CreateInstance<PromotedItem>();
            promoItem.init(item);
            promoItem.ImageLoadDelegate += ImageLoad;
            if (promoItem.ItemID != null && !PromotedItem.ClaimedList.Contains(promoItem.ItemID))
                SliderItems.Insert(0, promoItem);
        }

        /// <summary>
        /// Runs when the starter pack becomes active after the list was built: the banner is added
        /// and the ready state is checked again.
        /// </summary>
        void StarterPackActivated()
        {
            StarterPackActiveDelegate();
            ImageLoad();
        }

        /// <summary>
        /// Decides whether the double-coins offer appears. On first use it records the current time
        /// in ticks and returns true. After that it counts whole days since then (864000000000
        /// ticks make one day) and returns true once at least two days have passed since the last
        /// used reward day. Example: with no reward used yet, lastReward is -2, so on day 0 the
        /// test -2 + 2 &lt;= 0 passes. Once day 0 is used, it passes again from day 2.
        /// </summary>
        bool Show2XReward()
        {
            var lastTime = PlayerPrefs.GetString("PromotedModelShow2XInitialTime", string.Empty);
            if (lastTime == string.Empty)
            {
                //set
                PlayerPrefs.SetString("PromotedModelShow2XInitialTime", DateTime.Now.Ticks.ToString());
                return true;
            }

            var initial = long.Parse(lastTime);
            var nowTime = DateTime.Now.Ticks;
            var days = Math.Floor((nowTime - initial) / 864000000000.0);

            var lastReward = PlayerPrefs.GetInt("PromotedModelShow2XLastReward", -2);
            if (lastReward + 2 <= days)
            {
                //set
                PlayerPrefs.SetInt("PromotedModelShow2XRewardID", (int)days);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Forms the offer's item ID from the stored day, so each eligible day gets its own ID and
        /// a claim on one day does not hide later ones. It falls back to day 0 when nothing is
        /// stored.
        /// </summary>
        private string Show2XRewardID()
        {
            var id = PlayerPrefs.GetInt("PromotedModelShow2XRewardID", 0);
            return "Show2XRewardID" + id;
        }

        /// <summary>
        /// Copies the offered day into the last-reward key, which holds back the next offer until
        /// two more days have passed.
        /// </summary>
        public void Use2XRewardID()
        {
            PlayerPrefs.SetInt("PromotedModelShow2XLastReward", PlayerPrefs.GetInt("PromotedModelShow2XRewardID", 0));
        }

        /// <summary>
        /// Each built-in offer is written as inline JSON and goes through the same init and claim
        /// filter as remote items. The VIP card needs at least two purchases. The starter pack
        /// depends on Purchaser.IsStarter. The puzzle-creation and animated-level cards are always
        /// candidates. Double coins needs both the day timer and the remote flag, and the language
        /// card needs fewer than three launches.
        /// </summary>
        public void AddLocalItems()
        {
            var itemsToAdd = new List<PromotedItem>();
            if (Purchaser.TotalPurchases >= 2)
            {
                var PremiumPackImage = string.Format("https://assets.example/Promo/VipPack_Feature_{0}.png",GameModel.instance.Language);
                var Input = "{" +
                    "\"ItemID\": \"VIP1\"," +
                    "\"ImageFileNames\": \"" + PremiumPackImage + "\"," +
                    "\"Rewards\": {" +
                    "\"IsOneTime\":false" +
                    "}," +
                    "\"TriggerType\": {" +
                    "\"Product\": {" +
                    "\"ID\":\"Premium\"" +
                    "}" +
                    "}" +
                "}";

                var item = (IDictionary)MiniJSONV.Json.Deserialize(Input);
                PromotedItem promoItem = ScriptableObject.CreateInstance<PromotedItem>();
                promoItem.init(item);
                promoItem.ImageLoadDelegate += ImageLoad;
                if (promoItem.ItemID != null && !PromotedItem.ClaimedList.Contains(promoItem.ItemID))
                    itemsToAdd.Add(promoItem);
            }

            if (Purchaser.instance.IsStarter)
            {
                var StarterPackImage = string.Format("https://assets.example/Promo/StarterPack_Feature_{0}.png", GameModel.instance.Language);
                var Input = "{" +
                    "\"ItemID\": \"STARTER1\"," +
                    "\"ImageFileNames\": \"" + StarterPackImage + "\"," +
                    "\"Rewards\": {" +
                    "\"IsOneTime\":true" +
                    "}," +
                    "\"TriggerType\": {" +
                    "\"Product\": {" +
                    "\"ID\":\"Starter\"" +
                    "}" +
                    "}" +
                "}";

                var item = (IDictionary)MiniJSONV.Json.Deserialize(Input);
                PromotedItem promoItem = ScriptableObject.CreateInstance<PromotedItem>();

                promoItem.init(item);
                promoItem.ImageLoadDelegate += ImageLoad;
                if (promoItem.ItemID != null && !PromotedItem.ClaimedList.Contains(promoItem.ItemID))
                    itemsToAdd.Add(promoItem);
            }
            else
            {
                // When the starter pack becomes active later, the banner is added then. The
                // handler is taken off first, so a reload does not add it twice.
                Purchaser.instance.StarterPackActiveDelegate -= StarterPackActivated;
                Purchaser.instance.StarterPackActiveDelegate += StarterPackActivated;
            }


            var CreatePuzzleImage = string.Format("https://assets.example/Promo/CreatePuzzle_Feature_{0}.png", GameModel.instance.Language);
            var FactoryInput = "{" +
                    "\"ItemID\": \"FACTORY1\"," +
                    "\"ImageFileNames\": \"" + CreatePuzzleImage + "\"," +
                    "\"Rewards\": {" +
                    "\"Coins\": 10" +
                    "}," +
                    "\"TriggerType\": {" +
                    "\"Factory\": {" +
                    "\"ID\":\"xx\"" +
                    "}" +
                    "}" +
                "}";

            var FactoryItem = (IDictionary)MiniJSONV.Json.Deserialize(FactoryInput);
            PromotedItem PromoFactoryItem = ScriptableObject.CreateInstance<PromotedItem>();
            PromoFactoryItem.init(FactoryItem);
            PromoFactoryItem.ImageLoadDelegate += ImageLoad;
            if (PromoFactoryItem.ItemID != null && !PromotedItem.ClaimedList.Contains(PromoFactoryItem.ItemID))
                itemsToAdd.Add(PromoFactoryItem);

            // Show2XReward runs first and writes to PlayerPrefs even when the remote setting then
            // turns the offer off. The remote setting counts as true when it is missing.
            if (Show2XReward() && UnityEngine.RemoteSettings.GetBool("receive_double_coins", true))
            {
                var RewardImage = string.Format("https://assets.example/Promo/DoubleReward_Feature_{0}.png", GameModel.instance.Language);
                var RewardInput = "{" +
                    "\"ItemID\": \"" + Show2XRewardID() + "\"," +
                        "\"ImageFileNames\": \"" + RewardImage + "\"," +
                        "\"Rewards\": {" +
                        "\"DoubleCoins\": 10800" +
                        "}," +
                        "\"TriggerType\": {" +
                        "\"Video\": {" +
                        "\"ID\":\"2XReward\"" +
                        "}" +
                        "}" +
                    "}";

                var Reward = (IDictionary)MiniJSONV.Json.Deserialize(RewardInput);
                PromotedItem PromoReward = ScriptableObject.CreateInstance<PromotedItem>();
                PromoReward.init(Reward);
                PromoReward.ImageLoadDelegate += ImageLoad;
                if (PromoReward.ItemID != null && !PromotedItem.ClaimedList.Contains(PromoReward.ItemID))
                    itemsToAdd.Add(PromoReward);
            }

            if (GameModel.instance.NumLaunches < 3)
            {
                var LanguageImage = "https://assets.example/Promo/LanguageCard_Feature.png";
                var LanguageInput = "{" +
                    "\"ItemID\": \"Language1\"," +
                    "\"ImageFileNames\": \"" + LanguageImage + "\"," +
                    "\"Rewards\": {" +
                    "\"IsOneTime\":false" +
                    "}," +
                    "\"TriggerType\": {" +
                    "\"Clickity\": {" +
                    "\"ID\":\"Language\"" +
                    "}" +
                    "}" +
                "}";

                var LanguageCard = (IDictionary)MiniJSONV.Json.Deserialize(LanguageInput);
                PromotedItem LangPack = ScriptableObject.CreateInstance<PromotedItem>();
                LangPack.init(LanguageCard);
                LangPack.ImageLoadDelegate += ImageLoad;
                if (LangPack.ItemID != null && !PromotedItem.ClaimedList.Contains(LangPack.ItemID))
                    itemsToAdd.Add(LangPack);
            }

            var PlayGifsImage = string.Format("https://assets.example/Promo/PlayGifLevels_Feature_{0}.png", GameModel.instance.Language);
            var PlayGifsInput = "{" +
                    "\"ItemID\": \"GIF1\"," +
                    "\"ImageFileNames\": \"" + PlayGifsImage + "\"," +
                    "\"Rewards\": {" +
                    "\"IsOneTime\":false" +
                    "}," +
                    "\"TriggerType\": {" +
                    "\"Clickity\": {" +
                    "\"ID\":\"gif_play\"" +
                    "}" +
                    "}" +
                "}";

            var PlayGifsbutton = (IDictionary)MiniJSONV.Json.Deserialize(PlayGifsInput);
            PromotedItem PlayGifPack = ScriptableObject.CreateInstance<PromotedItem>();
            PlayGifPack.init(PlayGifsbutton);
            PlayGifPack.ImageLoadDelegate += ImageLoad;
            if (PlayGifPack.ItemID != null && !PromotedItem.ClaimedList.Contains(PlayGifPack.ItemID))
                itemsToAdd.Add(PlayGifPack);


            // Each local offer goes to a random index. Random.Range with ints excludes the upper
            // bound, so with three items the index is 0 to 2, and with an empty list it is 0.
            for (int i = 0; i < itemsToAdd.Count; i++)
                SliderItems.Insert(UnityEngine.Random.Range(0, SliderItems.Count),itemsToAdd[i]);
            
        }

        /// <summary>
        /// Marks the slider not ready and tells the view to drop its buttons before every item
        /// starts fetching its image again. ImageLoad then reports ready once all of them have
        /// loaded.
        /// </summary>
        public void ReloadImage(string Language)
        {
            SliderReady = false;
            if (SliderInvalidDelegate != null)
                SliderInvalidDelegate.Invoke();


          
            for (int i = 0; i < SliderItems.Count; i++)
            {
                SliderItems[i].ReloadImage(Language);
            }
        }


        /// <summary>
        /// Both language-change handlers are attached here. ReloadImage is attached first and runs
        /// first; the lambda then stops any running download, replaces the list and fetches again.
        /// </summary>
        void Start()
        {

            StartCoroutine(LoadFeaureFileByCountry());

            GameModel.instance.LanguageChangeDelegate += ReloadImage;
            SingletonScriptableObject<GiftBoxController>.Instance.Init();

            GameModel.instance.LanguageChangeDelegate += (string str) =>
            {
                StopAllCoroutines();
                SliderItems = new List<PromotedItem>();
                if (SliderInvalidDelegate != null)
                    SliderInvalidDelegate.Invoke();
                StartCoroutine(LoadFeaureFileByCountry());
            };
        }

        void Update()
        { }

        /// <summary>
        /// Tries the language-and-region file first, with the region lowercased. A missing region,
        /// a download error or a parse failure each lead to the language-only file.
        /// </summary>
        public IEnumerator LoadFeaureFileByCountry()

        {
            if (PreciseLocale.GetRegion() == null || PreciseLocale.GetRegion() == string.Empty)
            {
                StartCoroutine(LoadFeaureFileByLanguage());
                yield break;
            }

            
            using var w = new WWW(string.Format("https://assets.example/Promo/FeatureJson/Feature_{0}_{1}.json", GameModel.instance.Language, PreciseLocale.GetRegion().ToLower()));

            yield return w;

            if (w.error == null && LoadFromString(w.text))
            {
                
            }
            else
                StartCoroutine(LoadFeaureFileByLanguage());
        }


        /// <summary>
        /// This is the last fallback. On error nothing is loaded, so the slider is never marked
        /// ready.
        /// </summary>
        public IEnumerator LoadFeaureFileByLanguage()
        {
            using var w = new WWW(string.Format("https://assets.example/Promo/FeatureJson/Feature_{0}.json", GameModel.instance.Language));

            yield return w;

            if (w.error == null)
                LoadFromString(w.text);
        }
    }
}
