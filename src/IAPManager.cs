/*
 * Wraps Unity IAP: registers consumable and non-consumable product IDs set in the Inspector,
 * initializes the store, and keeps the controller in static fields so a later instance reuses it.
 * It starts purchases, reads product metadata and restores purchases on Apple platforms. Each
 * processed purchase passes its product ID to the callbacks added through AddCallback and is then
 * marked Complete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Instance;

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public string[] ConsumableProducts;
    public string[] NonConsumableProducts;

    public void AddCallback (System.Action<string> callback)
    {
        result += callback;
    }

    void Awake ()
    {
        // Keeps the first instance assigned; later ones do not replace it.
        Instance = Instance ?? this;

        // An existing static controller means an earlier instance already initialized the store.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Static, so callbacks registered through any instance receive every purchase.
    /// </summary>
    private static event Action<string> result;

    private void InitializePurchasing()
    {
        if (IsInitialized()) return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in ConsumableProducts)
        {
            builder.AddProduct(item, ProductType.Consumable);
        }
        foreach (var item in NonConsumableProducts)
        {
            builder.AddProduct(item, ProductType.NonConsumable);
        }

        // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both are set only in OnInitialized, so this stays false until the store reports success.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID (string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // Unknown IDs and products not available for purchase are only logged.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public ProductMetadata GetProductMetadata (string productId)
    {
        // Returns null when the store is not initialized or the ID is unknown, so callers must
        // check.
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null)
            {
                return product.metadata;
            }
            else
            {
                Debug.Log("Get Product Data: FAIL. Product not found");
                return null;
            }
        }
        else
        {
            Debug.Log("Get Product data FAIL. Not initialized.");
        }
        return null;
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        
        // Restore runs only on iPhone and macOS players; restored purchases arrive through
        // ProcessPurchase, and the callback only logs the result.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((bool result) => {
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
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    private static Action<bool> uy;

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Subscribers get the product ID before the purchase is marked Complete.
        if (result != null)
        {
            result(args.purchasedProduct.definition.id);
        }
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
