using System.Windows;

namespace ZALVOTRO.UI.Windows.Helpers
{
    /// <summary>
    /// Defines the <see cref="BindingProxy" />
    /// </summary>
    public class BindingProxy : Freezable
    {
        #region Fields

        /// <summary>
        /// Defines the DataProperty
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(
                nameof(Data),
                typeof(object),
                typeof(BindingProxy),
                new UIPropertyMetadata(null));

        #endregion

        #region Methods

        /// <summary>
        /// Defines the CreateInstanceCore
        /// </summary>
        /// <returns>The <see cref="Freezable"/></returns>
        protected override Freezable CreateInstanceCore() => new BindingProxy();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Data
        /// </summary>
        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        #endregion
    }
}
