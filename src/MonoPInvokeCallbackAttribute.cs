using System;

/// <summary>
/// Специальный атрибут, необходимый, чтобы можно было обратиться из IL2CPP обратно в managed код
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    /// <summary>
    /// The type argument is ignored and not stored; only the attribute's presence matters.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
