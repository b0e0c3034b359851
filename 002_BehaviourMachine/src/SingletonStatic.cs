/*
 * On first access, creates one shared T through its public parameterless constructor; each type
 * argument T gets its own _instance.
 */
using UnityEngine;

public class SingletonStatic<T>
{
    protected static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)System.Activator.CreateInstance(typeof(T));
            }

            return _instance;
        }
    }
}
