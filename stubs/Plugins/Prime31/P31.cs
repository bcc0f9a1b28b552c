// Stand-in for Prime31's P31 namespace: src imports it (UIMapScreen.cs) but calls nothing in it.
namespace P31
{
	static class Namespace { }
}
