/*
 * The store's purchases, run through UnityEngine.Purchasing. Each product id is registered with
 * the store; a granted purchase adds its coins or turns on its pack, a failed one is logged and
 * grants nothing. The starter pack is offered for 48 hours after the first launch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// As the IStoreListener, it receives the store's callbacks: OnInitialized or OnInitializeFailed
/// after Start, then ProcessPurchase or OnPurchaseFailed for each purchase.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Set in Awake; if more than one Purchaser wakes, the last one is kept.
	/// </summary>
	public static Purchaser instance;

	public delegate void PurchaseAction();
	public PurchaseAction StarterPackActiveDelegate;
	public PurchaseAction StarterPackExpiredDelegate;
	public PurchaseAction PurchaseDoneDelegate;
	public delegate void PurchasePromotedAction(bool didSucceed, string productID);
	public PurchasePromotedAction PurchasePromotedDelegate;

	public string k300Price = "0,99 €";
	public string k1000Price = "2,99 €";
	public string k3000Price = "5,99 €";
	public string k7500Price = "11,99 €";
	public string k20000Price = "24,99 €";
	public string kStarterPrice = "1,99 €";
	public string kPremiumPrice = "9,99 €";

	/// <summary>Coins each coin product adds.</summary>
	static readonly Dictionary<string, int> CoinProducts = new Dictionary<string, int> {
		{ "300", 300 }, { "1000", 1000 }, { "3000", 3000 }, { "7500", 7500 }, { "20000", 20000 }
	};
	/// <summary>
	/// All nine ids are registered in Start; the five that are also CoinProducts keys are
	/// consumable, and the other four are non-consumable.
	/// </summary>
	static readonly string[] Products = { "300", "1000", "3000", "7500", "20000", "Starter", "Premium", "Triple", "RemoveAds" };

	private IStoreController controller;
	private IExtensionProvider extensions;
	/// <summary>
	/// Set by PurchasePromoted and cleared in Finish after any result, so only the next purchase
	/// result is matched against it.
	/// </summary>
	private string promotedProduct;

	/// <summary>Time left on the starter pack offer.</summary>
	public TimeSpan Difference;

	public static int TotalPurchases {
		get { return PlayerPrefs.GetInt("PurchaserTotalPurchases", 0); }
	}

	/// <summary>
	/// Uses the Difference worked out in Awake. Buying Premium also sets PurchaserBoughtStarter,
	/// which ends the offer as well.
	/// </summary>
	public bool IsStarter {
		get { return Difference.TotalSeconds > 0 && PlayerPrefs.GetInt("PurchaserBoughtStarter", 0) == 0; }
	}

	public bool CanLoadStore {
		get { return controller != null; }
	}

	void Awake() {
		instance = this;
		// The first launch is saved once, in round-trip "o" format, and is never overwritten after
		// that.
		if (!PlayerPrefs.HasKey("PurchaserFirstLaunch")) {
			PlayerPrefs.SetString("PurchaserFirstLaunch", DateTime.UtcNow.ToString("o"));
		}
		// RoundtripKind keeps the stored time as UTC, so it can be compared with UtcNow. For
		// example, a first launch at 10:00 and a start at 12:00 the next day give 48h − 26h = 22h
		// left.
		DateTime first = DateTime.Parse(PlayerPrefs.GetString("PurchaserFirstLaunch"), null, System.Globalization.DateTimeStyles.RoundtripKind);
		Difference = first.AddHours(48) - DateTime.UtcNow;
	}

	void Start() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string id in Products) {
			builder.AddProduct(id, CoinProducts.ContainsKey(id) ? ProductType.Consumable : ProductType.NonConsumable);
		}
		// Initialization runs asynchronously. Until OnInitialized sets controller, BuyProductID
		// logs and buys nothing.
		UnityPurchasing.Initialize(this, builder);
		// Fires only for a handler that was subscribed before this Start runs.
		if (IsStarter && StarterPackActiveDelegate != null) {
			StarterPackActiveDelegate();
		}
	}

	public void BuyProductID(string productId) {
		if (controller == null || controller.products.WithID(productId) == null) {
			Debug.Log("BuyProductID FAIL. Not initialized or unknown product: " + productId);
			return;
		}
		Debug.Log("Purchasing product: " + productId);
		controller.InitiatePurchase(productId);
	}

	/// <summary>A purchase started from a promotion; PurchasePromotedDelegate tells how it ended.</summary>
	public void PurchasePromoted(string productId) {
		promotedProduct = productId;
		BuyProductID(productId);
	}

	public void kTripleClick() {
		BuyProductID("Triple");
	}

	public void kRemoveAdsClick() {
		BuyProductID("RemoveAds");
	}

	public void RestorePurchases() {
		if (extensions == null) {
			return;
		}
		// The result bool picks the popup that Clickity opens: RestorePurchasesSuccess or
		// RestorePurchasesFailed.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => {
			Debug.Log("RestorePurchases continuing: " + result);
			GameModel.instance.gameControl.Clickity(result ? "RestorePurchasesSuccess" : "RestorePurchasesFailed");
		});
	}

	public void OnInitialized(IStoreController storeController, IExtensionProvider storeExtensions) {
		controller = storeController;
		extensions = storeExtensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("Billing failed to initialize: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		string id = args.purchasedProduct.definition.id;
		int coins;
		if (CoinProducts.TryGetValue(id, out coins)) {
			GameModel.instance.Coins += coins;
		} else if (id == "Starter" || id == "Premium") {
			PlayerPrefs.SetInt("PurchaserBoughtStarter", 1);
			// Starter adds 1000 coins and Premium adds 5000. Both also turn ads off.
			GameModel.instance.Coins += id == "Starter" ? 1000 : 5000;
			GameModel.instance.ShouldShowAds = false;
		} else if (id == "Triple") {
			// With double coins running, GameModel doubles this 3 to 6.
			GameModel.instance.CoinMultiplier = 3;
		} else if (id == "RemoveAds") {
			GameModel.instance.ShouldShowAds = false;
		}
		PlayerPrefs.SetInt("PurchaserTotalPurchases", TotalPurchases + 1);
		Debug.Log("Purchased " + id);
		Finish(true, id);
		// Complete tells the store the grant is done.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		// A null product gives an empty id. That never equals a null promotedProduct, so no
		// promoted result is reported for it.
		string id = product == null ? string.Empty : product.definition.id;
		Debug.Log("Purchase of " + id + " failed: " + reason);
		Finish(false, id);
	}

	void Finish(bool didSucceed, string id) {
		// When no promotion is pending, promotedProduct is null and never matches a purchased id.
		if (promotedProduct == id && PurchasePromotedDelegate != null) {
			PurchasePromotedDelegate(didSucceed, id);
		}
		promotedProduct = null;
		if (didSucceed && PurchaseDoneDelegate != null) {
			PurchaseDoneDelegate();
		}
	}
}
