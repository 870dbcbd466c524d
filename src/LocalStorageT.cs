/*
 * One value kept in PlayerPrefs under its name, so it survives a restart. PlayerPrefs is the
 * only copy: Get reads it, Set writes it, and a name never written reads as the default value.
 */
using UnityEngine;

public abstract class LocalStorageT<T>
{
    protected string _name;

    protected T _defaultValue;

    public LocalStorageT( string name, T defaultValue )
    {
        _name = name;
        _defaultValue = defaultValue;
    }

    public T Value
    {
        get { return Get(); }
    }

    public T Get()
    {
        return Load();
    }

    public void Set( T value )
    {
        Save( value );
    }

    /// <summary>
    /// Stores the default value.
    /// </summary>
    public void Reset()
    {
        Save( _defaultValue );
    }

    /// <summary>
    /// Forgets the stored value, so the name reads as the default again.
    /// </summary>
    public void Clear()
    {
        PlayerPrefs.DeleteKey( _name );
    }

    protected abstract T Load();

    protected abstract void Save( T value );
}
