/*
 * Holds a commodity's type, id and a count that starts at zero.
 */
using UnityEngine;

public class CommodityData
{
	public int _CommodityType;
	public int _CommodityId;
	public int _Commodity_num;
	
	public CommodityData (int commodityType, int commodityId)
	{
		_CommodityType = commodityType;
		_CommodityId = commodityId;
		_Commodity_num = 0;
	}
}
