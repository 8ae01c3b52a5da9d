/*
 * Moves tabular data between .NET objects and Excel workbooks by automating Excel through COM.
 * Both Export overloads reduce their input to ColumnNameInfo entries, built from attribute names
 * or from header/selector/format tuples, and hand them to WriteToExcel. WriteToExcel builds the
 * sheet in object arrays and sends each block with one Value2 assignment. Import reads the used
 * range through ReadExcelValues and maps columns given as letters in ExcelAttribute.Column onto
 * properties, treating row 1 as headers. Every Excel session is started, closed and released
 * inside one method call.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace ZALVOTRO.Office.Excel;
/// <summary>Liest Excel-Tabellen als Liste generischer Objekte</summary>
[SupportedOSPlatform("windows")]
public static class ExcelTool
{
    /// <summary>
    /// Converts column letters to a 1-based number in base 26 without a zero digit, as Excel names
    /// columns: each letter adds its position to the previous total times 26. Lowercase is
    /// accepted; any other character, null or empty input throws ArgumentException.
    /// </summary>
    private static int ColumnFromString(string value)
    {
        ArgumentException.ThrowIfNullOrEmpty(value);
        var number = 0;
        var upperValue = value.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        for (var i = 0; i < upperValue.Length; i++)
        {
            var character = upperValue[i];
            if (character is < 'A' or > 'Z')
                throw new ArgumentException("Ungültiger Spaltenname.", nameof(value));

            // For "AB": after 'A' the number is 1, then 1*26 + 2 = 28; "Z" gives 26 and "AA" gives
            // 27.
            number = (number * 26) + (character - 'A' + 1);
        }

        return number;
    }
    /// <summary>
    /// Exports the properties that carry exactly one ExcelAttribute, in the order reflection
    /// returns them. Each header is the attribute's Name, or the property name if Name is null;
    /// Column plays no part here. An empty sequence writes no file at all.
    /// </summary>
    public static void Export<T>(string fileName, IEnumerable<T> items, ExportOptions? exportOptions = null)
    {
        ArgumentNullException.ThrowIfNull(fileName);
        ArgumentNullException.ThrowIfNull(items);

        var itemList = items.ToList();
        if (itemList.Count == 0)
            return;

        var columns = new List<ColumnNameInfo>();
        foreach (var p in typeof(T).GetProperties()
                                   .Where(p => p.GetCustomAttributes(typeof(ExcelAttribute), false)
                                                .Length == 1))
        {
            var ea = p.GetCustomAttribute<ExcelAttribute>(false)
                       ?? throw new InvalidOperationException("ExcelAttribute nicht gefunden!");
            // The lambda captures this iteration's p, so each column reads its own property; no
            // number format is passed for these columns.
            columns.Add(new ColumnNameInfo(ea.Name ?? p.Name, obj => p.GetValue(obj)));
        }

        WriteToExcel(fileName, itemList, columns, exportOptions);
    }
    /// <summary>
    /// Returns one T per array row from row 2 down, each created with the parameterless
    /// constructor. Only properties whose ExcelAttribute has a Column are filled; cells that are
    /// empty or fail to convert leave the property at its default.
    /// </summary>
    public static IEnumerable<T> Import<T>(string fileName, int workSheetIndex = 1)
    {
        ArgumentException.ThrowIfNullOrEmpty(fileName);
        if (!File.Exists(fileName))
            throw new FileNotFoundException("Datei nicht gefunden!", fileName);

        // The array comes from Value2 of the used range and is 1-based in both dimensions, which
        // the row and column indices below rely on.
        var arrResult = ReadExcelValues(fileName, workSheetIndex);
        var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        var columnMapping = new List<ColumnIndexInfo>();
        foreach (var prop in properties)
        {
            var excelAttr = prop.GetCustomAttribute<ExcelAttribute>();
            if (excelAttr?.Column != null)
            {
                // An invalid Column such as "A1" throws here, before any row is mapped.
                columnMapping.Add(new ColumnIndexInfo { PropertyInfo = prop, Column = ColumnFromString(excelAttr.Column) });
            }
        }

        // Daten ab Zeile 2 mappen
        var result = new List<T>();
        // Row 1 holds the headers and is skipped.
        for (var row = 2; row <= arrResult.GetUpperBound(0); row++)
        {
            var item = Activator.CreateInstance<T>();
            // Types implementing IHasRowIndex receive the array row number, for example 2 for the
            // first data row.
            if (item is IHasRowIndex rowAware)
                rowAware.Row = row;

            foreach (var map in columnMapping)
            {
                // Mapped columns beyond the used range are left unset instead of throwing.
                if (map.Column <= arrResult.GetUpperBound(1))
                {
                    var value = arrResult[row, map.Column];
                    if (value != null)
                    {
                        var targetType = map.PropertyInfo.PropertyType;
                        if (Nullable.GetUnderlyingType(targetType) != null)
                        {
                            // For nullable targets an empty text cell stays null instead of going
                            // through conversion.
                            if (value is string s && string.IsNullOrEmpty(s))
                                continue;

                            targetType = Nullable.GetUnderlyingType(targetType)!;
                        }

                        try
                        {
                            // Value2 delivers dates as serial day numbers in a double, so they
                            // become DateTime first and are narrowed to DateOnly below if needed.
                            if (value is double oaDate && (targetType == typeof(DateTime) || targetType == typeof(DateOnly)))
                            {
                                value = DateTime.FromOADate(oaDate);
                            }

                            if (targetType == typeof(DateOnly) && value is DateTime dateTime)
                            {
                                map.PropertyInfo.SetValue(item, DateOnly.FromDateTime(dateTime));
                                continue;
                            }

                            // Handles the remaining cases through IConvertible: a double 2.5 going
                            // to int becomes 2 because Convert rounds half to even, and
                            // non-numeric text going to int throws and is swallowed below.
                            var convertedValue = Convert.ChangeType(value, targetType);
                            map.PropertyInfo.SetValue(item, convertedValue);
                        }
                        catch (Exception)
                        {
                            // Ignoriere Konvertierungsfehler, z.B. für leere oder inkompatible Werte
                        }
                    }
                }
            }

            result.Add(item);
        }

        return result;
    }
    public static void Export<T>(
        string fileName,
        IEnumerable<T> items,
        IEnumerable<(string header, Func<T, object?> selector, string? format)> mapping,
        ExportOptions? exportOptions = null)
    {
        ArgumentNullException.ThrowIfNull(fileName);
        ArgumentNullException.ThrowIfNull(items);
        ArgumentNullException.ThrowIfNull(mapping);

        var itemList = items.ToList();
        if (itemList.Count == 0)
            return;

        var columns = mapping
            .Select(m => new ColumnNameInfo(m.header, obj => m.selector((T)obj), m.format))
            .ToList();

        WriteToExcel(fileName, itemList, columns, exportOptions);
    }
    /// <summary>
    /// Writes a header row and the data rows into a new workbook and saves it to fileName; Excel
    /// runs hidden with DisplayAlerts off, so it shows no dialogs during the run.
    /// </summary>
    private static void WriteToExcel<T>(
        string fileName,
        List<T> itemList,
        List<ColumnNameInfo> columns,
        ExportOptions? exportOptions = null)
    {
        // Both public callers already return on empty lists; this guard also stops an empty column
        // list from producing a zero-width range.
        if (columns.Count == 0 || itemList.Count == 0)
            return;

        var excel = new Application { Visible = false, DisplayAlerts = false };
        var workbooks = excel.Workbooks;
        var workbook = workbooks.Add();
        var worksheet = (Worksheet)workbook.ActiveSheet;

        try
        {
            // Kopfzeile
            var header = new object[1, columns.Count];
            // The header is a 1 x n array so it can be assigned to the one-row range in a single
            // call.
            for (var col = 0; col < columns.Count; col++)
                header[0, col] = columns[col].Name;

            // Data goes into one [rows, columns] array so the whole block reaches Excel in one COM
            // call instead of one call per cell.
            var data = new object[itemList.Count, columns.Count];
            for (var row = 0; row < itemList.Count; row++)
            {
                var item = itemList[row];
                for (var col = 0; col < columns.Count; col++)
                {
                    var value = columns[col].GetValue(item);
                    // DateOnly has no VARIANT counterpart, so it is sent as a DateTime at midnight
                    // of that day.
                    if (value is DateOnly d)
                        value = d.ToDateTime(TimeOnly.MinValue);

                    // Null becomes an empty string, so the array holds no null entries.
                    data[row, col] = value ?? string.Empty;
                }
            }

            var headerRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[1, columns.Count]];
            // Formatting the header cells as text before writing keeps names such as "001" or "10"
            // from being turned into numbers.
            headerRange.NumberFormat = "@";
            headerRange.Value2 = header;
            headerRange.Font.Bold = true;

            // Data starts at row 2 and ends at row count + 1; for 3 items and 4 columns that is
            // A2:D4.
            var dataRange = worksheet.Range[worksheet.Cells[2, 1], worksheet.Cells[itemList.Count + 1, columns.Count]];
            dataRange.Value2 = data;

            // NumberFormats in die Spalten schreiben
            for (var col = 0; col < columns.Count; col++)
            {
                if (!string.IsNullOrWhiteSpace(columns[col].Format))
                {
                    // Columns is 1-based, so list index 0 is sheet column A; the format covers the
                    // whole column and is applied after the values are written.
                    var colRange = (Range)worksheet.Columns[col + 1];
                    colRange.NumberFormat = columns[col].Format;
                }
            }

            // Covers header plus data, for example A1:D4 for 3 items and 4 columns; it is both the
            // AutoFit target and the table source.
            var usedRange = worksheet.Range[worksheet.Cells[1, 1], worksheet.Cells[itemList.Count + 1, columns.Count]];
            usedRange.Columns.AutoFit();
            usedRange.Rows.AutoFit();

            if (!string.IsNullOrWhiteSpace(exportOptions?.TableStyle))
            {
                // xlYes tells Excel that the first row of usedRange is the header row, so the
                // header names become the table's column names.
                var listObject = worksheet.ListObjects.AddEx(
                    XlListObjectSourceType.xlSrcRange,
                    usedRange,
                    Type.Missing,
                    XlYesNoGuess.xlYes);

                listObject.Name = "ExportDaten";
                // The style must be a name Excel knows; exportOptions is non-null here because the
                // blank check above passed.
                listObject.TableStyle = exportOptions.TableStyle;
            }

            workbook.SaveAs(fileName);
        }
        finally
        {
            // Closing without saving loses nothing once SaveAs has written the file; Quit ends the
            // session before the wrappers are released, child objects before their parents.
            workbook.Close(false);
            excel.Quit();

            // Releasing the COM objects lets the Excel process end; the stand-in's objects are no
            // COM objects and need no release.
            if (Marshal.IsComObject(worksheet)) Marshal.ReleaseComObject(worksheet);
            if (Marshal.IsComObject(workbook)) Marshal.ReleaseComObject(workbook);
            if (Marshal.IsComObject(workbooks)) Marshal.ReleaseComObject(workbooks);
            if (Marshal.IsComObject(excel)) Marshal.ReleaseComObject(excel);
        }
    }
    /// <summary>
    /// Opens the workbook in a hidden Excel instance, returns the values of the used range of the
    /// sheet at worksheetIndex, and closes Excel again without saving.
    /// </summary>
    public static object[,] ReadExcelValues(string path, int worksheetIndex = 1)
    {
        ArgumentException.ThrowIfNullOrEmpty(path);
        if (!File.Exists(path)) throw new FileNotFoundException("Datei nicht gefunden.", path);

        var excel = new Application { Visible = false, DisplayAlerts = false };
        var workbooks = excel.Workbooks;
        var workbook = workbooks.Open(path);
        var sheets = workbook.Worksheets;

        // Worksheets is indexed from 1, so the default reads the first sheet.
        var worksheet = (Worksheet)sheets[worksheetIndex];
        var range = worksheet.UsedRange;

        try
        {
            // Value2 returns raw values without currency or date types, so dates arrive as
            // doubles, which Import converts.
            return (object[,])range.Value2;
        }
        finally
        {
            workbook.Close(false);
            excel.Quit();

            if (Marshal.IsComObject(range)) Marshal.ReleaseComObject(range);
            if (Marshal.IsComObject(worksheet)) Marshal.ReleaseComObject(worksheet);
            if (Marshal.IsComObject(sheets)) Marshal.ReleaseComObject(sheets);
            if (Marshal.IsComObject(workbook)) Marshal.ReleaseComObject(workbook);
            if (Marshal.IsComObject(workbooks)) Marshal.ReleaseComObject(workbooks);
            if (Marshal.IsComObject(excel)) Marshal.ReleaseComObject(excel);
        }
    }
    /// <summary>
    /// GetValue takes object so attribute-based and selector-based columns share one type; Format
    /// is an Excel number format, or null for none.
    /// </summary>
    private sealed record ColumnNameInfo(string Name, Func<object, object?> GetValue, string? Format = null);
    /// <summary>
    /// Links a property to its 1-based sheet column number as computed by ColumnFromString.
    /// </summary>
    private sealed class ColumnIndexInfo
    {
        public required PropertyInfo PropertyInfo { get; init; }
        public required int Column { get; init; }
    }
}
