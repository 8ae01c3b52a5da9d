/*
 * Checks that an ObservableActiveRecipient becomes active only when its first PropertyChanged
 * handler is added, not in its constructor. This lets OnActivated use fields that the derived
 * constructor sets after the base constructor has run. Once active, the context receives messages;
 * any message sent earlier is lost.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using ZALVOTRO.ComponentModel.MVVM;

namespace ZALVOTRO.Tests.Core;

public class ObservableActiveRecipientTests
{
    public sealed record PlanMessage(string Name);

    /// <summary>Like ZALVOTRO.UntisTool's session contexts: OnActivated uses a field set in the own constructor.</summary>
    public sealed class Context : ObservableActiveRecipient, IRecipient<PlanMessage>
    {
        private readonly List<string> _log;

        public Context(IMessenger messenger, List<string> log) : base(messenger)
        {
            // This runs after the base constructor, so an activation inside the base constructor
            // would find _log still null.
            _log = log;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            _log.Add("activated");
        }

        public void Receive(PlanMessage message) => _log.Add(message.Name);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FirstObserver_ActivatesAfterConstruction_AndMessagesArrive(bool throughInterface)
    {
        var messenger = new StrongReferenceMessenger();
        var log = new List<string>();
        var context = new Context(messenger, log);

        // No handler has been added yet, so this message never reaches Receive and is not queued.
        messenger.Send(new PlanMessage("vorher"));
        Assert.False(context.IsActive);
        Assert.Empty(log);

        // A binding subscribes through the interface, a view model through the class event.
        PropertyChangedEventHandler handler = (_, _) => { };
        if (throughInterface)
            ((INotifyPropertyChanged)context).PropertyChanged += handler;
        else
            context.PropertyChanged += handler;
        // A second subscription does not activate the context again, so "activated" appears only
        // once in the log.
        context.PropertyChanged += handler;
        messenger.Send(new PlanMessage("Plan geladen"));

        Assert.True(context.IsActive);
        Assert.Equal(["activated", "Plan geladen"], log);
    }
}
