// Stand-in for the BinaryEgo shop (a billing service): nothing is paid here, so no product has a price
// and there is never enough money; purchases do nothing.
using UnityEngine;

namespace BinaryEgo
{
    public class ShopManager : MonoBehaviour
    {
        public int GetPrice(string productId) => 0;
        public bool IsEnoughMoney(string productId) => false;
        public void BuyItem(string productId) { }
        public void BuyExpBoost(string productId) { }
        public void BuyRandomPack(string productId) { }
    }
}
