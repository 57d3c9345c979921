using System;

/// <summary>
/// Names the custom message whose sub-ids an enum (or a class) lists.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple = true)]
public class CustomServerMessageAttribute : Attribute
{
    public CustomServerMessageAttribute(CustomHeader header)
    {
    }
}
