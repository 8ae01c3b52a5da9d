using System.Diagnostics;
using ZALVOTRO.Core;

namespace ZALVOTRO.Collections.Generic;

/// <summary>
/// Helper class for deserialisation.
/// </summary>

[DebuggerDisplay("{" + nameof(ToString) + "(),nq}")]
public abstract class NamedNode<T> : INamedClass, IEnumerable<NamedNode<T>>
{

    #region propertys //////////////////////////////////////////////////

    /// <inheritdoc cref="INamedClass"/>
    public string Name { get; }
    /// <inheritdoc/>
    public T Value { get; set; }
    /// <summary>
    /// Gibt den Parent node zurück
    /// </summary>
    public NamedNode<T>? Parent { get; protected set; }
    /// <summary>
    /// Gibt alle child nodes zurück
    /// </summary>
    public NamedClassCollection<NamedNode<T>> Children { get; }
    /// <exception cref="ArgumentNullException"></exception>
    protected NamedNode(string name)
    {
        // The name is immutable because it is the key in the parent's NamedClassCollection.
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Children = new();
    }

    /// <inheritdoc/>
    public override string ToString()
        => Name + " = " + (Value is null ? "<NULL>" : Value.ToString());

    /// <inheritdoc/>
    public IEnumerator<NamedNode<T>> GetEnumerator()
    {
        // Enumeration is depth-first pre-order: this node first, then each child subtree in
        // insertion order.
        yield return this;
        foreach (var child in Children)
        {
            foreach (var node in child)
                yield return node;
        }
    }

    /// <inheritdoc/>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        => GetEnumerator();

    #endregion
        
    #region methods ////////////////////////////////////////////////////

    /// <summary>
    /// Clears value, parent node and all child nodes of this node.
    /// </summary>
    public void Clear()
    {
        // Children are detached first so any references held elsewhere no longer point up to this
        // node.
        foreach (var child in Children)
            child.Parent = null;
        Children.Clear();
        Value = default!;
    }

    /// <summary>
    /// Are we the root?
    /// </summary>
    public bool IsRoot => Parent is null;
    /// <summary>
    /// Do we have no children?
    /// </summary>
    public bool IsLeaf => Children.Count == 0;


    /// <summary>
    /// Calculates the (hierarchy) level of this node in the tree.
    /// </summary>
    public int Level
        => IsRoot ? 0 : Parent!.Level + 1;


    /// <summary>
    /// Specifies character used for separation of path components.
    /// </summary>
    public const char PathSeparator = '\\';

    /// <summary>
    /// Subclasses supply the concrete node type; FindOrCreate sets Parent and adds the child
    /// afterwards.
    /// </summary>
    protected abstract NamedNode<T> CreateChild(string name);

    /// <summary>
    /// Calculates and returns current path of this node in the tree.
    /// </summary>
    public string Path
    {
        get
        {
            if (IsRoot) return Name;

            var stack = new Stack<string>();
            // Names are pushed from this node up to the root, so the pop order is root first, for
            // example "root\a\b".
            for (var child = this; child is not null; child = child.Parent)
                stack.Push(child.Name);

            return string.Join(PathSeparator, stack);
        }
    }

    /// <param name="path">Path must not be null, but might be of length zero which is interpreted as "self".</param>
    /// <exception cref="ArgumentNullException"/>
    public NamedNode<T>? FindOrDefault(string path)
    {
        ArgumentNullException.ThrowIfNull(path);
        if (path.Length == 0) return this;

        // Root of the tree (this always has name, while it's parent might be null
        var parent = this;

        // Find node by path, i.e. currNode=root, path="tag1\tag2\tag3":
        //  => find "tag1" child of "root" in the list of root's children
        //  => find "tag2" child of "tag1" node in the list of "tag1"'s children
        //  => find "tag3" child of "tag2" node in the list of "tag2"'s children
        // our path consist of '\'-separated components: "..\tag1\tag2\tag3.."    

        var pathNodeNames = path.Split(PathSeparator);
        // Empty components are skipped, so "a\\b" and "\a\b" resolve the same as "a\b".
        foreach (var pathNodeName in pathNodeNames)
        {
            // Do not bother with empty-named nodes!
            if (string.IsNullOrEmpty(pathNodeName))
                continue;

            // The match is a linear, case-sensitive ordinal search rather than a keyed lookup in
            // Children.
            var child = parent.Children.FirstOrDefault(c => c.Name == pathNodeName);
            if (child is null)
                return null;
            parent = child;
        }

        return parent;
    }

    /// <param name="path">Path must not be null, but might be of length zero which is interpreted as "self".</param>
    /// <exception cref="ArgumentNullException"/>
    public NamedNode<T> FindOrCreate(string path)
    {
        ArgumentNullException.ThrowIfNull(path);
        if (path.Length == 0) return this;

        // Root of the tree (this always has name, while it's parent might be null
        var parent = this;

        // Find or create node by path, i.e. currNode=root, path="tag1\tag2\tag3":
        //  => find -or- create "tag1" child of "root" in the list of root's children
        //  => find -or- create "tag2" child of "tag1" node in the list of "tag1"'s children
        //  => find -or- create "tag3" child of "tag2" node in the list of "tag2"'s children
        // our path consist of '\'-separated components: "..\tag1\tag2\tag3.."

        var pathNodeNames = path.Split(PathSeparator);
        foreach (var pathNodeName in pathNodeNames)
        {
            // Do not bother with empty-named nodes!
            if (string.IsNullOrEmpty(pathNodeName))
                continue;

            var child = parent.Children
                .FirstOrDefault(c => c.Name == pathNodeName);
            if (child is null)
            {
                // Parent is assigned before Add, so the new child is fully linked when it appears
                // in the collection.
                child = CreateChild(pathNodeName);
                child.Parent = parent;
                parent.Children.Add(child);
            }

            parent = child;
        }

        return parent;
    }

    /// <summary>
    /// Finds node at value at given path.
    /// </summary>
    /// <param name="path">Tree path.</param>
    /// <returns>Value on given path or null if no value corresponds to that path.</returns>
    public T this[string path]
    {
        get
        {
            var node = FindOrDefault(path);
            // A missing path returns default(T), which cannot be told apart from a node whose
            // stored value is default.
            return node is null ? default : node.Value;
        }
        // Setting a value creates every missing node along the path.
        set => FindOrCreate(path).Value = value;
    }
    /// <summary>
    /// Removes node at the spezified path.
    /// </summary>
    /// <param name="path">Path must not be null, but might be of length zero which is interpreted as "self".</param>
    public bool Remove(string path)
    {
        ArgumentNullException.ThrowIfNull(path);
        // An empty path means this node itself, which cannot be removed.
        if (path.Length == 0) throw new InvalidOperationException("Root kann nicht entfernt werden!");

        var node = FindOrDefault(path);
        // A path made only of separators resolves to this node, which is rejected here.
        if (node is null || node.IsRoot) return false;

        // Remove node from parent's children collection
        if (node.Parent is null) return false;

        var removed = node.Parent.Children.Remove(node);
        // Parent is cleared only after a successful removal, so a failed Remove leaves the link
        // intact.
        if (removed) node.Parent = null;
        return removed;
    }

    #endregion
}
