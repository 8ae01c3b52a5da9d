/*
 * A mutable tree node holding one data value and a collection of child nodes. Enumerating a node
 * yields only its direct children, not deeper descendants.
 */
using System.Collections;

namespace ZALVOTRO.Core;

public class Node<T> : INode<T>, IEnumerable<INode<T>>, IEnumerable
{
    public Node() { }

    public Node(T data) => this.Data = data;

    public T Data { get; set; } = default!;

    public ICollection<INode<T>> Children { get; } = [];

    protected IEnumerator<INode<T>> GetEnumerator() => this.Children.GetEnumerator();

    IEnumerator<INode<T>> IEnumerable<INode<T>>.GetEnumerator() => this.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}
