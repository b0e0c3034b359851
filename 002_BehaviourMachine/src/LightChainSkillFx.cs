/*
 * Owns a small pool of chain child effects and fires one per StartShot. If only one child is
 * assigned, Init clones it three times under this object at the same local position. Every child
 * is then initialised with the same player and skill data. StartShot enables the first inactive
 * child after _delayShot; StopShot, also used by CancelEffectAll, ends every active one.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System.Linq;

public class LightChainSkillFx : BaseSkillFx
{
    public LightChainChildSkillFx[] _shotFxList;
    public float _delayShot;
    private int childFxCloneNum = 3;
    
    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        
        // Cloning happens only when exactly one child is assigned; a longer list is used as given.
        if (_shotFxList.Length == 1)
        {
            var cloneResult = new List<LightChainChildSkillFx>();
            var baseCloneObj = _shotFxList[0].gameObject;
            var baseCloneComp = _shotFxList[0];
            
            cloneResult.Add(baseCloneComp);
            
            for (var i = 0 ; i < childFxCloneNum ; i++)
            {
                var go = Instantiate(baseCloneObj);
                go.ResetTransform(gameObject);
                // Set after ResetTransform so each clone sits where the original child sits.
                go.transform.localPosition = baseCloneObj.transform.localPosition;
                
                var comp = go.GetComponent<LightChainChildSkillFx>();
                cloneResult.Add(comp);
            }
            
            _shotFxList = cloneResult.ToArray();
        }

        foreach (var ch in _shotFxList)
        {
            ch.Init(player, skillId, slot_no, lv);
        }
    }

    public void StartShot()
    {
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayShot, () => {
            // First throws when no child is inactive, so with four children a fifth overlapping
            // shot finds none to use.
            var shotFx = _shotFxList.First(fx => !fx.gameObject.activeSelf);
            shotFx.gameObject.SetActive(true);
        });
    }
    
    public void StopShot()
    {
        foreach (var ch in _shotFxList)
        {
            if (ch.gameObject.activeSelf)
                ch.Deactivate();
        }
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();
        
        StopShot();
    }
}
