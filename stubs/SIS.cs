// Stand-in for the SIS in-app purchasing plug-in. Funds and purchases are kept in PlayerPrefs; the
// product catalogue is the project's IAPProducts data. A product with a virtual price is bought with
// funds at once; a real-money product goes to billing, and the billing stand-in answers unpaid.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SIS
{
    public class IAPCurrency
    {
        public string name;
        public int amount;
    }

    public class IAPObject
    {
        public string id;
        public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
        public string realPrice = "";
    }

    public static class IAPManager
    {
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        static List<IAPObject> products;

        static IAPManager()
        {
            Host.Resetting += () => purchaseSucceededEvent = purchaseFailedEvent = null;
        }

        public static IAPObject GetIAPObject(string id)
        {
            products ??= JsonConvert.DeserializeObject<List<IAPObject>>(Resources.Load<TextAsset>("IAPProducts").text);
            return products.Find(p => p.id == id);
        }

        public static void PurchaseProduct(string id)
        {
            var product = GetIAPObject(id);
            string error = product == null ? "unknown product " + id
                : product.virtualPrice.Count == 0 ? "billing: " + id + " was not paid"
                : product.virtualPrice.Exists(p => DBManager.GetFunds(p.name) < p.amount) ? "not enough funds for " + id : null;
            if (error != null)
            {
                Debug.Log("Purchase failed: " + error);
                purchaseFailedEvent?.Invoke(error);
                return;
            }
            foreach (var price in product.virtualPrice) DBManager.IncreaseFunds(price.name, -price.amount);
            PlayerPrefs.SetInt(DBManager.PurchasedKey + id, 1);
            purchaseSucceededEvent?.Invoke(id);
        }
    }

    public static class DBManager
    {
        internal const string FundsKey = "SIS.funds.", PurchasedKey = "SIS.purchased.";
        public static bool isPurchased(string id) => PlayerPrefs.GetInt(PurchasedKey + id) > 0;
        public static int GetFunds(string currency) => PlayerPrefs.GetInt(FundsKey + currency);
        public static void IncreaseFunds(string currency, int value) => PlayerPrefs.SetInt(FundsKey + currency, GetFunds(currency) + value);
    }
}
