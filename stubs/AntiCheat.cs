// Stands in for the Anti-Cheat Toolkit plug-in: only its namespace, which ItemBase.cs imports.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	// A namespace exists in another assembly only through a type in it.
	internal static class NamespaceHolder { }
}
