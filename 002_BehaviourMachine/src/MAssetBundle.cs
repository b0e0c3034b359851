/*
 * Adds to the asset bundle row a file name that always ends in .unity3d.
 */
using System;

//====================================================================================================
/*!
	@file	MAssetBundle.cs
	@brief	マスタデータ_アセットバンドルデータクラス
	@note
					m_asset_bundle
*/
//====================================================================================================
[System.Serializable]
public class MAssetBundle : BaseMAssetBundle
{
	public string bundleFileName{
		get{
			// Contains matches anywhere, so "a.unity3d" is returned unchanged while "a" becomes
			// "a.unity3d".
			if(bundle_category.Contains(".unity3d"))
			{
				return bundle_category;
			}
			return bundle_category + ".unity3d";
		}
	}
}
