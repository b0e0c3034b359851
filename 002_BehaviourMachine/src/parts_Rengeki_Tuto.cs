/*
 * Tutorial panel that checks a chain of attacks step by step. Each frame UpdateRun compares the
 * local player's current chain against the expected _chains sequence, ticks off matched steps, and
 * places a timing ring over the next button, filled from how much of the current attack and finish
 * animations remains. Per-step sprites are looked up by numbered names in AwakeRun; the ring and
 * miss effect are found by object name and kept in static fields shared by every instance, cleared
 * again on disable. A wrong finisher, or a chain that ends early, shows the miss effect until the
 * player idles and starts a new chain.
 */
using System;
using System.Linq;
using UnityEngine;

public class parts_Rengeki_Tuto : UIParts2
{
	[SerializeField]
	protected ChainInfo[] _chains;

	/// <summary>
	/// Per-step sprites, indexed like _chains and filled in AwakeRun; an entry stays null if its
	/// sprite is missing.
	/// </summary>
	protected UISprite[] _checkmarks;

	protected UISprite[] _btns;

	protected UISprite[] _arrows;

	/// <summary>
	/// The matchCount the timing ring was last reset for; -1 when none.
	/// </summary>
	protected int _currentIndex = -1;

	protected bool _resetFlag;

	/// <summary>
	/// Static, so every instance shares one timing ring and one miss effect.
	/// </summary>
	protected static parts_Rengeki_TimingCircle _circle;

	protected static StageEffect _miss;

	/// <summary>
	/// The matchCount whose completion particle has already played, so it pops once per step; -1
	/// when none.
	/// </summary>
	protected int _currentStateIndex = -1;

	/// <summary>
	/// True while a chain is under way and its last step has not been matched; a miss is only
	/// reported while it is set.
	/// </summary>
	protected bool isChecking;

	/// <summary>
	/// Keeps the miss effect on screen until the player's chain list has emptied once.
	/// </summary>
	protected bool MissAfterIdled;

	public static bool isAlive
	{
		get;
		protected set;
	}

	protected override void AwakeRun()
	{
		base.AwakeRun();
		if (this._checkmarks == null)
		{
			this._checkmarks = new UISprite[this._chains.Length];
		}
		if (this._btns == null)
		{
			this._btns = new UISprite[this._chains.Length];
		}
		if (this._arrows == null)
		{
			this._arrows = new UISprite[this._chains.Length];
		}
		for (int i = 0; i < this._checkmarks.Length; i++)
		{
			// Keys are numbered from 01: step i = 0 uses "spr_Check_01", "spr_Btn_01" and
			// "spr_Arrow_01".
			string checkKey = "spr_Check_" + (i + 1).ToString("D2");
			if (this._UISpriteDic.ContainsKey(checkKey))
			{
				this._checkmarks[i] = this._UISpriteDic[checkKey];
			}
			string btnKey = "spr_Btn_" + (i + 1).ToString("D2");
			if (this._UISpriteDic.ContainsKey(btnKey))
			{
				this._btns[i] = this._UISpriteDic[btnKey];
			}
			string arrowKey = "spr_Arrow_" + (i + 1).ToString("D2");
			if (this._UISpriteDic.ContainsKey(arrowKey))
			{
				this._arrows[i] = this._UISpriteDic[arrowKey];
			}
		}
		this.GetCircleReference();
	}

