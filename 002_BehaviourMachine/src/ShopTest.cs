/*
 * Opens the UIShop screen via TownUIManager when the shop button handler is invoked.
 */
using UnityEngine;

public class ShopTest : MonoBehaviour {
    public void OnShopButton() {
        SingletonMonoBehaviour<TownUIManager>.instance.Open("UIShop", false);
    }
}
