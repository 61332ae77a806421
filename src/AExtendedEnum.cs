/*
 * Base for enum-like classes whose instances carry an integer Value and a display Name. Equality
 * and hashing use Value only, so two instances with the same number but different names compare
 * equal. The implicit int conversion lets an instance stand where an int is expected, and it needs
 * a non-null instance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[DoNotSerializePublic]
public abstract class AExtendedEnum
{
	public static Dictionary<String, AExtendedEnum> allValues = new Dictionary<String, AExtendedEnum>();
	
    [SerializeThis]
    public int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    private int _value;

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    private string _name;

    protected AExtendedEnum(int value, string name)
    {
        _value = value;
        _name = name;
    }

    /// <summary>
    /// Leaves Value at 0 and Name null until the setters run.
    /// </summary>
    protected AExtendedEnum()
    { }

    public override string ToString()
    {
        return Name;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        AExtendedEnum other = obj as AExtendedEnum;

        if (object.ReferenceEquals(other, null))
            return false;

        return this.Value == other.Value;
    }

    public static implicit operator int(AExtendedEnum nameValue)
    {
        return nameValue.Value;
    }
}
