using UnityEngine;

/// <summary>
/// インスペクター表示のみ
/// 変更は許さんぞ
/// </summary>
public class ShowOnlyAttribute : PropertyAttribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ShowOnlyAttribute"/> class.
	/// </summary>
	public ShowOnlyAttribute()
	{
		
	}
}
