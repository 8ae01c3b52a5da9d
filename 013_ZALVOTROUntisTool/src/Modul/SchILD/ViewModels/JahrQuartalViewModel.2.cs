using System;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.ComponentModel.SampleData;
using ZALVOTRO.Core;

namespace ZALVOTRO.UntisTool.Modul.SchILD.ViewModels
{
    public partial class JahrQuartalViewModel : ViewModel<(string Jahr, int Quartal)>
    {
        private void Init()
        {
            // Without a school year, the start falls back to 1 August of the current UTC year, so
            // Jahr and Quartal always get a value.
            var minDate = Schuljahr?.Start ?? new DateOnly(DateTime.UtcNow.Year, 8, 1);
            Jahr = $"{minDate.Year}";
            
            // Maps the start month to a school quarter counted from August. For example, a start
            // of 1 August 2024 gives Jahr "2024" and Quartal 1, and a start in October gives 2.
            // July and any unlisted month fall back to 1.
            Quartal = minDate.Month switch
            {
                 8 or 9       => 1,
                10 or 11 or 12 => 2,
                 1 or 2 or 3   => 3,
                 4 or 5 or 6   => 4,
                _              => 1
            };
        }
        public JahrQuartalViewModel(Range<DateOnly>? schuljahr = null)
        {
            // Schuljahr has to be set before Init, because Init reads it to derive the defaults.
            Schuljahr = schuljahr;
            Init();
        }

        public Range<DateOnly>? Schuljahr { get; init; }
    }
}
