/*
 * Wraps a Student for the SchILD list, exposing read-only properties that read straight from the
 * model, with data annotations marking required fields, the e-mail format and columns hidden from
 * automatic display. The constructor subscribes to the model's grade entries so Noten and
 * AnzahlNoten raise change notices when entries are added or removed. Validate adds no results of
 * its own, and Hinweise turns the view model's validation results into a hint list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.ComponentModel.DataAnnotations;
using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.Contact;
using ZALVOTRO.Core;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis;

namespace ZALVOTRO.UntisTool.Modul.SchILD.ViewModels
{
    public partial class SchülerViewModel : ViewModel<Student>, IValidatableObject
    {
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
            => [];

        [ObservableProperty]
        [property: Display(AutoGenerateField = false)]
        private bool isExpanded;

        #region Konstruktoren
        
        /// <inheritdoc cref="ViewModel{Student}.ViewModel(Student?)"/>
        public SchülerViewModel(Student student)
            : base(student)
        {
            ArgumentNullException.ThrowIfNull(student);
            // Keeps Noten and AnzahlNoten current, since both are computed from NotenEintragungen
            // on each read.
            student.NotenEintragungen.CollectionChanged += NotenEintragungen_CollectionChanged;
        }

        private void NotenEintragungen_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Noten));
            OnPropertyChanged(nameof(AnzahlNoten));
        }

        #endregion

        #region Before

        public override string ToString()
            => $"{Model.Name} - {Model.Lastname}";

        #endregion

        #region Daten

        public string Name
            => Model.Name;
        [Required(ErrorMessage = "Externe ID (SchILD-NRW) fehlt."), Display(Name = "Externe ID", Description = "Die eindeutige ID aus SchILD-NRW")]
        public string ExterneID
            => Model.Fremdschlüssel;
        [Required(ErrorMessage = "Nachname fehlt.")]
        public string Nachname
            => Model.Lastname;
        [Required(ErrorMessage = "Vorname fehlt.")]
        public string Vorname
            => Model.Forename;
        /// <summary>
        /// A student without a class gets an empty Klasse rather than null.
        /// </summary>
        public AlphaNumString Klasse
            => (AlphaNumString)(Model.Klasse?.Name ?? "");
        [Required(ErrorMessage = "Geburtsdatum fehlt.")]
        public DateOnly? Geburtsdatum
            => Model.Birthday;
        public Gender? Geschlecht
            => Model.Gender;
        [EmailAddress(ErrorMessage = "E-Mail ist keine gültige E-Mail-Adresse."), Display(Name = "E-Mail")]
        public string EMail
            => Model.EMail;
        public string Text
            => Model.Text;
        /// <summary>
        /// Joins subject names, e.g. "M, D, E"; an entry without Fach adds an empty item between
        /// commas.
        /// </summary>
        public string Noten
            => string.Join(", ", Model.NotenEintragungen.Select(notenEintragung => notenEintragung.Fach?.Name));
        /// <summary>
        /// Null when the student has no plan or the plan has no Periode; otherwise the choices for
        /// that period joined by subject name.
        /// </summary>
        public string? Kurswahlen
            => Model.Plan?.Periode != null ? string.Join(", ", Model.Kurswahlen[Model.Plan.Periode].Select(kurswahl => kurswahl.Fach?.Name)) : null;

        /// <inheritdoc cref="Student.NotenEintragungen"/>
        [Display(AutoGenerateField = false)]
        public ICollection<NotenEintrag> NotenEintragungen => Model.NotenEintragungen;
        [Display(AutoGenerateField = false)]
        public ICollection<Kurswahl>? KurswahlenEintragungen
            => Model.Plan?.Periode != null ? Model.Kurswahlen[Model.Plan.Periode] : null;

        /// <summary>
        /// Built anew on every read from the current validation results, so it always reflects the
        /// current model values.
        /// </summary>
        public HinweisListe Hinweise => HinweisListeExtensions.ToHinweisListe(this.ValidationResults());

        [Display(AutoGenerateField = false)]
        public int AnzahlNoten
            => Model.NotenEintragungen.Count;

        [Display(AutoGenerateField = false)]
        public int AnzahlKurswahlen
            => KurswahlenEintragungen?.Count ?? 0;

        #endregion Daten
    }
}
