/*
 * Lets ints and enums be used as keys by turning them into strings: an int becomes its decimal
 * text and an enum becomes its member name. Every getter returns default(T) when the key is
 * missing instead of failing.
 */
using UnityEngine;

/// <summary>
/// 为js统一使用string做key，这里将其他类型转换成string处理，用户可以直接使用枚举类型和int类型做key
/// </summary>
/// <typeparam name="T"></typeparam>
public class JsDictP<T> : JsDict<T>
{
    public T this[int i]
    {
        get
        {
            if (!base.TryGetValue(i.ToString(), out T ret))
                return default(T);
            return ret;
        }
        set
        {
            base[i.ToString()] = value;
        }
    }
    /// <summary>
    /// Enum keys use the member name, so Color.Red and the string "Red" address the same entry, but
    /// its numeric value as an int does not.
    /// </summary>
    public T this[System.Enum e]
    {
        get
        {
            if (!base.TryGetValue(e.ToString(), out T ret))
                return default(T);
            return ret;
        }
        set
        {
            base[e.ToString()] = value;
        }
    }
    public T this[string s]
    {
        get
        {
            if (!base.TryGetValue(s, out T ret))
                return default(T);
            return ret;
        }
        set
        {
            base[s] = value;
        }
    }
}
