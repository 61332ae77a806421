// Replacement of the UnitySerializer save plug-in, written from the game's calls: the attributes that mark what is saved.
using System;

/// <summary>
/// Saves the field or property (instance or static, public or not).
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SerializeThisAttribute : Attribute
{
}

/// <summary>
/// Keeps a public field of a saved plain class out of the save.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
public class DoNotSerializeAttribute : Attribute
{
}

/// <summary>
/// On a class: its public fields are not saved by default, only what is marked [SerializeThis].
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class DoNotSerializePublicAttribute : Attribute
{
}
