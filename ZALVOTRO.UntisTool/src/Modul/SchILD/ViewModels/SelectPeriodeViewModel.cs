/*
 * Lists the Periode entries of a given collection so that the user can choose one of them.
 */
using System.Collections.Generic;

using CommunityToolkit.Mvvm.ComponentModel;

using ZALVOTRO.ComponentModel.MVVM;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.WebUntis.Platform;
using ZALVOTRO.Text.CSV;

namespace ZALVOTRO.UntisTool.Modul.SchILD.ViewModels
{
    public class SelectPeriodeViewModel : CollectionViewModel<Periode>
    {
        public SelectPeriodeViewModel(ICollection<Periode> source) : base(source) { }
    }
}
