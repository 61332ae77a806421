using System;

/// <summary>
/// Names the sub-room a scene class belongs to. Metadata only: nothing reads it back.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class SceneNameAttribute : Attribute
{
	public string name;
	public int index;
	public SceneScope scope;

	public SceneNameAttribute(string name, int index, SceneScope scope)
	{
		this.name = name;
		this.index = index;
		this.scope = scope;
	}
}
