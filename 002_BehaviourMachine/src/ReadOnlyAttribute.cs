using UnityEngine;

/// <summary>
/// インスペクター表示のみ
/// 変更は許さんぞ
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ReadOnlyAttribute"/> class.
	/// </summary>
	public ReadOnlyAttribute ()
	{
		
	}
}
