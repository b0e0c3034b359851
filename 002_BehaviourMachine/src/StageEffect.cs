/*
 * Drives one screen effect played by an Animator or, if there is none, by a ParticleSystem. In
 * normal mode it plays for _PlayCnt animation loops or particle cycles, then deactivates and
 * invokes _OnDone once. In set mode it stays up while a Set is outstanding, then fires a finish
 * trigger and deactivates after that animation ends. Start hides the object at once, and the
 * Animator is enabled only on activations after Start, so the owner shows it through SetActive.
 */
using UnityEngine;

public class StageEffect : MonoBehaviour {
	public enum EffectWaitingType {
		None,
		BattleMessage,
	}
	public EffectWaitingType effectWaitingType;

	public float _PlayCnt = 1f;
	
	private Animator _Animator;
	private ParticleSystem _ParticleSystem;
	private float _ParticleTime;
	
	public bool isSetEffectMode;
	public bool _nowSetting;
	public int _nowSetCount;
	
	public Vector3 _PosDef;
	public Vector3 _LotDef;
	public Vector3 _SclDef;
	
	private int _Cnt;
	
	private int _Layer;
	
	private bool _Init;
	private bool isFinising;
	
	private System.Collections.Generic.List<UIWidget> _UISpriteList = new System.Collections.Generic.List<UIWidget>();

	public bool isFinish;
	
	public System.Action _OnDone;

	private void Awake () {
		_Animator = GetComponent<Animator>();
		_ParticleSystem = GetComponent<ParticleSystem>();
		
		_UISpriteList.AddRange(GetComponentsInChildren<UIWidget>());
		
		if(_Animator != null) {
			_Animator.enabled = false;
		}
	}
	
	private void OnEnable () {
		_Cnt = 0;
		_ParticleTime = 0;
		if(_nowSetCount < 0) _nowSetCount = 0;
		
		if(_Init && _Animator != null) {
			_Animator.enabled = true;
		}
	}
	
	private void Start () {
		gameObject.SetActive(false);
		_Init = true;
	}
	
	public void Reset () {
		if(transform.parent != null) transform.parent.rotation = Quaternion.identity;
		transform.rotation = Quaternion.identity;
		_Cnt = 0;
		_ParticleTime = 0;
		
		if (isSetEffectMode) Set();
		else if(_Animator != null) _Animator.Play(_Animator.GetCurrentAnimatorStateInfo(0).nameHash, 0, 0);
		else if(_ParticleSystem != null) _ParticleSystem.Emit((int)_PlayCnt);
	}
	
	public void Set() {
		// The count is capped at 1. A second Set while already set does not retrigger; the start
		// trigger fires only when the count rises from 0.
		if(_nowSetCount >= 1) {
			_nowSetCount = 1;
		}
		else {
			if(_Animator != null) {
				_Animator.SetTrigger("start");
				_nowSetting = true;
			}
			_nowSetCount++;
		}
	}

	public void Unset() {
		_nowSetCount--;
		if(_nowSetCount < 0) _nowSetCount = 0;
	}

	public void Deactivate () {
		gameObject.SetActive(false);
		_nowSetting = false;
		_nowSetCount = 0;
		if(_OnDone != null) {
			_OnDone();
			_OnDone = null;
		}

		isFinising = false;
	}
	
	private void Update () {
		// In set mode with no outstanding Set, the first frame sends finish. Later frames wait
		// until the current state's normalizedTime reaches 1 before deactivating. Without an
		// Animator it deactivates at once.
		if(isSetEffectMode && _nowSetCount <= 0) {
			if(_Animator != null) {
				if(!isFinising) {
					_Animator.SetTrigger("finish");
					_nowSetting = false;

					isFinising = true;
				}
				else {
					AnimatorStateInfo info = _Animator.GetCurrentAnimatorStateInfo(0);
					if(info.normalizedTime >= 1f) {
						Deactivate ();
					}
				}
			}
			else {
				Deactivate ();
			}
		}
		else {
			if(isSetEffectMode && !_nowSetting) {
				if(_Animator != null) {
					_Animator.SetTrigger("start");
				}
				_nowSetting = true;
			}
		
			if(_Animator != null) {
				AnimatorStateInfo info = _Animator.GetCurrentAnimatorStateInfo(0);
				// For example, _PlayCnt 2 keeps the object until the animation state's
				// normalizedTime reaches 2.
				if(!isSetEffectMode && info.normalizedTime >= _PlayCnt) {
					gameObject.SetActive(false);
					if(_OnDone != null) {
						_OnDone();
						_OnDone = null;
					}
				}
				
				for(int i = 0; i < _UISpriteList.Count; i++) {
					_UISpriteList[i].UpdateVisibility(true, true);
				}
				
				if(_Cnt == 0) {
					transform.localEulerAngles = _LotDef;
				}
				// Position and scale follow the parent every frame, while the default rotation is
				// applied only on the first frame after enable or Reset.
				transform.position = transform.parent.position + _PosDef;
				transform.localScale = Vector3.one + _SclDef;
				
				_Cnt++;
			}
			else if(_ParticleSystem != null) {
				if(isSetEffectMode) {
					if(_ParticleSystem != null) {
						_ParticleTime += Time.deltaTime;
						
						float time = _ParticleSystem.startDelay;
						// Set mode emits one particle each time the accumulated time divided by
						// startDelay reaches _PlayCnt. For example, startDelay 0.5 and _PlayCnt 1
						// emit every 0.5 s.
						if((int)(_ParticleTime / time) >= _PlayCnt) {
							_ParticleSystem.Emit(1);
							_ParticleTime = 0;
						}
					}
				}
				else {
					_ParticleTime += Time.deltaTime;
					
					// One cycle lasts duration plus startLifetime. For example, 1 s plus 2 s with
					// _PlayCnt 2 hides the object after 6 s.
					float time = _ParticleSystem.duration + _ParticleSystem.startLifetime;
					if((int)(_ParticleTime / time) >= _PlayCnt) {
						gameObject.SetActive(false);
						if(_OnDone != null) {
							_OnDone();
							_OnDone = null;
						}
					}
					
					if(_Cnt == 0) {
						transform.localEulerAngles = _LotDef;
					}
					transform.position = transform.parent.position + _PosDef;
					transform.localScale = transform.parent.localScale + _SclDef;

					_Cnt++;
				}
			}
		}
	}

	public void ResetTransform(){
		transform.localScale = Vector3.zero;
		transform.position = _PosDef;
	}

	public float GetRemainTime() {
		// Remaining animation loops, clamped at zero. For example, _PlayCnt 1 at normalizedTime
		// 0.4 gives 0.6.
		float time = _PlayCnt - _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

		if(time < 0f) return 0f;

		return time;
	}
}
