namespace System.Runtime.CompilerServices;

/// <summary>Lets records compile for .NET Framework 4.8, which does not have this type.</summary>
internal static class IsExternalInit
{
}
