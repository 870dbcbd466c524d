/*
 * A bool in PlayerPrefs, stored as the int 1 or 0.
 */
using UnityEngine;

public class LocalStorageBool : LocalStorageT<bool>
{
    public LocalStorageBool( string name, bool defaultValue ) : base( name, defaultValue )
    {
    }

    protected override bool Load()
    {
        return PlayerPrefs.GetInt( _name, _defaultValue ? 1 : 0 ) != 0;
    }

    protected override void Save( bool value )
    {
        PlayerPrefs.SetInt( _name, value ? 1 : 0 );
    }
}
