/*
 * Keyed value store that raises change events: Set stores a value and, only when it differs from
 * the stored one, calls every handler registered for that key with (new, old). BBCache binds one
 * key to a typed local copy whose Value setter writes through to the board. LocalStorageBB also
 * mirrors that key into a LocalStorageT instance and seeds the board from it at construction. The
 * emit loop tolerates handlers that subscribe or unsubscribe while an event is running.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// object 黑板
/// </summary>
public class BlackBoard : BlackBoard<object>
{
}

/// <summary>
/// 黑板
/// </summary>
public class BlackBoard<T>
{
    /// <summary>
    /// Current value per key; keys never set read back as default(T) through Get.
    /// </summary>
    private Dictionary<string, T> _values = new Dictionary<string, T>();

    /// <summary>
    /// Handlers per key in subscription order; Off removes a list once it is empty, so any key
    /// present here has at least one handler.
    /// </summary>
    private Dictionary<string, List<System.Action<T, T>>> _dict = new Dictionary<string, List<System.Action<T, T>>>();

    public BlackBoard()
    {
    }

    public void On( string name, System.Action<T, T> handler )
    {
        // Adding the same delegate twice for one key is ignored, so each handler runs once per
        // emit.
        if( !_dict.TryGetValue( name, out var list ) )
            list = _dict[ name ] = new List<System.Action<T, T>>();
        else if( list.Contains( handler ) ) return;
        list.Add( handler );
    }

    public void Off( string name, System.Action<T, T> handler )
    {
        if( !_dict.TryGetValue( name, out var list ) )
            return;
        list.Remove( handler );
        if( list.Count == 0 )
            _dict.Remove( name );
    }

    public void Listen( bool isOn, string name, System.Action<T, T> handler )
    {
        if( isOn )
            On( name, handler );
        else
            Off( name, handler );
    }

    protected void Emit( string name, T value1, T value2 )
    {
        if( !_dict.TryGetValue( name, out var list ) )
            return;
        // The loop re-reads list.Count and advances only when the list did not shrink, so a
        // handler that removes itself does not make its successor get skipped: with [A, B, C], if
        // A calls Off(A) the count drops from 3 to 2, i stays 0, and B, now at index 0, runs next.
        // Handlers added during the emit are appended and run in the same pass.
        int i = 0, lenBefore = list.Count;
        while( i < list.Count )
        {
            try
            {
                list[ i ].Invoke( value1, value2 );
            }
            catch( System.Exception e )
            {
                // The log reads old -> new; a throwing handler is logged and the remaining
                // handlers still run.
                Debug.LogError( "[BlackBoard] Emit error with name : " + name + ", " + value2 + " -> " + value1 );
                Debug.LogError( e );
            }

            var lenAfter = list.Count;
            if( lenBefore <= lenAfter )
            {
                i++;
            }
            lenBefore = lenAfter;
        }
    }

    public T Get( string name )
    {
        _values.TryGetValue( name, out var value );
        return value;
    }

    public void Set( string name, T value )
    {
        // A missing key compares as default(T), so setting a new key to its default stores nothing
        // and emits nothing.
        var oldValue = Get( name );
        // object.Equal兼容：当 T 为 object 并发生赋值时，Equal会拆箱，从而两个同值的int判断不等。
        if( object.Equals( oldValue, value ) )
            return;
        _values[ name ] = value;
        // The value is stored before emitting, so handlers that call Get already see the new
        // value.
        Emit( name, value, oldValue );
    }
}

/// <summary>
/// 绑定黑板数据
/// </summary>
public class BBCache<T>
{
    protected BlackBoard _bb;

    protected string _name;

    protected T _value;

    public BBCache( BlackBoard bb, string name )
        : this( bb, name, default( T ) )
    {
    }

    /// <param name="defaultValue">因为有时候会修改黑板数据，但是此时 handler 未绑定，所以为了保证数据一致性，需要传入此参数，将初始化数据赋值</param>
    public BBCache( BlackBoard bb, string name, T defaultValue )
    {
        _bb = bb;
        _name = name;
        _value = defaultValue;
        // Pushes the default into the shared board, which emits to existing handlers for this key
        // if it differs from what the board held.
        bb.Set( name, defaultValue );
    }

    public void On( System.Action<object, object> handler )
    {
        _bb.On( _name, handler );
    }

    public void Off( System.Action<object, object> handler )
    {
        _bb.Off( _name, handler );
    }

    public void Listen( bool isOn, System.Action<object, object> handler )
    {
        _bb.Listen( isOn, _name, handler );
    }

    public virtual T Value
    {
        get { return _value; }
        set
        {
            // object.Equal兼容：当 T 为 object 并发生赋值时，Equal会拆箱，从而两个同值的int判断不等。
            if( object.Equals( _value, value ) )
                return;
            // _value changes only through this setter; a direct Set on the board under the same
            // key is not reflected here.
            _value = value;
            _bb.Set( _name, value );
        }
    }
}

public abstract class LocalStorageBB<T, T2> : BBCache<T>
    , ILocalStorage where T2 : LocalStorageT<T>
{
    protected T2 _ls;

    public LocalStorageBB( BlackBoard bb, string name, T defaultValue ) : base( bb, name, defaultValue )
    {
        // The base constructor has already pushed defaultValue to the board; the storage value
        // then replaces it there and in _value, so a listener already on this key may see two
        // emits.
        _ls = CreateLS( name, defaultValue );
        bb.Set( name, _ls.Value );
        _value = _ls.Value;
    }

    protected abstract T2 CreateLS( string name, T defaultValue );

    public override T Value
    {
        get { return _value; }
        set
        {
            // object.Equal兼容：当 T 为 object 并发生赋值时，Equal会拆箱，从而两个同值的int判断不等。
            if( object.Equals( _value, value ) )
                return;
            _value = value;
            _ls.Set( value );
            _bb.Set( _name, value );
        }
    }

    public void Update()
    {
        // Writes the storage's current value back through Set without touching _value or the
        // board.
        _ls.Set( _ls.Get() );
    }

    public void Reset()
    {
        _ls.Reset();
    }

    public void Clear()
    {
        _ls.Clear();
    }
}

public class LocalStorageBBBool : LocalStorageBB<bool, LocalStorageBool>
{
    public LocalStorageBBBool( BlackBoard bb, string name ) : this( bb, name, false )
    {
    }

    public LocalStorageBBBool( BlackBoard bb, string name, bool defaultValue ) : base( bb, name, defaultValue )
    {
    }

    protected override LocalStorageBool CreateLS( string name, bool defaultValue )
    {
        return new LocalStorageBool( name, defaultValue );
    }
}

public class LocalStorageBBInt : LocalStorageBB<int, LocalStorageInt>
{
    public LocalStorageBBInt( BlackBoard bb, string name ) : this( bb, name, 0 )
    {
    }

    public LocalStorageBBInt( BlackBoard bb, string name, int defaultValue ) : base( bb, name, defaultValue )
    {
    }

    protected override LocalStorageInt CreateLS( string name, int defaultValue )
    {
        return new LocalStorageInt( name, defaultValue );
    }
}

public class LocalStorageBBFloat : LocalStorageBB<float, LocalStorageFloat>
{
    public LocalStorageBBFloat( BlackBoard bb, string name ) : this( bb, name, 0 )
    {
    }

    public LocalStorageBBFloat( BlackBoard bb, string name, float defaultValue ) : base( bb, name, defaultValue )
    {
    }

    protected override LocalStorageFloat CreateLS( string name, float defaultValue )
    {
        return new LocalStorageFloat( name, defaultValue );
    }
}

public class LocalStorageBBString : LocalStorageBB<string, LocalStorageString>
{
    public LocalStorageBBString( BlackBoard bb, string name ) : this( bb, name, "" )
    {
    }

    public LocalStorageBBString( BlackBoard bb, string name, string defaultValue ) : base( bb, name, defaultValue )
    {
    }

    protected override LocalStorageString CreateLS( string name, string defaultValue )
    {
        return new LocalStorageString( name, defaultValue );
    }
}
