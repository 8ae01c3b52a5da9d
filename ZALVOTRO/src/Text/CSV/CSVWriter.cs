/*
 * Holds an output stream and file settings for CSV writing, and the constructor rejects null for
 * either.
 */
namespace ZALVOTRO.Text.CSV;
public class CSVWriter : IDisposable
{
    private bool _disposedValue;
    private readonly Stream Stream;
    private readonly CSVFileSettings settings;
    /// <summary>
    /// Only records the disposal; the stream given to the constructor is not closed here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!this._disposedValue)
        {
            this._disposedValue = true;
        }
    }

    public void Dispose()
    {
        // Ändere diesen Code nicht. Ordnen Sie Bereinigungscode in der Methode 'Dispose(bool disposing)' ein.
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public CSVWriter(System.IO.Stream stream, CSVFileSettings settings)
    {
        Stream = stream ?? throw new ArgumentNullException(nameof(stream));
        this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    }
}
