using System;

/// <summary>
/// Marks a string field or list that holds type names.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TypeNameAttribute : Attribute
{
}