	protected void GetCircleReference()
	{
		if (parts_Rengeki_Tuto._circle != null)
		{
			return;
		}
		GameObject circleObject = GameObject.Find("parts_Rengeki_TimingCircle");
		if (circleObject == null)
		{
			// The ring object may not exist yet, so the lookup is retried later through
			// WaitThenCallbackRoutine until it is found.
			CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, 2, delegate
			{
				this.GetCircleReference();
			});
			return;
		}
		parts_Rengeki_Tuto._circle = circleObject.GetComponent<parts_Rengeki_TimingCircle>();
		// Found objects are hidden at once; UpdateRun shows the ring when a step is matched and
		// the miss effect on a miss.
		parts_Rengeki_Tuto._circle.gameObject.SetActive(false);
		if (parts_Rengeki_Tuto._miss == null)
		{
			GameObject missObject = GameObject.Find("parts_Rengeki_Tuto_Miss");
			if (missObject != null)
			{
				parts_Rengeki_Tuto._miss = missObject.GetComponent<parts_Rengeki_Tuto_Miss>()._effect_root;
				parts_Rengeki_Tuto._miss.transform.localPosition = new Vector3(0f, -70f, 0f);
				parts_Rengeki_Tuto._miss.gameObject.SetActive(false);
			}
		}
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		if (parts_Rengeki_Tuto._circle == null && parts_Rengeki_TimingCircle.instance != null)
		{
			parts_Rengeki_Tuto._circle = parts_Rengeki_TimingCircle.instance;
			parts_Rengeki_Tuto._circle.gameObject.SetActive(false);
		}
		parts_Rengeki_Tuto.isAlive = true;
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();
		if (parts_Rengeki_Tuto._circle != null)
		{
			parts_Rengeki_Tuto._circle.gameObject.SetActive(false);
		}
		// Clearing the static reference makes the next enabled instance look the ring up again.
		parts_Rengeki_Tuto._circle = null;
		parts_Rengeki_Tuto.isAlive = false;
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();
		int matchCount = 0;
		if (parts_Rengeki_Tuto._miss != null && parts_Rengeki_Tuto._miss.gameObject.activeSelf)
		{
			// While the miss effect shows, updating stops until the player has idled and then
			// started a new chain; that clears the miss and restarts checking.
			if (!this.MissAfterIdled && PlayerCharacter.LocalPlayer._CurrentChainInfo.Count > 0)
			{
				if (parts_Rengeki_Tuto._circle != null)
				{
					parts_Rengeki_Tuto._circle.Reset(false);
				}
				parts_Rengeki_Tuto._miss.gameObject.SetActive(false);
				this.isChecking = false;
				this._currentStateIndex = -1;
			}
			else
			{
				return;
			}
		}
		if (PlayerCharacter.LocalPlayer == null)
		{
			return;
		}
		bool isMain = true;
		bool isMiss = false;
		if (PlayerCharacter.LocalPlayer._CurrentChainInfo.Count > 0)
		{
			this.isChecking = true;
			int i = 0;
			// Compares the player's chain to _chains entry by entry; entries beyond _chains are
			// ignored.
			while (i < PlayerCharacter.LocalPlayer._CurrentChainInfo.Count)
			{
				ChainInfo chainInfo = PlayerCharacter.LocalPlayer._CurrentChainInfo[i];
				if (i == 0)
				{
					// The first entry's isMain picks the mode: if true each step's isMain must
					// equal the expected one, if false it must be the opposite, so a whole
					// sequence begun from the other side still matches.
					isMain = chainInfo.isMain;
				}
				if (i >= this._chains.Length)
				{
					break;
				}
				// A matching finisher counts and ends the comparison.
				if (chainInfo.type == this._chains[i].type && isMain && chainInfo.isMain == this._chains[i].isMain && chainInfo.isFinish)
				{
					matchCount++;
					if (i == this._chains.Length - 1)
					{
						// Matching the last expected step ends checking, so a later empty chain is
						// not a miss.
						this.isChecking = false;
					}
					break;
				}
				if (chainInfo.type == this._chains[i].type && !isMain && chainInfo.isMain != this._chains[i].isMain && chainInfo.isFinish)
				{
					matchCount++;
					if (i == this._chains.Length - 1)
					{
						this.isChecking = false;
					}
					break;
				}
				// A matching non-finish step counts and the loop goes on to the next entry.
				if (chainInfo.type == this._chains[i].type && isMain && chainInfo.isMain == this._chains[i].isMain)
				{
					matchCount++;
					if (i == this._chains.Length - 1)
					{
						this.isChecking = false;
					}
				}
				else if (chainInfo.type == this._chains[i].type && !isMain && chainInfo.isMain != this._chains[i].isMain)
				{
					matchCount++;
					if (i == this._chains.Length - 1)
					{
						this.isChecking = false;
					}
				}
				else
				{
					// A wrong step resets the count; it is a miss only if that step was a
					// finisher.
					if (chainInfo.isFinish)
					{
						isMiss = true;
					}
					matchCount = 0;
					break;
				}
				if (i >= PlayerCharacter.LocalPlayer._CurrentChainInfo.Count)
				{
					break;
				}
				i++;
			}
		}
		else if (this.isChecking)
		{
			// The chain emptied before the last step matched, so it counts as a miss.
			isMiss = true;
		}
		if (this.isChecking && isMiss)
		{
			if (parts_Rengeki_Tuto._miss != null)
			{
				parts_Rengeki_Tuto._miss.gameObject.SetActive(true);
			}
			this.MissAfterIdled = true;
			// MissAfterIdled clears once the player's chain list is empty, letting the next chain
			// dismiss the miss.
			CoroutineExtensions.WaitThenCallbackRoutine(this, () => PlayerCharacter.LocalPlayer._CurrentChainInfo.Count < 1, delegate
			{
				this.MissAfterIdled = false;
			});
			this.isChecking = false;
		}
		else if (matchCount > 0)
		{
			if (!this._resetFlag)
			{
				// Remembers that progress was shown, so the reset branch below runs when matching
				// stops.
				this._resetFlag = true;
			}
			for (int j = 0; j < this._checkmarks.Length; j++)
			{
				if (this._checkmarks[j] != null)
				{
					// Step matchCount is the next button to press; matchCount is at least 1 here,
					// so j - 1 is the step just performed and its animations set the ring timing.
					if (j == matchCount)
					{
						this._checkmarks[j].gameObject.SetActive(false);
						string attackAnimName = PlayerCharacter.GetWeaponAnimationName(this._chains[j - 1].type, false, this._chains[j - 1].sequenceCount, this._chains[j - 1].curWeaponChainCount);
						string finishAnimName = PlayerCharacter.GetWeaponAnimationName(this._chains[j - 1].type, true, this._chains[j - 1].sequenceCount, this._chains[j - 1].curWeaponChainCount);
						float attackRemain = 0.25f;
						float finishRemain = 1f;
						if (PlayerCharacter.LocalPlayer.skeletonAnimation.AnimationName.EndsWith(attackAnimName))
						{
							// Remaining attack time in finish-clip lengths: normalizedTime 0.4
							// with a 0.5 s attack and a 1 s finish gives 0.6 × 0.5 = 0.3.
							attackRemain = 1f - PlayerCharacter.LocalPlayer.GetComponent<Animation>()[attackAnimName].normalizedTime;
							AnimationClip attackClip = PlayerCharacter.LocalPlayer.GetComponent<Animation>()[attackAnimName].clip;
							AnimationClip finishClip = PlayerCharacter.LocalPlayer.GetComponent<Animation>()[finishAnimName].clip;
							float lengthRatio = attackClip.length / finishClip.length;
							attackRemain *= lengthRatio;
							if (finishAnimName.Equals(PlayerCharacter.GetWeaponAnimationName(EquipWeaponType.hammer, true, 2, 1)))
							{
								// For this hammer finisher both parts fold into finishRemain as a
								// share of the total: (0.3 + 1) / (1 + 0.5) ≈ 0.87, with
								// attackRemain 0.
								finishRemain = (attackRemain + finishRemain) / (finishRemain + lengthRatio);
								attackRemain = 0f;
							}
						}
						else if (PlayerCharacter.LocalPlayer.skeletonAnimation.AnimationName.EndsWith(finishAnimName))
						{
							attackRemain = 0f;
							if (finishAnimName.Equals(PlayerCharacter.GetWeaponAnimationName(EquipWeaponType.hammer, true, 2, 1)))
							{
								// This finisher's progress is measured over 3 normalized units:
								// normalizedTime 1.5 gives (3 − 1.5) / 3 = 0.5.
								finishRemain = 3f - PlayerCharacter.LocalPlayer.GetComponent<Animation>()[PlayerCharacter.LocalPlayer.skeletonAnimation.AnimationName].normalizedTime;
								finishRemain /= 3f;
							}
							else
							{
								finishRemain = 1f - PlayerCharacter.LocalPlayer.GetComponent<Animation>()[PlayerCharacter.LocalPlayer.skeletonAnimation.AnimationName].normalizedTime;
							}
						}
						else if (!PlayerCharacter.LocalPlayer.skeletonAnimation.AnimationName.Contains("dodge"))
						{
							// Neither clip is playing, so the whole attack is taken as still to
							// come.
							attackRemain = 1f;
							AnimationClip attackClip = PlayerCharacter.LocalPlayer.GetComponent<Animation>()[attackAnimName].clip;
							AnimationClip finishClip = PlayerCharacter.LocalPlayer.GetComponent<Animation>()[finishAnimName].clip;
							float lengthRatio = attackClip.length / finishClip.length;
							attackRemain *= lengthRatio;
							if (finishAnimName.Equals(PlayerCharacter.GetWeaponAnimationName(EquipWeaponType.hammer, true, 2, 1)))
							{
								finishRemain = (attackRemain + finishRemain) / (finishRemain + lengthRatio);
								attackRemain = 0f;
							}
						}
						else
						{
							// During a dodge the loop stops here, leaving the ring and the later
							// steps as they were.
							break;
						}
						// With the first example on a non-hammer weapon, 0.3 + 1 × 0.75 = 1.05
						// goes to SetRingValue.
						finishRemain *= 0.75f;
						if (parts_Rengeki_Tuto._circle != null)
						{
							if (!parts_Rengeki_Tuto._circle.gameObject.activeSelf)
							{
								parts_Rengeki_Tuto._circle.gameObject.SetActive(true);
							}
							// The ring restarts only when the next step changes, not every frame.
							if (this._currentIndex != matchCount)
							{
								parts_Rengeki_Tuto._circle.Reset(false);
								this._currentIndex = matchCount;
								this._currentStateIndex = -1;
							}
							parts_Rengeki_Tuto._circle.transform.position = this._btns[j].transform.position;
							parts_Rengeki_Tuto._circle.SetRingValue((attackRemain + finishRemain) / 1f);
						}
						this._btns[j].color = Color.white;
						if (this._arrows[j] != null)
						{
							this._arrows[j].color = Color.white;
						}
					}
					else if (j == matchCount - 1)
					{
						// After the final step the ring is moved far off screen instead of being
						// hidden.
						if (j == this._checkmarks.Length - 1 && parts_Rengeki_Tuto._circle != null && parts_Rengeki_Tuto._circle.gameObject.activeSelf)
						{
							parts_Rengeki_Tuto._circle.transform.position = Vector3.one * -1500f;
						}
						if (this._currentStateIndex != matchCount)
						{
							if (parts_Rengeki_Tuto._circle != null)
							{
								parts_Rengeki_Tuto._circle.ParticlePop(this._btns[j].transform.position);
							}
							this._currentStateIndex = matchCount;
						}
						// The step just finished is checked and grayed, while its arrow stays
						// white to lead to the next button.
						this._checkmarks[j].gameObject.SetActive(true);
						this._btns[j].color = Color.gray;
						if (this._arrows[j] != null)
						{
							this._arrows[j].color = Color.white;
						}
					}
					else if (j < matchCount)
					{
						this._checkmarks[j].gameObject.SetActive(true);
						this._btns[j].color = Color.gray;
						if (this._arrows[j] != null)
						{
							this._arrows[j].color = Color.gray;
						}
					}
					else
					{
						// Steps not reached yet get no checkmark and a white button; their arrows
						// are left as they are.
						this._checkmarks[j].gameObject.SetActive(false);
						this._btns[j].color = Color.white;
					}
				}
			}
		}
		else if (this._resetFlag)
		{
			// With no match after progress was shown, the ring, both indices and every step's
			// sprites go back to their start state.
			if (parts_Rengeki_Tuto._circle != null)
			{
				parts_Rengeki_Tuto._circle.Reset(false);
				if (parts_Rengeki_Tuto._circle.gameObject.activeSelf)
				{
					parts_Rengeki_Tuto._circle.gameObject.SetActive(false);
				}
			}
			this._currentIndex = -1;
			this._currentStateIndex = -1;
			for (int k = 0; k < this._checkmarks.Length; k++)
			{
				if (this._checkmarks[k] != null && this._checkmarks[k].gameObject.activeSelf)
				{
					this._checkmarks[k].gameObject.SetActive(false);
				}
				if (this._btns[k] != null)
				{
					this._btns[k].color = Color.white;
				}
				if (this._arrows[k] != null)
				{
					this._arrows[k].color = Color.white;
				}
			}
		}
	}
}
