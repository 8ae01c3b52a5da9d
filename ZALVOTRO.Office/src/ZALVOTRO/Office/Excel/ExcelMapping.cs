/*
 * Ordered list of column definitions; its Add overload allows collection-initializer syntax with
 * header, selector and optional format.
 */
using System.Linq.Expressions;

namespace ZALVOTRO.Office.Excel;

public class ExcelMapping<T> : List<(string header, Func<T, object?> selector, string? format)>
{
    public void Add(string header, Func<T, object?> selector, string? format = null)
    {
        Add((header, selector, format));
    }
}
