/*
 * Keeps a list of Switcher children so that only one is active at a time. The edit update adds a
 * Switcher, linked to this root, to each direct child that lacks one and registers it, then drops
 * destroyed entries. A child that already has a Switcher is not added to the list there. Activate
 * and DeactivateElse act only on switchers in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitcherRoot : ExecInEditNoLateUpdate
{
    public List<Switcher> _SwitcherList = new List<Switcher>();

    protected override void UpdateEdit()
    {
        foreach (Transform switcherTransform in transform)
        {
            if (switcherTransform != transform)
            {
                Switcher switcher = switcherTransform.gameObject.GetComponent<Switcher>();
                if (!switcher)
                {
                    switcher = switcherTransform.gameObject.AddComponent<Switcher>();
                    switcher._Root = this;
                    _SwitcherList.Add(switcher);
                }
            }
        }

        // Removal happens after the scan so the list is not changed while it is being indexed;
        // destroyed objects compare equal to null.
        List<Switcher> deleteList = new List<Switcher>();

        for (int i = 0; i < _SwitcherList.Count; i++)
        {
            if (_SwitcherList[i] == null)
            {
                deleteList.Add(_SwitcherList[i]);
            }
        }

        for (int i = 0; i < deleteList.Count; i++)
        {
            _SwitcherList.Remove(deleteList[i]);
        }
    }

    public void DeactivateElse(Switcher aSwicher)
    {
        for (int i = 0; i < _SwitcherList.Count; i++)
        {
            // Skips the caller and destroyed entries, and switches off only objects that are still
            // active.
            if (aSwicher != _SwitcherList[i] &&  _SwitcherList[i] != null && _SwitcherList[i].gameObject.activeSelf)
            {
                _SwitcherList[i].gameObject.SetActive(false);
            }
        }
    }

    public GameObject GetSwicherObj(string aSwicherName)
    {
        GameObject result = null;
        for (int i = 0; i < _SwitcherList.Count; i++)
        {
            if (_SwitcherList[i].name == aSwicherName)
            {
                result = _SwitcherList[i].gameObject;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// For example, with switchers A, B and C, Activate("B") turns this root on if needed, hides A
    /// and C, shows B and returns B's object. With no match, all are hidden and null is returned.
    /// </summary>
    public GameObject Activate(string aActivateName)
    {
        GameObject activatedObj = null;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
            
            
        for (int i = 0; i < _SwitcherList.Count; i++)
        {
            if (_SwitcherList[i])
            {
                if (_SwitcherList[i].name == aActivateName)
                {
                    if (!_SwitcherList[i].gameObject.activeSelf)
                    {
                        _SwitcherList[i].gameObject.SetActive(true);
                    }
                    activatedObj = _SwitcherList[i].gameObject;
                }
                else
                {
                    _SwitcherList[i].gameObject.SetActive(false);
                }
            }
        }

        return activatedObj;
    }
}
