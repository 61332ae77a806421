/*
 * Returns every value of enum type T as a typed sequence; a non-enum T makes Enum.GetValues throw.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

public static class EnumUtil
{
    public static IEnumerable<T> GetValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }
}
