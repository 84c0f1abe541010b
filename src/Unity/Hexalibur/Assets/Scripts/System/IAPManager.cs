/*
 * Wraps Unity IAP as a store listener. Start begins asynchronous initialization, and OnInitialized
 * stores the controller and extension provider in static fields, which IsInitialized checks
 * together. BuyProductID keeps one pending result callback. It calls back false at once when the
 * store is not ready, the product is missing or unavailable, or an exception is thrown; a later
 * store failure reaches it through OnPurchaseFailed. ProcessPurchase logs the product and reports
 * it complete. RestorePurchase works only on iPhone and macOS players and returns false elsewhere.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaser : Singleton<InAppPurchaser>, IStoreListener
{
    //Configuration Builder와 Configuration이 반환되는 Extension Provider 인스턴스
    //구매를 처리 할 저장소에 질문하고 처리하는데 사용
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;

    /// <summary>
    /// Only one purchase callback is held; each BuyProductID call replaces it, and it is set to
    /// null after a failure is reported so it fires only once.
    /// </summary>
    private System.Action<bool> PurchaseResult;

    protected override void Start()
    {
        base.Start();
        InitializePurchasing();
    }

    public bool IsInitialized()
    {
        //IAP 실행할 수 있는 상태인지 확인합니다.
        //두 변수가 null 이면 애플리케이션 시작 시 InitializePurchasing () 이 호출되지 않은 것입니다.
        Debug.Log("InAppPurchaser Init State = " + (storeController != null && extensionProvider != null));
        return (storeController != null && extensionProvider != null);
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        //표준스토어 모듈 인스턴스 
        var purchaseModule = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(purchaseModule);

        //비동기로 처리하여 결과를 반환(InAppPurchaser)
        UnityPurchasing.Initialize(this, builder);
    }

    public string GetPriceString(string product_id)
    {
        // The price and currency getters read the store's product metadata and need OnInitialized
        // to have run.
        Product product = storeController.products.WithID(product_id);
        Debug.Log("상품 " + product.metadata.localizedTitle + "(" + product_id + ")의 가격 = " + product.metadata.localizedPriceString);
        return product.metadata.localizedPriceString;
    }

    public decimal GetProductPrice(string product_id)
    {
        Product product = storeController.products.WithID(product_id);
        return product.metadata.localizedPrice;
    }

    public string GetCurrency(string product_id)
    {
        Product product = storeController.products.WithID(product_id);
        return product.metadata.isoCurrencyCode;
    }

    public void BuyProductID(string productId, System.Action<bool> OnPurchaseResult)
    {
        try
        {
            // The callback is stored before any check so the failure branches and the catch block
            // can report through it.
            PurchaseResult = OnPurchaseResult;

            if (IsInitialized())
            {
                //IAP 를 실행하기 전에 isinitialized 를 이용해 실행가능여부 판단
                Product product = storeController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    //processpurchase 는 콜백함수
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    PurchaseResult(false);
                    PurchaseResult = null;
                }
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                PurchaseResult(false);
                PurchaseResult = null;
            }
        }
        // Complete the unexpected exception handling ...
        catch (System.Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            PurchaseResult(false);
            PurchaseResult = null;
        }
    }

    //Restores purchases
    public void RestorePurchase(System.Action<bool> resultCallback)
    {
        // Confirm if IAP is initialized
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            if (resultCallback != null)
            {
                resultCallback(false);
            }

            return;
        }
        //IOS 인지 확인
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            //Extension 프로바이더에서 애플 확장 기능을 가져옴
            var apple = extensionProvider.GetExtension<IAppleExtensions>();

            //restortransactions을 실행. 결과는 콜백 함수에서 받음
            apple.RestoreTransactions( result => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                if (resultCallback != null)
                {
                    resultCallback(result);
                }
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            if (resultCallback != null)
            {
                resultCallback(false);
            }
        }
    }

    //IStoreListner 상속
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        //초기화가 됐으면 불림
		Debug.Log("OnInitialized : PASS");
		
		//컨트롤러러와 provider 할당
		storeController = sc;
		extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        // Failure is only logged; the controller stays null, so later purchases report false.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // Complete tells Unity IAP the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // A store failure can arrive with no pending callback, so the null check comes first.
        if(PurchaseResult != null)
        {
            PurchaseResult(false);
            PurchaseResult = null;
        }
    }
}
