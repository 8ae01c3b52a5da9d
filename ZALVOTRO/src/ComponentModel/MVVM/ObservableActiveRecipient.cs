using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel;

namespace ZALVOTRO.ComponentModel.MVVM;

/// <summary>
/// Ein <see cref="ObservableRecipient"/>, das aktiv ist, ohne dass dorthin navigiert wird.
/// <para>
/// Aktiviert wird beim ersten Abonnieren von <see cref="PropertyChanged"/> (z. B. durch eine Bindung oder ein
/// anderes ViewModel), also erst nach dem vollständigen Konstruktor der abgeleiteten Klasse, deren
/// <see cref="ObservableRecipient.OnActivated"/> auf eigene Felder zugreift. Das Setzen von
/// <see cref="ObservableRecipient.IsActive"/> aktiviert sofort.
/// </para>
/// </summary>
public abstract class ObservableActiveRecipient : ObservableRecipient, INotifyPropertyChanged
{
    /// <summary>
    /// Initialisiert eine neue Instanz mit dem Standard-Messenger.
    /// </summary>
    protected ObservableActiveRecipient()
    {
    }

    /// <summary>
    /// Initialisiert eine neue Instanz mit dem angegebenen Messenger.
    /// </summary>
    /// <param name="messenger">Der zu verwendende Messenger.</param>
    protected ObservableActiveRecipient(IMessenger messenger)
        : base(messenger)
    {
    }

    /// <summary>
    /// Tritt ein, wenn sich ein Eigenschaftswert ändert; das erste Abonnement aktiviert den Empfänger.
    /// </summary>
    public new event PropertyChangedEventHandler? PropertyChanged
    {
        add
        {
            // Erst aktivieren, damit der Abonnent den aktualisierten Zustand vorfindet.
            if (!this.IsActive)
                this.IsActive = true;
            base.PropertyChanged += value;
        }
        remove => base.PropertyChanged -= value;
    }
}
