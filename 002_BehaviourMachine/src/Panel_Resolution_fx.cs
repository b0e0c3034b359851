/*
 * Plays a staged reveal of five animated objects. Awake hides all of them, Start shows the first,
 * then shows the second, fourth and fifth after 3.6 s and the third after 5 s. The back button
 * hides this panel and shows _panel, leaving the first and third objects active.
 */
using UnityEngine;

public class Panel_Resolution_fx : BaseViewController
{
	public GameObject _AnimObj01;
	public GameObject _AnimObj02;
	public GameObject _AnimObj03;
	public GameObject _AnimObj04;
	public GameObject _AnimObj05;

	public Animator _Anim01;
	public Animator _Anim02;
	public Animator _Anim03;
	public Animator _Anim04;
	public Animator _Anim05;

	public UIButton	_backBtn;

	public GameObject _panel;
	//--------------------------------------
	//--------------------------------------
	//--------------------------------------
	protected override void Awake()
	{
		base.Awake();

		//------------
		_AnimObj01.SetActive(false);
		_AnimObj02.SetActive(false);
		_AnimObj03.SetActive(false);
		_AnimObj04.SetActive(false);
		_AnimObj05.SetActive(false);

		if (_backBtn != null && _backBtn is UIButton) {
			EventDelegate.Add (_backBtn.onClick, OnBack);
		}
		//--------
	}
	//--------------------------------------
	//--------------------------------------
	//--------------------------------------
	protected override void Start()
	{
		base.Start();

		StartAnim();
	}

	private void StartAnim()
	{
		_AnimObj01.SetActive(true);

		// Both waits are scheduled together from Start, so the third object appears 1.4 s after
		// the others.
		this.WaitThenCallbackRoutine(3.6f, () => {
			_AnimObj02.SetActive(true);
			_AnimObj04.SetActive(true);
			_AnimObj05.SetActive(true);
		});

		this.WaitThenCallbackRoutine(5, () => {
			_AnimObj03.SetActive(true);
		});
	}

	public void OnBack()
	{
		_AnimObj01.SetActive(true);
		_AnimObj02.SetActive(false);
		_AnimObj03.SetActive(true);
		_AnimObj04.SetActive(false);
		_AnimObj05.SetActive(false);

		this.gameObject.SetActive(false);
		_panel.SetActive(true);
	}
}
