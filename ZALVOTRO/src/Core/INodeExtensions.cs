/*
 * Yields a tree's data lazily in depth-first pre-order, giving each node's data before its
 * children's; a null node yields nothing.
 */
namespace ZALVOTRO.Core;

public static class INodeExtensions
{
    public static IEnumerable<T> TraverseData<T>(this INode<T>? node)
    {
        if (node == null)
            yield break;

        yield return node.Data;

        foreach (INode<T> child in node.Children)
            foreach (T data in TraverseData(child))
                yield return data;
    }
}
