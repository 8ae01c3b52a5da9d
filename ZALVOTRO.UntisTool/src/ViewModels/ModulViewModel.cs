/*
 * Base for module pages. It stores the logger and exposes IsEnabled and IsVisible, which default
 * to true and may be overridden, as MappingViewModel does. Navigation events are logged at debug
 * level.
 */
using Microsoft.Extensions.Logging;

using ZALVOTRO.Extensions.Logging;
using ZALVOTRO.UI.Contracts.Navigation;
using ZALVOTRO.ComponentModel.MVVM;

namespace ZALVOTRO.UntisTool.ViewModels;

public abstract class ModulViewModel : ObservableActiveRecipient, INavigationAware
{
    protected ModulViewModel(ILogger logger)
    {
        this.Logger = logger;
    }

    protected ILogger Logger { get; }

    public virtual bool IsEnabled => true;


    public virtual bool IsVisible => true;




    public virtual void OnNavigatedFrom()
    {
        Logger.LogMethod(LogLevel.Debug);
        return;
    }

    public virtual void OnNavigatedTo(object extraData)
    {
        Logger.LogMethod(LogLevel.Debug);
        return;
    }
}
