// Stand-in for the Milestone XProtect MIP SDK: the plug-in names these namespaces in its usings and
// calls nothing in them, so each holds one empty type for the namespace to exist.
namespace VideoOS.Platform.Messaging
{
	internal static class NamespaceHolder
	{
	}
}

namespace VideoOS.Platform.Util
{
	internal static class NamespaceHolder
	{
	}
}
