/*
 * A float in PlayerPrefs, stored as its round-trip text in the invariant culture.
 */
using System.Globalization;
using UnityEngine;

public class LocalStorageFloat : LocalStorageT<float>
{
    public LocalStorageFloat( string name, float defaultValue ) : base( name, defaultValue )
    {
    }

    protected override float Load()
    {
        string s = PlayerPrefs.GetString( _name, "" );
        float value;
        // Anything that does not parse gives the default, including the empty text that a key
        // never set reads as here. The invariant culture makes "1.5" parse the same on every
        // device locale.
        if( !float.TryParse( s, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) )
            return _defaultValue;
        return value;
    }

    protected override void Save( float value )
    {
        // "R" writes the float so that it parses back to exactly the same value in Load.
        PlayerPrefs.SetString( _name, value.ToString( "R", CultureInfo.InvariantCulture ) );
    }
}
