/*
 * Resizes the attached UIWidget once to cover the whole screen in UIRoot units, then removes
 * itself.
 */
using UnityEngine;

//遊ぶトップ画面のsliding panel用のコンポーネント
public class UIAutoFullContener : MonoBehaviour
{
	[SerializeField] protected float width;
	[SerializeField] protected float height;
	protected UIRoot _uiroot;
	protected UIWidget _widget;

	public void Update()
	{
		if(_uiroot == null)
		{
			_uiroot = SingletonMonoBehaviour<UIRootScale>.instance.GetComponent<UIRoot>();
		}

		// Converts pixels to UI units. For example, maximumHeight 1280 on a 1920-pixel-high screen
		// gives a ratio of 0.667, so a 1080-pixel-wide screen yields width 720.
		float ratio = (((float)_uiroot.maximumHeight) / Screen.height);


		if (_widget == null)
		{
			_widget = GetComponent<UIWidget>();
		}
		
		_widget.height = (int)(Screen.height * ratio);
		_widget.width = (int)(Screen.width * ratio);

		Destroy(this);
	}
}
