/*
 * Keeps a skill gauge from 0 to 1 that refills at 0.025 per second and shows it as the fill of the
 * "SkillPoint" sprite; each skill use spends 0.33.
 */
using UnityEngine;

public class SkillButton : ButtonPrefabStorage
{
	private UISprite _sprite;
	private float _skillSp;

	// Use this for initialization
	void Start()
	{
		this.Instance<SkillButton>()._skillSp = 1;
		this.Instance<SkillButton>()._sprite = GameObject.Find("SkillPoint").GetComponent<UISprite>();
	}

	// Update is called once per frame
	void Update()
	{
		if (this.Instance<SkillButton>()._skillSp < 1)
		{
			// Filling from empty takes 40 s, and the last step may push the gauge slightly past 1.
			this.Instance<SkillButton>()._skillSp += Time.deltaTime * 0.025f;
		}
		this.Instance<SkillButton>()._sprite.fillAmount = _skillSp;
	}

	public override bool Pressed
	{
		get
		{
			// Presses count only above 0.33, the same cost that UseSkill takes.
			if (this.Instance<SkillButton>()._skillSp > 0.33f)
			{
				return base.Pressed;
			}
			else
			{
                return false;
			}
		}
	}

    public bool UseSkill()
    {
        if (this.Instance<SkillButton>()._skillSp > 0.33f)
        {
			// From full, three uses leave 0.01, and the next use then needs about 12.8 s of refill
			// to pass 0.33.
			this.Instance<SkillButton>()._skillSp -= 0.33f;
            return true;
        }
        return false;
    }
}
