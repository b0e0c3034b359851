/*
 * Keeps a list of Unity objects looked up by object name, with a static instance set by whichever
 * component runs Awake last.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticHolder<T> : MonoBehaviour where T : UnityEngine.Object
{
    /// <summary>
    /// Each closed generic type, such as StaticHolder&lt;Texture&gt;, has its own separate static
    /// field.
    /// </summary>
    public static StaticHolder<T> instance;

    [SerializeField]
    List<T> _HoldList
    {
        get
        {
            if (_holded == null)
            {
                _holded = new List<T>();
            }
            return _holded;
        }
    }

    [SerializeField]
    protected List<T> _holded;

    public void Awake()
    {
        instance = this;
    }

    public void Add(T value)
    {
        // Adds nothing if the object is already in the list.
        if (!_HoldList.Contains(value))
        {
            _HoldList.Add(value);
        }
    }

    public void Remove(T value)
    {
        // Removes by name, so the first held object with that name is removed, and it may not be
        // the object passed in.
        Remove(value.name);
    }
    public void Remove(string valueName)
    {
        T selected = Get(valueName);

        if (selected != null)
        {
            _HoldList.Remove(selected);
        }
    }

    public T Get(string valueName)
    {
        foreach (T t in _HoldList)
        {
            if (t.name.Equals(valueName))
            {
                return t;
            }
        }
        return null;
    }

    public bool Contains(string valueName)
    {
        foreach (T t in _HoldList)
        {
            if (t.name.Equals(valueName))
            {
                return true;
            }
        }
        return false;
    }
}
