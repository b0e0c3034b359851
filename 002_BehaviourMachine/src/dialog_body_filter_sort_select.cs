/*
 * Dialog body that stores the filter-and-sort part passed to InitFilterSort.
 */
using UnityEngine;

public class dialog_body_filter_sort_select : UIParts2
{
	public parts_filter_sort _PartsFilterSort;

	public void InitFilterSort(parts_filter_sort aPartsFilterSort)
	{
		_PartsFilterSort = aPartsFilterSort;
	}
}
