/*
 * Hides its own GameObject once it has been active for more than duration seconds.
 */
using UnityEngine;

public class DeactiveTimer : MonoBehaviour
{
	public float duration = 1f;
	
	private float spentTime;

	/// <summary>
	/// Setting this moves the countdown. For example, duration minus 0.2 leaves about 0.2 seconds.
	/// </summary>
	public float SpentTime {
		set {
			this.spentTime = value;
		}
	}

	void OnEnable()
	{
		spentTime = 0f;
	}

	void Update ()
	{
		this.spentTime += Time.deltaTime;
		if(this.duration < this.spentTime)
		{
			this.gameObject
				.SetActive(false);
		} 
	}
}
