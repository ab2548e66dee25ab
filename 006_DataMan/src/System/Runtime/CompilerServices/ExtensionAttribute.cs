/*
 * Supplies the attribute that C# compilers apply to extension methods.
 */
namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExtensionAttribute : Attribute
	{
	}
}
