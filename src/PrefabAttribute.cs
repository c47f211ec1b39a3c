/*
 * An attribute for classes, inherited by subclasses, that carries an optional name, which is empty
 * when the parameterless constructor is used.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
    private string _name = string.Empty;

    public PrefabAttribute()
    {
        _name = string.Empty;
    }

    public PrefabAttribute(string name)
    {
        _name = name;
    }

    public string Name
    {
        get { return _name; }
    }
}
