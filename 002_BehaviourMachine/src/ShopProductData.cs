/*
 * Plain data holder for one shop entry: the product on sale, its name, list and discounted price,
 * owned count, sale-period and ticket details, and its ticket results.
 */
using System.Collections.Generic;
using UnityEngine;
using QuaviNex;

public class ShopProductData {

	public Product product;         // 現在販売中の商品
	public string name;             // タイトル（商品名）
	public float defaultPrice;      // (割り引き前)定価	
	public float price;             // 割引き後の価格
	public int count;               // 所持

	public int limitedCount;        // 期間限定の商品
	public int freeGem;             // 無課金
	public int description;         // 説明文

	public string endDateTime;      // アイテム・ジュエルの購入期限

	public CommodityType commodityType;     //  商品区分

	public Ticket ticket;           // チケット

	public int productType;         //  商品種別

	public string ticketEndDatetime;        // チケット有効期限





    /// <summary>
    /// Starts as an empty list rather than null, so callers can add to it or loop over it straight
    /// away.
    /// </summary>
    public List<ShopTicketResult> shopTicket =  new List<ShopTicketResult>() {};
}
