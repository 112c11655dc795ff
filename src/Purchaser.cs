/*
 * Wraps Unity Purchasing for the game's shop. A persistent MonoBehaviour registers a fixed catalog
 * of product IDs and receives the store controller and extension provider through the
 * IStoreListener callbacks. It keeps both in static fields so the store is set up once per run.
 * BuyProduct, BuyNoAds, OpenShopWindow and RestorePurchases all refuse to act until both static
 * fields are set. Completed purchases arrive asynchronously in ProcessPurchase, which grants the
 * matching reward, refreshes the shop items and saves game data. Diamond membership lives in the
 * PlayerPrefs key "diamondMember", written on initialization and on purchase and read by
 * IsDiamondMember.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Purchaser : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Being static, these survive this object's destruction, so any later Purchaser sees the store
	/// that was already initialized.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	/// <summary>
	/// Root of the shop item widgets; ProcessPurchase broadcasts UpdateGUI to it after each
	/// purchase.
	/// </summary>
	[SerializeField] private GameObject scrollItems;

    /// <summary>
    /// Price labels filled in OnInitialized from the store's localized price strings; the two pack
    /// labels show OWNED instead once a pack's character is unlocked.
    /// </summary>
    [SerializeField] private Text coinsPrice;
    [SerializeField] private Text dinoPackPrice;
    [SerializeField] private Text junglePackPrice;
    [SerializeField] private Text diamondMemPrice;
    [SerializeField] private Text diamondMemPriceDesc;

    /// <summary>
    /// The shop window is opened by OpenShopWindow and closed after either pack purchase; the two
    /// diamond windows are swapped when the membership is bought.
    /// </summary>
    [SerializeField] private GameObject shopWindow;
    [SerializeField] private GameObject diamondWindow;
    [SerializeField] private GameObject diamondCoinsWindow;

    /// <summary>
    /// Set in Awake by the most recent Purchaser to wake; Instance returns null before any Awake
    /// has run.
    /// </summary>
    private static Purchaser purchaser;

    /// <summary>
    /// Built only when the membership product has a receipt, and used just to read its subscription
    /// state.
    /// </summary>
    private SubscriptionManager subscriptionManager;

    void Awake()
    {
        // Kept across scene loads so the listener registered with UnityPurchasing stays alive for
        // its later callbacks.
        DontDestroyOnLoad(this.gameObject);
        purchaser = this;
    }

    public static Purchaser Instance()
    {
        return purchaser;
    }

	void Start ()
	{
        // Because the controller is static, a Purchaser created after the store was already set up
        // skips initialization.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
	}

 	public void InitializePurchasing() 
	{
		// Returns early only once OnInitialized has stored the controller and extensions.
		if (IsInitialized())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // These IDs must match the ones ProcessPurchase compares ordinally and the IDs passed to
        // BuyProduct. Coins are consumable, so they can be bought repeatedly, while packs and
        // characters are owned once.
        builder.AddProduct("jh2_coins", ProductType.Consumable);

        builder.AddProduct("jh2_jungle_pack", ProductType.NonConsumable);
        builder.AddProduct("jh2_dino_pack", ProductType.NonConsumable);
        builder.AddProduct("jh2_legend_mech", ProductType.NonConsumable);

        builder.AddProduct("jh2_character_owen", ProductType.NonConsumable);
        builder.AddProduct("jh2_character_kid", ProductType.NonConsumable);
        builder.AddProduct("jh2_character_motorcycle", ProductType.NonConsumable);
        builder.AddProduct("jh2_character_groundskeeper", ProductType.NonConsumable);
        builder.AddProduct("jh2_character_lara", ProductType.NonConsumable);
        builder.AddProduct("jh2_character_indiana", ProductType.NonConsumable);
        builder.AddProduct("jh2_character_turok", ProductType.NonConsumable);

        // Subscription type lets OnInitialized read its state from the receipt through
        // SubscriptionManager.
        builder.AddProduct("jh2_diamond_membership", ProductType.Subscription);

        builder.AddProduct("jh2_noads", ProductType.NonConsumable);

		// Initialization is asynchronous; the result comes back to this object through
		// OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	public void OpenShopWindow()
	{
		if (IsInitialized())
		{
			shopWindow.SetActive(true);
       	} else
        {
        	InfoAnimController.Instance().ShowInfo("Store not initialized. Check your connection settings.");
        }
	}
	
	/// <summary>
	/// True only after OnInitialized has stored both the controller and the extension provider.
	/// </summary>
	public bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

    public string GetProductPrice(string productID)
    {
        if (IsInitialized())
        {
            // localizedPriceString is already formatted with the store's currency.
            return m_StoreController.products.WithID(productID).metadata.localizedPriceString;
        }
        // Placeholder shown in price labels while the store is not available.
        return "-.--";
    }
	
	public void BuyProduct(string productID)
	{
        if (IsInitialized())
        {
            // Buy the product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(productID);
        }
        else
        {
        	InfoAnimController.Instance().ShowInfo("Store not initialized. Check your connection settings.");
        }
	}

    public void BuyNoAds()
    {
        if (IsInitialized())
        {
            // Same as BuyProduct, with the no-ads ID fixed.
            BuyProductID("jh2_noads");
        }
        else
        {
            InfoAnimController.Instance().ShowInfo("Store not initialized. Check your connection settings.");
        }
    }


    void BuyProductID(string productId)
	{
        if (IsInitialized())
        {
            // WithID returns null for an ID not in the catalog built in InitializePurchasing,
            // which leads to the log-only branch below.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Returns immediately; the outcome is delivered later to ProcessPurchase or
                // OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
	
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
            InfoAnimController.Instance().ShowInfo("Not connected to internet. Check your settings.");
			return;
		}

        // Transaction restore is only requested on Apple platforms; elsewhere the call only logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restored purchases are replayed through ProcessPurchase; this callback only reports
            // whether the restore request finished.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
		}
		else
		{
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

        // Membership is re-derived from the store receipt at every initialization, so a lapsed
        // subscription resets the stored flag to 0.
        Product product = m_StoreController.products.WithID("jh2_diamond_membership");
        if (product.receipt != null)
        {
            subscriptionManager = new SubscriptionManager(product, null);
            // Stores 1 only when the subscription info reports Result.True; any other result
            // stores 0.
            PlayerPrefs.SetInt("diamondMember", (subscriptionManager.getSubscriptionInfo().isSubscribed() == Result.True) ? 1 : 0);
        } else
        {
            PlayerPrefs.SetInt("diamondMember", 0);
        }

        coinsPrice.text = GetProductPrice("jh2_coins");
        // A pack counts as owned when one of its characters is unlocked: DILOPHASAURUS for the
        // dino pack and ROCK for the jungle pack, matching what ProcessPurchase unlocks for each.
        dinoPackPrice.text = GameData.IsCharacterUnlocked(CharacterType.DILOPHASAURUS) ? "OWNED" : GetProductPrice("jh2_dino_pack");
        junglePackPrice.text = GameData.IsCharacterUnlocked(CharacterType.ROCK) ? "OWNED" : GetProductPrice("jh2_jungle_pack");
        diamondMemPrice.text = string.Format("3 days free trial, then {0} per week", GetProductPrice("jh2_diamond_membership"));
        diamondMemPriceDesc.text = string.Format("Diamond Membership offers a weekly subscription. You will have a 3-days FREE trial period. After this period you will be charged {0}. Buying this subscription will unlock the following features: 2 elite characters, 2000 coins given every day, and NO ADS. This is an Auto-renewable subscription. The payment is charged to your account after confirmation. The subscription is renewed unless you turn it off 24 hrs before the period ends. Your account will be charged for renewal as well. You may turn it off in your account settings. For more information, check the links below:", GetProductPrice("jh2_diamond_membership"));

        // Reads back the value just written, so the ad controller learns of an active membership
        // on every launch.
        if (PlayerPrefs.GetInt("diamondMember", 0) == 1)
        {
            AdController.Instance().BecameDiamond();
        }

    }


    /// <summary>
    /// Only logs; IsInitialized stays false, so shop actions keep showing the not-initialized
    /// message.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

    /// <summary>
    /// Called by Unity Purchasing for each completed purchase, including restored ones. The branch
    /// is picked by an exact ordinal match of the product ID. An unknown ID grants nothing but
    /// still plays the sound, refreshes the items and saves.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, "jh2_coins", StringComparison.Ordinal))
        {
            // Each coins purchase adds 10000 coins.
            GameData.AddCoins(10000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_jungle_pack", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.ROCK);
            GameData.UnlockCharacter(CharacterType.JACK);
            junglePackPrice.text = "OWNED";
            // Closes the shop window after either pack purchase.
            shopWindow.SetActive(false);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_dino_pack", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.RAPTOR);
            GameData.UnlockCharacter(CharacterType.DILOPHASAURUS);
            dinoPackPrice.text = "OWNED";
            shopWindow.SetActive(false);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_legend_mech", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.MECH);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_owen", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.OWEN);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_kid", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.KID);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_motorcycle", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.MOTORCYCLE);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_groundskeeper", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.GROUNDSKEEPER);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_lara", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.LARA);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_indiana", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.INDIANA);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_character_turok", StringComparison.Ordinal))
        {
            GameData.UnlockCharacter(CharacterType.TUROK);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_noads", StringComparison.Ordinal))
        {
            AdController.Instance().NoAdsPurchased();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "jh2_diamond_membership", StringComparison.Ordinal))
        {
            // Sets the flag at once so IsDiamondMember is true before the next initialization
            // re-reads the receipt; PlayerPrefs.Save below writes it out immediately.
            PlayerPrefs.SetInt("diamondMember", 1);
            diamondWindow.SetActive(false);
            AdController.Instance().BecameDiamond();
            diamondCoinsWindow.SetActive(true);
            PlayerPrefs.Save();
        }

        SoundsManager.PlaySound(SoundType.CHACHING, 1f);
        // DontRequireReceiver keeps the broadcast from raising errors for children without an
        // UpdateGUI method.
        scrollItems.BroadcastMessage("UpdateGUI", SendMessageOptions.DontRequireReceiver);
        GameData.Save();

        // Complete tells the store the reward has been granted, so the purchase is not delivered
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Reflects the stored PlayerPrefs flag, not a live store query; returns false when the flag
    /// was never set.
    /// </summary>
    public bool IsDiamondMember()
    {
        return PlayerPrefs.GetInt("diamondMember", 0) == 1;
    }
}
