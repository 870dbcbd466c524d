/*
 * A dictionary keyed by strings, as a JS object is; JsDictP adds int and enum keys on top.
 */
using System.Collections.Generic;

public class JsDict<T> : Dictionary<string, T>
{
}
