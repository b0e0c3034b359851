/*
 * Keeps one pooled instance per effect prefab name under this object, and places, links and shows
 * it on request. Effects are loaded in Start, or loaded on first use through AddEffect, and stored
 * by prefab name. PlayEffect and SetEffect both call EffectApply to place and orient the effect.
 * They then mark it as a one-shot or a held (set) effect before calling Reset. StopEffect and
 * StopEffectAll skip held effects, which end through UnsetEffect or StopEffectImmediate.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEffectManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by prefab name. A value may be null when the prefab had no StageEffect, Animator or
    /// ParticleSystem.
    /// </summary>
    public Dictionary<string, StageEffect> effects = new Dictionary<string, StageEffect>();

    public string loadCategory;

    public string[] loadEffects;

    /// <summary>
    /// Returns 0 when effects is null.
    /// </summary>
    public int effectCount
    {
        get
        {
            if ((this.effects != null))
            {
                return this.effects.Count;
            }
            return 0;
        }
    }
	// Use this for initialization
	void Start () {
	    // Names must be distinct, because AddEffect uses Dictionary.Add, which throws on a
	    // repeated key.
	    for(int i = 0; i < loadEffects.Length; i++)
        {
            AddEffect(loadCategory, loadEffects[i]);
        }
	}

	public StageEffect EffectApply(bool isRootFlip, string name, Vector3 pos, int lotate, bool flip, float weponFix, int FixCategory, int FlipType)
	{
		if (this.effects.ContainsKey(name))
		{
			StageEffect stageEffect = this.effects[name];
			if (stageEffect == null)
				return null;
			stageEffect.gameObject.SetActive(true);
			stageEffect.transform.parent.localPosition = Vector3.zero;
			// Mirrors x when the root is flipped, so pos (1, 2, 0) becomes (-1, 2, 0).
			stageEffect._PosDef = new Vector3(pos.x * (isRootFlip ? -1 : 1), pos.y, pos.z);
			if (flip)
			{
				stageEffect._LotDef = new Vector3(0, 180, lotate);
			}
			else
			{
				stageEffect._LotDef = new Vector3(0, 0, lotate);
			}
			// Negates the whole rotation for a flipped root. With flip true and lotate 30, this
			// gives (0, -180, -30).
			stageEffect._LotDef *= (isRootFlip ? -1 : 1);
			// A positive weponFix attaches the effect through LinkTransform to a hand or weapon of
			// this object's parent. Otherwise any existing link is removed, so the effect keeps
			// its own transform.
			if (weponFix > 0)
			{
				LinkTransform linkTransform = stageEffect.gameObject.GetComponent<LinkTransform>();

				if (linkTransform == null)
				{
					// Position and rotation linking are switched on only when the component is
					// first added, so a reused component keeps its earlier settings.
					linkTransform = stageEffect.gameObject.AddComponent<LinkTransform>();

					linkTransform._LinkPos = true;
					linkTransform._LinkRot = true;
				}

				linkTransform.enabled = true;

				linkTransform._TraTarget = this.transform.parent;

				// 1 links to the left hand, 2 to the right hand, 3 to the weapon without rotation,
				// and any other value to the weapon.
				if(FixCategory == 1)
					linkTransform._LinkTransForm = LinkTransform._LINK_TRANSFORM.L_HAND;
				else if (FixCategory == 2)
					linkTransform._LinkTransForm = LinkTransform._LINK_TRANSFORM.R_HAND;
				else if (FixCategory == 3)
				{
					linkTransform._LinkTransForm = LinkTransform._LINK_TRANSFORM.WEAPON;
					linkTransform._LinkRot = false;
				}
				else
					linkTransform._LinkTransForm = LinkTransform._LINK_TRANSFORM.WEAPON;

				// The offsets are copied before the FlipType changes below, so those changes reach
				// the StageEffect defaults but not the link offsets.
				linkTransform._PosOffset = stageEffect._PosDef;
				linkTransform._RotOffset = stageEffect._LotDef;

				linkTransform.rotateReverse = flip;

				linkTransform._offsetWeapon = weponFix;

				// For a flipped root, FlipType 1 sets the scale default to -2 on x, and FlipType 2
				// adds 180 degrees around x. For an unflipped root, FlipType 1 sets the scale
				// default to zero.
				if (FlipType == 1)
				{
					stageEffect._SclDef = new Vector3(isRootFlip ? -2 : 0, 0, 0);
				}
				else if (FlipType == 2)
				{
					stageEffect._LotDef += new Vector3(isRootFlip ? 180 : 0, 0, 0);
				}
			}
			else //ロックオンネイルとかみたいな特殊回転
			{
				LinkTransform linkTransform = stageEffect.gameObject.GetComponent<LinkTransform>();

				if (linkTransform != null)
				{
					Destroy(linkTransform);
				}


				if (FlipType == 1)
				{
					stageEffect._SclDef = new Vector3(isRootFlip ? -2 : 0, 0, 0);
				}
				else if (FlipType == 2)
				{
					stageEffect._LotDef += new Vector3(isRootFlip ? 180 : 0, 0, 0);
				}
			}
			return stageEffect;
		}

		// An unknown name is loaded from loadCategory and applied once more. If loading fails, the
		// key stays absent and null is returned; otherwise the key now exists, so the retry
		// recurses at most once.
		AddEffect(this.loadCategory, name);

		if (!this.effects.ContainsKey(name))
			return null;
		return EffectApply(isRootFlip, name, pos, lotate, flip , weponFix, FixCategory, FlipType);
	}

    public StageEffect PlayEffect(bool isRootFlip, string name, Vector3 pos, int lotate, bool flip, float weponFix, int FixCategory, int FlipType = 0)
    {
		StageEffect stageEffect = EffectApply(isRootFlip, name, pos, lotate, flip, weponFix, FixCategory, FlipType);
		if (stageEffect != null)
        {
			// One-shot mode lets StopEffect and StopEffectAll deactivate the effect.
			stageEffect.isSetEffectMode = false;
			stageEffect.Reset();
            return stageEffect;
        }
        return null;
    }

    public StageEffect SetEffect(bool isRootFlip, string name, Vector3 pos, int lotate, bool flip, float weponFix, int FixCategory, int FlipType = 0)
    {
		StageEffect stageEffect = null;
		if (this.effects.ContainsKey(name))
		{
			// A held effect that is already active is returned with its current placement. Reset
			// still runs on it below.
			if (this.effects[name] != null && this.effects[name].gameObject.activeSelf == true)
			{
				stageEffect = this.effects[name];
			}
			else
			{
				stageEffect = EffectApply(isRootFlip, name, pos, lotate, flip, weponFix, FixCategory, FlipType);
			}
		}
		else
		{
			stageEffect = EffectApply(isRootFlip, name, pos, lotate, flip, weponFix, FixCategory, FlipType);
		}
		if (stageEffect != null)
        {
			stageEffect.isSetEffectMode = true;
			stageEffect.Reset();
            return stageEffect;
        }
        return null;
    }

    public bool IsSettingEffect(string name)
    {
        if (this.effects.ContainsKey(name))
        {
            StageEffect stageEffect = this.effects[name];

            if (stageEffect != null && stageEffect.isSetEffectMode)
            {
                // A held effect counts as set while its set count is positive or its object is
                // still active.
                return stageEffect._nowSetCount > 0 || stageEffect.gameObject.activeSelf;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public void UnsetEffect(string name)
    {
        if (this.effects.ContainsKey(name))
        {
            StageEffect stageEffect = this.effects[name];
            if (stageEffect != null && stageEffect.gameObject.activeSelf)
            {
                stageEffect.Unset();
            }
        }
    }

    public void StopEffect(string name)
    {
        if (this.effects.ContainsKey(name))
        {
            // Held effects are left alone here.
            if (this.effects[name] != null && !this.effects[name].isSetEffectMode)
            {
                if (this.effects[name].gameObject.activeSelf)
                {
                    this.effects[name].gameObject.SetActive(false);
                }
            }
        }
    }

    public void StopEffectImmediate(string name)
    {
        if (this.effects.ContainsKey(name))
        {
            StageEffect stageEffect = this.effects[name];
            if (stageEffect != null && stageEffect.gameObject.activeSelf)
            {
                // Unlike StopEffect, this also ends held effects.
                stageEffect.Deactivate();
            }
        }
    }

    public void StopEffectAll()
    {
        foreach (KeyValuePair<string, StageEffect> current in this.effects)
        {
            if ((current.Value != null) && (!current.Value.isSetEffectMode))
            {
                if(current.Value.gameObject.activeSelf)
                {
                    current.Value.ResetTransform();
                    current.Value.gameObject.SetActive(false);
                }
            }
        }
    }

    public void AddEffect(string category, string prefabName)
    {
        Object original = SingletonMonoBehaviour<ResourceManager>.instance.getResource(category, prefabName);
        if (original == null)
        {
            return;
        }
        GameObject effectObject = (GameObject)GameObject.Instantiate(original);
        if (effectObject != null)
        {
            // Uses the first StageEffect in the instance. Failing that, it adds one to the first
            // Animator child, or else to the first ParticleSystem child. If none of these exist,
            // null is stored under the name.
            StageEffect stageEffect = effectObject.GetComponentInChildren<StageEffect>();
            if(stageEffect == null)
            {
                var aniCompo = effectObject.GetComponentInChildren<Animator>();
                if(aniCompo != null)
                {
                    stageEffect = aniCompo.gameObject.AddComponent<StageEffect>();
                }
                else
                {
                    var particleComp = effectObject.GetComponentInChildren<ParticleSystem>();
                    if (particleComp != null)
                    {
                        stageEffect = particleComp.gameObject.AddComponent<StageEffect>();
                    }
                }
            }
            this.effects.Add(prefabName, stageEffect);
            // Parents the instance under this object at local origin until EffectApply places it.
            effectObject.transform.parent = this.transform;
            effectObject.transform.localPosition = Vector3.zero;
        }
    }
}
