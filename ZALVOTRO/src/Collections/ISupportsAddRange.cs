/*
 * Contract for collections that add many items in one call.
 */
namespace ZALVOTRO.Collections;

public interface ISupportsAddRange<T>
{
    void AddRange(IEnumerable<T> items);
}
