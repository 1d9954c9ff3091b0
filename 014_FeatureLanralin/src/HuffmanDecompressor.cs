/// <summary>
/// Binary tree node with a mark flag and rank; NodePair holds two nodes.
/// </summary>
internal sealed class TreeNode
{
	internal bool isMarked;

	internal ushort rank;

	internal TreeNode left;

	internal TreeNode right;
}
internal sealed class NodePair
{
	internal TreeNode first;

	internal TreeNode second;
}
