/*
 * Turns a UI button into a shop purchase for productId and keeps its child Text showing that
 * product's price from ShopManager. The price is refreshed in Start and again on each OnEnable.
 * Both the price refresh and a click do nothing while the shop singleton is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using BinaryEgo;
using CyneVik.Utils;

public class BuyItemButton : MonoBehaviour {

	public string productId;

	// Use this for initialization
	void Start () {
		// subscribe our Buy Function to our buttons onClick event
		GetComponent<Button>().onClick.AddListener(OnBuyClick);
		UpdatePricetext(); // set our buttons price
	}
	
	private void OnBuyClick()
	{
		if (SimpleSingleton<ShopManager>.Instance == null)
		{
			return; // IAP not initialized, return
		}

		if (!SimpleSingleton<ShopManager>.Instance.IsEnoughMoney(productId))
			{
			// When funds are short, no purchase is made: it climbs to the nearest
			// TabrectLastSetter, takes the first child of the first child of that object's parent,
			// and switches on its Toggle.
			GameObject root = gameObject.GetClosestParentComponent<TabrectLastSetter>().transform.parent.GetChild(0).GetChild(0).gameObject;
			root.GetComponent<Toggle>().isOn = true;
			return;
		}

		if(productId.StartsWith("exp_boost"))
		{
			 SimpleSingleton<ShopManager>.Instance.BuyExpBoost(productId);
            return;
        }
			
		if(productId == "random_pack")
		{
			SimpleSingleton<ShopManager>.Instance.BuyRandomPack(productId);
            return;
		}
		
        SimpleSingleton<ShopManager>.Instance.BuyItem(productId);

    }

    private void OnEnable()
    {
        UpdatePricetext();
    }

    private void UpdatePricetext()
	{
		if (SimpleSingleton<ShopManager>.Instance == null)
		{
			return; // IAP not initialized, return
		}

		int price = 0;

        price = SimpleSingleton<ShopManager>.Instance.GetPrice(productId);
        
        GetComponentInChildren<Text>(true).text = price.ToString();
		
	}
}
