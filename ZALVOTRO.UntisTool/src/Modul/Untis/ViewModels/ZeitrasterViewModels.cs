/*
 * Builds the data for the time-grid window. ZeitrasterViewModel turns one Zeitraster into a
 * dynamic MetaClass with a name column plus one column per lesson slot, then fills one MetaObject
 * row per day with start and end times. ZeitrasterFensterViewModel holds the list of these view
 * models and the selected one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.ComponentModel;
using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MetaBase;
using ZALVOTRO.School.Untis;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.Untis.ViewModels;

/// <summary>
/// Beschreibt das <see cref="UntisPlanWindowViewModel"/> des Planfensters der <see cref="Zeitraster"/>.
/// </summary>
public sealed partial class ZeitrasterFensterViewModel : UntisPlanWindowViewModel
{
    public string Title { get; set; } = "Zeitraster";

    public ObservableCollection<ZeitrasterViewModel> Zeitraster { get; } = [];

    /// <summary>
    /// The partial property lets the toolkit generator add change notification for the selection.
    /// </summary>
    [ObservableProperty]
    public partial ZeitrasterViewModel? SelectedZeitraster { get; set; }
}

public sealed class ZeitrasterViewModel : ObservableObject
{
    private readonly Zeitraster _model;
    /// <summary>
    /// Key of the first column, which holds each day's name.
    /// </summary>
    private const string s_propertyName = nameof(Name);

    public string Name => _model.Name;
    public int AnzahlTage => _model.AnzahlTage;
    public int MaximaleStundenJeTag => _model.MaximaleStundenJeTag;

    public ZeitrasterViewModel(Zeitraster zeitraster)
    {
        _model = zeitraster;

        MetaClass metaClass = new();

        // Erstellung MetaClass
        // "Stundennr"...
        metaClass.AddProperty(s_propertyName, typeof(string),
            new System.ComponentModel.DataAnnotations.DisplayAttribute() { Name = "Stundennr" }
        );

        // Column headers are numbered from ErsteStunde, falling back to 1 when there is no plan.
        // With NullteStunde set and five slots the headers read 0 to 4; otherwise they read 1 to
        // 5.
        int ersteStunde = ErsteStunde ?? 1;
        for (int i = 0; i < _model.MaximaleStundenJeTag; i++)
            metaClass.AddProperty($"S{i}", typeof(string),
                new System.ComponentModel.DataAnnotations.DisplayAttribute { Name = $"{i + ersteStunde}" },
                new AlignAttribute(TextAlignment.Center),
                new System.ComponentModel.DefaultValueAttribute("(leer)")
            );

        Tage = [];

        // Null days are skipped, so Tage can hold fewer rows than the model has days.
        foreach (var tag in _model.Tage.Where(tag => tag is not null))
        {
            MetaObject tagObj = metaClass.New();

            tagObj[s_propertyName] = tag.Name;
            for (int i = 0; i < tag.Stunden.Count; i++)
            {
                var zrtStunde = tag.Stunden[i];

                // Empty lessons get no time text, so their column keeps the default value
                // "(leer)".
                if (zrtStunde.Type == ZeitrasterStundenType.Empty)
                    continue;

                string stdStart = zrtStunde.Time.Start.ToString("HH:mm", CultureInfo.CurrentCulture);
                string stdEnde = zrtStunde.Time.End.ToString("HH:mm", CultureInfo.CurrentCulture);

                // A slot from 8:00 to 8:45 is shown as "08:00 - 08:45"; the HH pattern gives
                // 24-hour hours.
                tagObj[$"S{i}"] = $"{stdStart} - {stdEnde}";
            }

            Tage.Add(tagObj);
        }
    }

    /// <summary>
    /// Null when the grid has no plan; otherwise 0 or 1, depending on NullteStunde.
    /// </summary>
    public int? ErsteStunde => _model.Plan is null ? null : _model.Plan.NullteStunde ? 0 : 1;
    public ObservableCollection<MetaObject> Tage { get; }
}
