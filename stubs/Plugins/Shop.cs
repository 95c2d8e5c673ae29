// Stand-in for the BinaryEgo shop (a billing service): nothing is paid here, so no product has a price
// and there is never enough money, unless a test sets them; purchases are only recorded.
using System.Collections.Generic;
using UnityEngine;

namespace BinaryEgo
{
    public class ShopManager : MonoBehaviour
    {
        readonly Dictionary<string, int> prices = new Dictionary<string, int>();
        int money;
        /// <summary>Stand-in only: the purchases asked for, as "BuyItem:id", "BuyExpBoost:id", "BuyRandomPack:id".</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>Stand-in only.</summary>
        public void SetMoney(int amount) => money = amount;
        /// <summary>Stand-in only.</summary>
        public void SetPrice(string productId, int price) => prices[productId] = price;

        public int GetPrice(string productId) => prices.TryGetValue(productId, out var p) ? p : 0;
        public bool IsEnoughMoney(string productId) => prices.TryGetValue(productId, out var p) && money >= p;
        public void BuyItem(string productId) => Requests.Add("BuyItem:" + productId);
        public void BuyExpBoost(string productId) => Requests.Add("BuyExpBoost:" + productId);
        public void BuyRandomPack(string productId) => Requests.Add("BuyRandomPack:" + productId);
    }
}
