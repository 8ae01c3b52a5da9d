/*
 * Tree node contract: nullable data, a child collection, and enumeration over nodes.
 */
#nullable enable

using System.Collections;
using System.Collections.Generic;

namespace ZALVOTRO.Core
{
    public interface INode<T> : IEnumerable<INode<T>>
    {
        T? Data { get; set; }

        ICollection<INode<T>> Children { get; }
    }
}
