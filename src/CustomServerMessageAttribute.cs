using System;

/// <summary>
/// Names the custom message a class handles.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class CustomServerMessageAttribute : Attribute
{
    public CustomHeader header;

    public CustomServerMessageAttribute(CustomHeader header)
    {
        this.header = header;
    }
}
