// Stand-in for Unibill, the app store (billing is not rebuilt). It reads the game's product list
// (Resources/products.txt: one "id price" a line) and answers every purchase unpaid: cancelled. Only a
// test's own call (PayNextPurchase) makes the next purchase complete.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class PurchasableItem {
	public string Id;
	public string localizedPriceString;
}

public class PurchaseEvent {
	public PurchasableItem PurchasedItem;
	public string Receipt;
}

public static class Unibiller {
	public static PurchasableItem[] AllPurchasableItems = new PurchasableItem[0];
	public static event Action onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	private static string paidReceipt;

	public static void Initialise() {
		AllPurchasableItems = ((TextAsset)Resources.Load("products")).text.Split('\n').Where(l => l.Trim() != "").Select(l => l.Trim().Split(' ')).Select(p => new PurchasableItem {
			Id = p[0],
			localizedPriceString = "$" + decimal.Parse(p[1], CultureInfo.InvariantCulture).ToString("0.00", CultureInfo.InvariantCulture)
		}).ToArray();
		if (Application.internetReachability != NetworkReachability.NotReachable && onBillerReady != null) {
			onBillerReady();
		}
	}

	public static void initiatePurchase(PurchasableItem item) {
		string receipt = paidReceipt;
		paidReceipt = null;
		if (receipt == null) {
			if (onPurchaseCancelled != null) {
				onPurchaseCancelled(item);
			}
		}
		else if (onPurchaseCompleteEvent != null) {
			onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = receipt });
		}
	}

	internal static void PayNextPurchase(string receipt) {
		paidReceipt = receipt;
	}
}

// Stand-in for the game's native receipt check on the device: it refuses every receipt.
public static class OBJCPlugin {
	public static bool IsIAPLegit(string receipt) {
		return false;
	}
}
