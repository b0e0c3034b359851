/*
 * Test screen for purchases. SendAge registers and verifies the user's age when none is stored,
 * and GetProductList fetches the products and builds one ChargeItemButton row per product in a
 * scrolled grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test_Charge : MonoBehaviour 
{
	public UIScrollView productList_scroll;
	public UIGrid productList_grid;
	public GameObject productList_item;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void SendAge()
	{
		if(GameLibHelper.GetAgeData() == null)
		{
			// Verification runs only after registration succeeds; a failure in either step is just
			// logged.
			GameLibHelper.RegisterAge(false, null ,  new System.Action(() =>
			{
				GameLibHelper.VerifyAgeData(new System.Action(() => { }) ,  new System.Action<int, string>((code, error) =>
				{
					Debug.Log("Verify NG");
				}));
			}),
			new System.Action<int, string>((code, error) =>
			{
				Debug.Log("Register NG");
			}));
			
		}
	}
	
	// 商品一覧を取得するメソッドです。
	public void GetProductList()
	{
		// Moneky基盤へ商品一覧情報を問い合わせます。
		GameLibHelper.GetProductList(new System.Action<QuaviNex.ProductList>((list) =>
		{
			// 商品情報は複数返却されるので、リストから一つずつ取り出して、画面に表示されている課金商品リストを作成します。
			for (int i = 0, max = list.getProductCount(); i < max; i++)
			{
				QuaviNex.Product product = list.getProduct(i);
				GameObject		obj		= NGUITools.AddChild(productList_grid.gameObject, productList_item);
				obj.SetActive(true);
				
				if (obj != null)
				{
					ChargeItemButton itemButton = obj.GetComponent<ChargeItemButton>();
					// Component.name sets the GameObject's name, which Reset then shows in
					// labelName.
					itemButton.name = product.getName();
					itemButton.price = product.getPrice();
					itemButton.description = product.getDescription();
					itemButton.productId = product.getProductId();
					itemButton.Reset();
				}
			}
			// After all rows are added the grid lays them out, and the scroll view is reset a
			// frame later.
			productList_grid.Reposition();
			StartCoroutine(resetScrollView());
		}), new System.Action<int, string>((code, error) =>
		{
			Debug.Log("Get Product List NG");
			
		}));
	}
	public IEnumerator resetScrollView()
	{
		// Yielding a plain value waits one frame before the scroll position is reset.
		yield return true;
		productList_scroll.ResetPosition();
	}
}
