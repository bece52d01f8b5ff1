/*
 * Runs in-app purchases across several stores: it maps each game product to a store-specific id
 * and price, starts purchases, and credits bought products through the game server. A completed
 * store purchase is first saved to the game preferences as unprocessed, then sent to the server
 * once a "Ping" succeeds. A successful server reply applies the granted resources and removes the
 * entry from the unprocessed list. purchasesInProcessing tracks the requests that are waiting for
 * a reply, so ProcessSavedPurchases does not send the same type twice. InitPurchaseSystem must run
 * before ShopMakePurchase can start a purchase; until then, ShopMakePurchase only triggers
 * initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class PurchaseHelper {
    [Serializable]
    public enum GamePurchases {
        [XmlEnum("10")]
        LiveRestore = 0,
        [XmlEnum("14")]
        WeekLives = 4,
        [XmlEnum("15")]
        MonthLives = 5,
        [XmlEnum("16")]
        HalfYearLives = 6,
        [XmlEnum("18")]
        FirstCrystalItem = 8,
        [XmlEnum("19")]
        SecondCrystalItem = 9,
        [XmlEnum("20")]
        ThirdCrystalItem = 10,
        [XmlEnum("21")]
        FourthCrystalItem = 11,
        [XmlEnum("22")]
        SuperPack = 12,
        [XmlEnum("23")]
        FirstGoldItem = 13,
        [XmlEnum("24")]
        SecondGoldItem = 14,
        [XmlEnum("25")]
        ThirdGoldItem = 15,
        [XmlEnum("26")]
        FourthGoldItem = 16,
        [XmlEnum("45")]
        SuperDeal = 35,
    }

    /// <summary>
    /// Set when a store purchase starts and cleared in its result callback, so only one purchase
    /// runs at a time.
    /// </summary>
    private static bool isPurchaseStarted = false;

    /// <summary>
    /// Holds the types that have a process_purchase request waiting for a reply. A type is added
    /// before the request is sent and removed when any reply arrives, whether or not it succeeded.
    /// </summary>
    public static List<GamePurchases> purchasesInProcessing = new List<GamePurchases>();

    public static void InitPurchaseSystem() {
        // The ids come from GetPurchaseId, so they depend on the store selected in
        // PluginParameters at the moment this runs.
        string[] purchases = new string[] {
                GetPurchaseId (GamePurchases.LiveRestore),
                GetPurchaseId (GamePurchases.WeekLives),
                GetPurchaseId (GamePurchases.MonthLives),
                GetPurchaseId (GamePurchases.HalfYearLives),
                GetPurchaseId (GamePurchases.FirstCrystalItem),
                GetPurchaseId (GamePurchases.SecondCrystalItem),
                GetPurchaseId (GamePurchases.ThirdCrystalItem),
                GetPurchaseId (GamePurchases.FourthCrystalItem),
                GetPurchaseId (GamePurchases.FirstGoldItem),
                GetPurchaseId (GamePurchases.SecondGoldItem),
                GetPurchaseId (GamePurchases.ThirdGoldItem),
                GetPurchaseId (GamePurchases.FourthGoldItem),
                GetPurchaseId (GamePurchases.SuperPack),

                GetPurchaseId (GamePurchases.SuperDeal),
            };

        // The analytics receivers are set before the purchase system is initialized, so
        // transactions reported during initialization already have a receiver.
        GPPurchaseComponent.analytics_receiver = new Action<string> (CustomAnalytics.ValidateGPTransaction);
        IosPurchaseComponent.analytics_receiver = new Action<string> (CustomAnalytics.SendUnityiOSValidation);

        PurchaseManager.InicializePurchaseSystem (purchases, OnProductPurchased, (PluginConstants.PurchaseTransactionResult purchaseResult) => {
            // On iPhone, product information is requested once initialization reports back; both
            // request outcomes fall through with no action.
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                IosPurchaseComponent.StartProductRequestAsync (purchases, (IosPurchaseComponent.ProductRequestResult requestResult) => {
                    switch (requestResult) {
                        case IosPurchaseComponent.ProductRequestResult.Success:
                            break; 
                        case IosPurchaseComponent.ProductRequestResult.Failure:
                            break;
                    }
                });
            }
        }, null);
    }

    /// <summary>
    /// For the three listed stores, the store component is asked for the price and is given the
    /// local base price from GetPrice as a double. For any other store, the base price is returned
    /// directly, for example 5 for MonthLives.
    /// </summary>
    public static double GetPurchasePriceUnit(GamePurchases purchaseType) {
        double priceUnit;
        switch (PluginParameters.pluginParameters.usedStoreName) {
            case PluginConstants.StoreNames.GooglePlay:
                priceUnit = GPPurchaseComponent.getPriceUnit (GetPurchaseId (purchaseType), (double)GetPrice (purchaseType));
                break;

            case PluginConstants.StoreNames.SamsungStore:
                priceUnit = PlasmaComponent.getPriceUnit (GetPurchaseId (purchaseType), (double)GetPrice (purchaseType));
                break;

            case PluginConstants.StoreNames.AppleStore:
                priceUnit = IosPurchaseComponent.getPriceUnit (GetPurchaseId (purchaseType), (double)GetPrice (purchaseType));
                break;

            default:
                priceUnit = GetPrice (purchaseType);
                break;
        }
        return priceUnit;
    }

    /// <summary>
    /// Works like GetPurchasePriceUnit, with "USD" passed to the store components and returned for
    /// every other store.
    /// </summary>
    public static string GetPurchaseCurrency(GamePurchases purchaseType) {
        string currency;
        switch (PluginParameters.pluginParameters.usedStoreName) {
            case PluginConstants.StoreNames.GooglePlay:
                currency = GPPurchaseComponent.getCurrency (GetPurchaseId (purchaseType), "USD");
                break;

            case PluginConstants.StoreNames.SamsungStore:
                currency = PlasmaComponent.getCurrency (GetPurchaseId (purchaseType), "USD");
                break;

            case PluginConstants.StoreNames.AppleStore:
                currency = IosPurchaseComponent.getCurrency (GetPurchaseId (purchaseType), "USD");
                break;

            default:
                currency = "USD";
                break;
        }
        return currency;
    }

    /// <summary>
    /// Stores with no case here, such as NokiaStore, get "NotSetted". The six stores in the second
    /// group share one set of ids.
    /// </summary>
    public static string GetPurchaseId(GamePurchases purchaseType) {
        string purchaseId = "NotSetted";
        switch (PluginParameters.pluginParameters.usedStoreName) {
            case PluginConstants.StoreNames.AppleStore:
                purchaseId = GetPurchaseId_AppleStore (purchaseType);
                break;
            case PluginConstants.StoreNames.GooglePlay:
            case PluginConstants.StoreNames.XSolla:
            case PluginConstants.StoreNames.WindowsPhoneStore:
            case PluginConstants.StoreNames.YandexStore:
            case PluginConstants.StoreNames.WindowsStore:
                purchaseId = GetPurchaseId_GoogleYandexWindows (purchaseType);
                break;
            case PluginConstants.StoreNames.SamsungStore:
                purchaseId = GetPurchaseId_SamsungStore (purchaseType);
                break;
            case PluginConstants.StoreNames.FBPayments:
                purchaseId = GetPurchaseId_FBPayments (purchaseType);
                break;
            case PluginConstants.StoreNames.OKPayments:
                purchaseId = GetPurchaseId_OKPayments (purchaseType);
                break;
            case PluginConstants.StoreNames.VKPayments:
                purchaseId = GetPurchaseId_VKPayments (purchaseType);
                break;
        }
        return purchaseId;
    }

    static string GetPurchaseId_FBPayments(GamePurchases purchaseType) {
        string purchaseId = "nope";
        return "http://catalog.example/fbcatalog/" + purchaseId + ".html";
    }

    static string GetPurchaseId_OKPayments(GamePurchases purchaseType) {
        string purchaseId = "nope";
        return purchaseId;
    }

    static string GetPurchaseId_VKPayments(GamePurchases purchaseType) {
        string purchaseId = "nope";
        return purchaseId;
    }

    static string GetPurchaseId_AppleStore(GamePurchases purchaseType) {
        string purchaseId = "nope";
        return purchaseId;
    }

    /// <summary>
    /// The chain compares against every enum member, so "nope" is returned only for a value outside
    /// the enum.
    /// </summary>
    static string GetPurchaseId_GoogleYandexWindows(GamePurchases purchaseType) {
        string purchaseId = "nope";
        if (purchaseType == GamePurchases.LiveRestore) {
            purchaseId = "com.dortador.gameofswords.restore_battles";
        } else
        if (purchaseType == GamePurchases.WeekLives) {
            purchaseId = "com.dortador.gameofswords.week_subscription";
        } else
        if (purchaseType == GamePurchases.MonthLives) {
            purchaseId = "com.dortador.gameofswords.month_subscription";
        } else
        if (purchaseType == GamePurchases.HalfYearLives) {
            purchaseId = "com.dortador.gameofswords.halfyear_subscription";
        } else
        if (purchaseType == GamePurchases.FirstCrystalItem) {
            purchaseId = "com.dortador.gameofswords.first_crystals";
        } else
        if (purchaseType == GamePurchases.SecondCrystalItem) {
            purchaseId = "com.dortador.gameofswords.second_crystals";
        } else
        if (purchaseType == GamePurchases.ThirdCrystalItem) {
            purchaseId = "com.dortador.gameofswords.third_crystals";
        } else
        if (purchaseType == GamePurchases.FourthCrystalItem) {
            purchaseId = "com.dortador.gameofswords.fourth_crystals";
        } else
        if (purchaseType == GamePurchases.FirstGoldItem) {
            purchaseId = "com.dortador.gameofswords.first_gold";
        } else
        if (purchaseType == GamePurchases.SecondGoldItem) {
            purchaseId = "com.dortador.gameofswords.second_gold";
        } else
        if (purchaseType == GamePurchases.ThirdGoldItem) {
            purchaseId = "com.dortador.gameofswords.third_gold";
        } else
        if (purchaseType == GamePurchases.FourthGoldItem) {
            purchaseId = "com.dortador.gameofswords.fourth_gold";
        } else
        if (purchaseType == GamePurchases.SuperPack) {
            purchaseId = "com.dortador.gameofswords.super_pack";
        } else if (purchaseType == GamePurchases.SuperDeal) {
            purchaseId = "com.dortador.gameofswords.super_offer";
        }

        // Lansato builds use a different id prefix, e.g. "com.dortador.gameofswords.super_pack"
        // becomes "com.lansato.gameofswords.super_pack". This applies only to this store group.
        if (LansatoLogic.IsLansatoMode ()) {
            return purchaseId.Replace ("dortador", "lansato");
        } else {
            return purchaseId;
        }
    }

    static string GetPurchaseId_SamsungStore(GamePurchases purchaseType) {
        string purchaseId = "nope";
        return purchaseId;
    }

    /// <summary>
    /// Only consumable items are listed. The three subscription types (WeekLives, MonthLives,
    /// HalfYearLives) are left out, so they are never consumed here. Each Android-style store is
    /// given one id per item, while the Apple store takes a single call with no ids.
    /// </summary>
    public static void CheckNotEndedPurchases() {
        GamePurchases[] consumble_purchases = new GamePurchases[] { 
            GamePurchases.LiveRestore,
            GamePurchases.FirstCrystalItem,
            GamePurchases.SecondCrystalItem,
            GamePurchases.ThirdCrystalItem,
            GamePurchases.FourthCrystalItem,
            GamePurchases.FirstGoldItem,
            GamePurchases.SecondGoldItem,
            GamePurchases.ThirdGoldItem,
            GamePurchases.FourthGoldItem,
            GamePurchases.SuperPack,
            GamePurchases.SuperDeal
        };
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay) {
            for (int i = 0; i < consumble_purchases.Length; i++) {
                GPPurchaseComponent.ConsumeNotEndedPurchase(GetPurchaseId(consumble_purchases[i]));
            }
        }
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore) {
            for (int i = 0; i < consumble_purchases.Length; i++) {
                YandexStoreComponent.ConsumeNotEndedPurchase(GetPurchaseId(consumble_purchases[i]));
            }
        }
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaStore) {
            for (int i = 0; i < consumble_purchases.Length; i++) {
                NokiaXStore.ConsumeNotEndedPurchase(GetPurchaseId(consumble_purchases[i]));
            }
        }
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AppleStore) {
            IosPurchaseComponent.ConsumeNotEndedPurchases();
        }
    }

    /// <summary>
    /// These are local base prices used as fallbacks and as analytics values. A value not matched
    /// below gives 0.
    /// </summary>
    private static float GetPrice(GamePurchases purchase) {
        float price = 0;

        switch (purchase) {
            case GamePurchases.LiveRestore: price = 1f; break;
            case GamePurchases.WeekLives: price = 4f; break;
            case GamePurchases.MonthLives: price = 5f; break;
            case GamePurchases.HalfYearLives: price = 20f; break;
            case GamePurchases.FirstCrystalItem: price = 2f; break;
            case GamePurchases.SecondCrystalItem: price = 10f; break;
            case GamePurchases.ThirdCrystalItem: price = 20f; break;
            case GamePurchases.FourthCrystalItem: price = 50f; break;
            case GamePurchases.FirstGoldItem: price = 1f; break;
            case GamePurchases.SecondGoldItem: price = 5f; break;
            case GamePurchases.ThirdGoldItem: price = 15f; break;
            case GamePurchases.FourthGoldItem: price = 50f; break;
            case GamePurchases.SuperPack: price = 100f; break;
            case GamePurchases.SuperDeal: price = 1f; break;
        }
        return price;
    }
    
    /// <summary>
    /// Subtracts one cent for display, so SecondGoldItem's 5 becomes 4.99. The float is formatted
    /// with the current culture, so the decimal separator can vary.
    /// </summary>
    public static string GetPriceString(GamePurchases purchase) {
        return (GetPrice (purchase) - 0.01f).ToString ();
    }

    public static void OnProductRestored(PluginConstants.PurchaseTransactionResult purchaseResult) {
    }

    public static void OnProductRefund(string productId) {
        Debug.Log("Refund: " + productId);
    }

    /// <summary>
    /// Finds the enum member whose id for the current store equals productId. The scan goes in enum
    /// value order and stops at the first match. If nothing matches, nothing is saved, but the ping
    /// still runs and can process earlier saved purchases.
    /// </summary>
    private static void OnProductPurchased(string productId) {
        foreach (GamePurchases purchase_type in Enum.GetValues(typeof(GamePurchases))) {
            if (GetPurchaseId(purchase_type) == productId) {
                // Saving before contacting the server means the purchase can still be credited
                // later through ProcessSavedPurchases if the app stops or the server cannot be
                // reached.
                GamePreferences.gamePreferences.unprocessedPurchases.Add(purchase_type);
                GamePreferences.SavePreferences();

                if (PlayerData.preferences != null) PlayerData.preferences.isHaveAnyPurchase = true;
                break;
            }
        }
        // The ping checks that the server answers before credit is requested. Any response other
        // than exactly "Success" leaves the purchases saved for a later attempt.
        ServerOperations.CallUniversallCommand("Ping", new string[0], new string[0], (string response) => {
            if (response == "Success") {
                ProcessSavedPurchases();
            }
        });
    }

    /// <summary>
    /// Safe to call repeatedly: a type whose request is still waiting is skipped, so it is not sent
    /// again until its reply removes it from purchasesInProcessing.
    /// </summary>
    public static void ProcessSavedPurchases() {
        if (GamePreferences.gamePreferences.unprocessedPurchases != null) {
            foreach (GamePurchases purchase_type in GamePreferences.gamePreferences.unprocessedPurchases) {
                if (!purchasesInProcessing.Contains(purchase_type)) ProcessPurchaseOnServer(purchase_type);
            }
        }
    }

    //идет процесс зачисление игроку на аккаунт после покупки
    private static void ProcessPurchaseOnServer(GamePurchases purchaseType) {
        // Marked before the request is sent, so a ProcessSavedPurchases call during the wait skips
        // this type.
        purchasesInProcessing.Add(purchaseType);
        // The first array holds parameter names and the second holds values in the same order.
        // purchase_type is the enum's number, not its XmlEnum string; for SuperPack it is "12".
        ServerOperations.CallUniversallCommand("process_purchase", new string[] { 
            "purchase_bundle",
            "purchase_description",
            "client_build_version",
            "purchase_type"
        }, new string[] { 
            PurchaseHelper.GetPurchaseId(purchaseType),
            purchaseType.ToString(),
            MainInterface.GetClientBuildVersion(),
            ((int)purchaseType).ToString()
        }, (string response) => {
            ProcessPurchaseServerResponse(response, purchaseType);
        });
    }

    /// <summary>
    /// The default of LiveRestore applies when a caller has no type. In that case the server's
    /// purchase_type field, if present, decides the type.
    /// </summary>
    public static void ProcessPurchaseServerResponse(string response, GamePurchases purchaseType = GamePurchases.LiveRestore) {
        // The reply is treated as a JSON object. Numbers come back boxed as doubles, which is why
        // the casts below unbox to double before converting to int.
        var data = MiniJSON_dortador.jsonDecode (response) as IDictionary;
            
        if ((string)data["operation_result"] == "Success") {
            BannersLayer.UpdateContent ();

            // Example: a reply with purchase_type 12.0 becomes 12, which is SuperPack. From here
            // on, that type drives the removal, the analytics and the in-processing cleanup.
            if (data.Contains("purchase_type")) purchaseType = (GamePurchases)(int)(double)data["purchase_type"];
            // A completed SuperDeal is flagged and its offer data removed.
            if (purchaseType == GamePurchases.SuperDeal) {
                SuperDealData.is_just_completed = true;
                SuperDealData.Remove ();
            }
            if (data.Contains("live_data")) {
                // Each resource block is applied only when present, so one reply can grant lives,
                // crystals, gold or any mix of these.
                PlayerData.preferences.ParseLiveData((IDictionary)data["live_data"]);
            }
            if (data.Contains("crystal_data")) {
                PlayerData.preferences.SetCrystalWithAnimation((int)((double)data["crystal_data"]));
            }
            if (data.Contains("gold_data")) {
                PlayerData.preferences.SetGoldWithAnimation((int)((double)data["gold_data"]));
            }

            // When the server marks the purchase as a duplicate, the player sees a notification
            // that carries the type's number.
            if (data.Contains ("double_purchase")) {
                if ((bool)data ["double_purchase"]) {
                    InGameNotifications.AddToQueue (InGameNotifications.Type.DoublePurchase, (int)purchaseType, 1);
                }
            }
            // Removing the entry and saving only on success keeps failed purchases saved, so a
            // later ProcessSavedPurchases call retries them.
            GamePreferences.gamePreferences.unprocessedPurchases.Remove (purchaseType);
            PlayerData.preferences.isHaveAnyPurchase = true;
            GamePreferences.SavePreferences ();

            CustomAnalytics.LogPurchase (purchaseType);
            // Analytics gets the local GetPrice value, not the store's price from
            // GetPurchasePriceUnit.
            CustomAnalytics.FinishSuccessfullPurchase (purchaseType.ToString (), GetPurchaseId (purchaseType), GetPrice(purchaseType));

            ShopSectionMoneyLayer.UpdateUIContent();
        }

        // Runs whatever the result, so a failed type can be sent again on the next
        // ProcessSavedPurchases pass.
        purchasesInProcessing.Remove (purchaseType);
    }

    /// <summary>
    /// Does nothing without a network connection. If the purchase system is not initialized, it
    /// starts initialization and returns without buying, so the player has to try again.
    /// </summary>
    public static void ShopMakePurchase(GamePurchases product) {
        if (BaseFunctions.IsNetworkAvailable()) {
            if (PurchaseManager.isSystemInicialized) {
                // In Lansato mode with is_embryo set, the player is sent to log in and no
                // purchase is started.
                if (LansatoLogic.IsLansatoMode () && Tele2GCComponent.is_embryo) {
                    LansatoLogic.LoginByLansato (true);
                    PurchaseProcessDialogLayer.HideIfExist ();
                    return;
                }

                // A second tap while a purchase is running is ignored. The flag is cleared only in
                // the result callback.
                if (!isPurchaseStarted) {
                    isPurchaseStarted = true;
                    CustomAnalytics.StartPurchase (product.ToString (), GetPurchaseId (product), GetPrice(product));
                    // A successful result is not credited here. Crediting goes through
                    // OnProductPurchased, which was registered at initialization. This callback
                    // only updates the UI and analytics, and passes the client token along with
                    // the verify flag.
                    PurchaseManager.StartPurchaseProductWithVerify (GetPurchaseId (product), (PluginConstants.PurchaseTransactionResult purchaseResult) => {
                        isPurchaseStarted = false;
                        UpdateUIContent (purchaseResult);

                        if (purchaseResult == PluginConstants.PurchaseTransactionResult.PurchaseCancelledByUser) {
                            CustomAnalytics.CancelPurchase (product.ToString (), GetPurchaseId (product), GetPrice(product));
                        }
                        if (purchaseResult == PluginConstants.PurchaseTransactionResult.PurchaseFailed) {
                            CustomAnalytics.ErrorPurchase (product.ToString (), GetPurchaseId (product), GetPrice(product));
                        }
                    }, true, ConnectionManager.ClientToken.ToString ());
                }
            } else {
                InitPurchaseSystem();
            }
        }
    }

    /// <summary>
    /// The shop's money view is refreshed only on success, but each of the four dialogs is told the
    /// result every time so it can react to cancellation or failure too.
    /// </summary>
    private static void UpdateUIContent(PluginConstants.PurchaseTransactionResult purchaseResult) {
        if (purchaseResult == PluginConstants.PurchaseTransactionResult.PurchaseSuccess) {
            ShopSectionMoneyLayer.UpdateUIContent();
        }

        NotEnoughGoldDialogLayer.OnPurchaseProcessed(purchaseResult);
        NotEnoughCrystalsDialogLayer.OnPurchaseProcessed(purchaseResult);
        NotEnoughBattlesDialogLayer.OnPurchaseProcessed(purchaseResult);
        PurchaseProcessDialogLayer.OnPurchaseProcessed(purchaseResult);
    }
}
