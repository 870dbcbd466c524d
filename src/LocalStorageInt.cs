/*
 * An int in PlayerPrefs.
 */
using UnityEngine;

public class LocalStorageInt : LocalStorageT<int>
{
    public LocalStorageInt( string name, int defaultValue ) : base( name, defaultValue )
    {
    }

    protected override int Load()
    {
        // A key that was never set, or that Clear removed, reads as _defaultValue.
        return PlayerPrefs.GetInt( _name, _defaultValue );
    }

    protected override void Save( int value )
    {
        PlayerPrefs.SetInt( _name, value );
    }
}
