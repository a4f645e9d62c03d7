// Stands in for the Google Play in-app billing plug-in and the Android extras plug-in (review
// prompt). No store: a purchase or restore fails at once; only a test's own raise call succeeds.
using System;

public static class IABAndroid
{
	public static void purchaseProduct(string productId)
	{
		IABAndroidManager.raisePurchaseFailed("no store: " + productId + " not paid");
	}

	public static void restoreTransactions()
	{
		IABAndroidManager.raiseTransactionRestoreFailed("no store: nothing to restore");
	}
}

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSignatureVerifiedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseRefundedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	// What the store would send; tests call these.
	public static void raiseBillingSupported(bool isSupported) => billingSupportedEvent?.Invoke(isSupported);
	public static void raisePurchaseSignatureVerified(string signedData, string signature) => purchaseSignatureVerifiedEvent?.Invoke(signedData, signature);
	public static void raisePurchaseSucceeded(string productId) => purchaseSucceededEvent?.Invoke(productId);
	public static void raisePurchaseCancelled(string productId) => purchaseCancelledEvent?.Invoke(productId);
	public static void raisePurchaseRefunded(string productId) => purchaseRefundedEvent?.Invoke(productId);
	public static void raisePurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
	public static void raiseTransactionsRestored() => transactionsRestoredEvent?.Invoke();
	public static void raiseTransactionRestoreFailed(string error) => transactionRestoreFailedEvent?.Invoke(error);
}

public static class EtceteraAndroid
{
	public static int reviewsAsked;
	// Store address of the last review prompt asked for.
	public static string reviewUrl;

	public static void askForReviewNow(string title, string message, string url, bool alternateStore)
	{
		reviewsAsked++;
		reviewUrl = url;
	}
}
