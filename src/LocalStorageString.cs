/*
 * A string in PlayerPrefs.
 */
using UnityEngine;

public class LocalStorageString : LocalStorageT<string>
{
    public LocalStorageString( string name, string defaultValue ) : base( name, defaultValue )
    {
    }

    protected override string Load()
    {
        // A key that was never set, or that Clear removed, reads as _defaultValue. Reset writes
        // that default, so the key then exists.
        return PlayerPrefs.GetString( _name, _defaultValue );
    }

    protected override void Save( string value )
    {
        PlayerPrefs.SetString( _name, value );
    }
}
