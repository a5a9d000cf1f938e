// Stand-in for the billing plug-in (Unibiller). Currency balances are real bookkeeping kept in
// PlayerPrefs; the store answers unpaid: nothing can be bought here, and a purchase count is 0
// unless a test's own call sets it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum UnibillState
{
    SUCCESS,
    SUCCESS_WITH_ERRORS,
    CRITICAL_ERROR,
}

public enum PurchaseType
{
    Consumable,
    NonConsumable,
    Subscription,
}

public class PurchasableItem
{
    public PurchasableItem(string id, PurchaseType purchaseType, string localizedPriceString)
    {
        Id = id;
        PurchaseType = purchaseType;
        this.localizedPriceString = localizedPriceString;
    }

    public string Id { get; }
    public PurchaseType PurchaseType { get; }
    public string localizedPriceString { get; }
}

public static class Unibiller
{
    static readonly Dictionary<string, PurchasableItem> s_Inventory = new Dictionary<string, PurchasableItem>();
    static readonly Dictionary<string, int> s_PurchaseCounts = new Dictionary<string, int>();

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseComplete;

    public static bool Initialised { get; private set; }

    public static void Initialise()
    {
        Initialised = true;
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    /// <summary>Adds an item to the inventory that the store offers.</summary>
    public static void RegisterItem(PurchasableItem item) => s_Inventory[item.Id] = item;

    public static PurchasableItem GetPurchasableItemById(string id) => id != null && s_Inventory.TryGetValue(id, out PurchasableItem item) ? item : null;

    public static int GetPurchaseCount(string id) => id != null && s_PurchaseCounts.TryGetValue(id, out int count) ? count : 0;

    public static int GetPurchaseCount(PurchasableItem item) => item == null ? 0 : GetPurchaseCount(item.Id);

    /// <summary>Only tests call this: no purchase can be made here.</summary>
    public static void SetPurchaseCountForTest(string id, int count) => s_PurchaseCounts[id] = count;

    /// <summary>Nothing is bought, so onPurchaseComplete is never raised.</summary>
    public static void initiatePurchase(string id)
    {
        Debug.Log(string.Format("Unibiller: purchase of '{0}' not possible here.", id));
    }

    public static decimal GetCurrencyBalance(string currencyId)
    {
        return decimal.Parse(PlayerPrefs.GetString(Key(currencyId), "0"), CultureInfo.InvariantCulture);
    }

    public static void CreditBalance(string currencyId, decimal amount)
    {
        PlayerPrefs.SetString(Key(currencyId), (GetCurrencyBalance(currencyId) + amount).ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>Refuses to take more than the balance holds.</summary>
    public static bool DebitBalance(string currencyId, decimal amount)
    {
        decimal balance = GetCurrencyBalance(currencyId);
        if (balance < amount)
        {
            return false;
        }
        PlayerPrefs.SetString(Key(currencyId), (balance - amount).ToString(CultureInfo.InvariantCulture));
        return true;
    }

    static string Key(string currencyId) => "unibill.currency." + currencyId;

    internal static void Reset()
    {
        Initialised = false;
        onBillerReady = null;
        onPurchaseComplete = null;
        s_Inventory.Clear();
        s_PurchaseCounts.Clear();
    }
}
