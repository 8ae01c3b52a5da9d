using System.ComponentModel;
using ZALVOTRO.Collections.Generic;

namespace ZALVOTRO.UI.Windows.Configuration;

/// <summary>
/// Elementklasse, die einen Frame-Verzeichnisknoten darstellt.
/// </summary>
public class FrameNode(string name) : NamedNode<Uri>(name), INotifyPropertyChanged
{
    private bool _isSelected = false;

    ///<inheritdoc/>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Ruft einen Wert ab, der auf <b>true</b> gesetzt ist, wenn der Knoten ausgewählt ist,
    /// andernfalls auf <b>false</b> gesetzt ist.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // Assigning the same value raises no PropertyChanged.
            if (_isSelected != value)
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new(nameof(IsSelected)));
            }
        }
    }

    /// <summary>
    /// Ruft den im Baum angezeigten Titel, den Namen des Knotens, ab.
    /// </summary>
    public string Header => Name;

    /// <summary>
    /// Ruft die dem Element zugeordnete Uri ab oder legt sie fest.
    /// </summary>
    public Uri Uri
    {
        get => Value;
        set => Value = value;
    }

    /// <inheritdoc/>
    protected override NamedNode<Uri> CreateChild(string name) => new FrameNode(name);

    /// <summary>
    /// Fügt ein Element mit Verzeichnisnamen und einen Pfad, bzw. URI hinzu.
    /// </summary>
    /// <param name="titlePath">Der Name des Verzeichnisknotens.</param>
    /// <param name="framePath">Der Pfad, bzw. die URI.</param>
    /// <returns>Die aktualisierte Instanz.</returns>
    public FrameNode Add(string titlePath, string framePath)
    {
        // Blank titles and paths are rejected before any node is created.
        if (string.IsNullOrWhiteSpace(titlePath))
            throw new ArgumentException("Pfad darf nicht leer sein.", nameof(titlePath));

        if (string.IsNullOrWhiteSpace(framePath))
            throw new ArgumentException("URI darf nicht leer sein.", nameof(framePath));

        // Application.LoadComponent accepts relative URIs only, so a "pack:" path (in any case) is
        // reduced to its path part, e.g. "pack://application:,,,/A;component/P.xaml" to
        // "/A;component/P.xaml"; everything else throws if it is not a valid relative URI.
        var uri = framePath.StartsWith("pack:", StringComparison.OrdinalIgnoreCase)
            ? new Uri(new Uri(framePath, UriKind.Absolute).AbsolutePath, UriKind.Relative)
            : new Uri(framePath, UriKind.Relative);

        // The indexer of the base node places the URI under titlePath, creating child nodes
        // through CreateChild.
        this[titlePath] = uri;

        // Returns itself so that calls can be chained.
        return this;
    }
}
