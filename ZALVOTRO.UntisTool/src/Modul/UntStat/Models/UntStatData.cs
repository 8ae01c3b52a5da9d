/*
 * Holds one statistics section as fixed rows whose captions come from LookupService dictionaries.
 * The constructor subscribes to every row's change event; when a C row other than the last one
 * changes, the matching column of the last C row is re-summed from the rows above it, and the
 * section raises change for its own mirror property and the M1 or M2 group total. Clear resets all
 * rows and then recomputes all sums.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.UntisTool.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public sealed class UntStatData : ObservableObject
{
	private readonly List<UntStatDataARow> _a = new(2);
	private readonly List<DataRowB> _b1 = new(1);
	private readonly List<DataRowB> _b2 = new(9);
	private readonly List<DataRowC> _c = new(11);
	private readonly List<UntStatDataZRow> _z = new(1);

	public IList<UntStatDataARow> A => _a;

	/// <summary>
	/// Erteilter Unterricht gemäß Stundenplan
	/// </summary>
	[Display(Description = "Erteilter Unterricht gemäß Stundenplan")]
	public IList<DataRowB> B1 => _b1;

	/// <summary>
	/// Erteilter Unterricht in besonderer Form
	/// </summary>
	[Display(Description = "Erteilter Unterricht in besonderer Form")]
	public IList<DataRowB> B2 => _b2;

	/// <summary>
	/// Vertretungen und Unterrichtsausfall nach Gründen
	/// </summary>
	[Display(Description = "Vertretungen und Unterrichtsausfall nach Gründen")]
	public IList<DataRowC> C => _c;

	/// <summary>
	/// The constructor always appends the Summe row last, so the final C element is the summary
	/// row.
	/// </summary>
	private DataRowC SummaryRow => _c[^1];

	public double M11 => SummaryRow.M11;
	public double M12 => SummaryRow.M12;
	public double M13 => SummaryRow.M13;
	public double M21 => SummaryRow.M21;
	public double M22 => SummaryRow.M22;
	public double Distanz => SummaryRow.Distanz;
	public double EVA => SummaryRow.EVA;
	public double Ausfall => SummaryRow.Ausfall;
	/// <summary>
	/// Group totals over the summary row; with M11 = 4, M12 = 1, M13 = 0, M1 reads 5.
	/// </summary>
	public double M1 => M11 + M12 + M13;
	public double M2 => M21 + M22;
	/// <summary>
	/// Zusammenfassung
	/// </summary>
	[Display(Description = "Zusammenfassung")]
	internal IList<UntStatDataZRow> Z => _z;

	/// <summary>
	/// Captions are read by key: A1 and A2, B1, B2.1 up to B2.n, and 1 up to n for C, where n is
	/// that dictionary's Count, so those keys are expected to be numbered without gaps.
	/// </summary>
	public UntStatData(LookupService lookUpService)
	{
		for (var i = 0; i < 2; i++)
		{
			_a.Add(new() { Caption = lookUpService.UntStat_A_Dictionary[$"A{(i + 1).ToString(NumberFormatInfo.InvariantInfo)}"]!.ToString() ?? "" });
		}
		_b1.Add(new() { Caption = lookUpService.UntStat_B1_Dictionary["B1"]!.ToString() ?? "" });
		for (var i = 1; i <= lookUpService.UntStat_B2_Dictionary.Count; i++)
		{
			_b2.Add(new() { Caption = $"{i}. {lookUpService.UntStat_B2_Dictionary[$"B2.{i}"]}" });
		}
		_b2.Add(new() { Caption = "Summe" });
		for (var i = 1; i <= lookUpService.UntStat_C_Bogen_Dictionary.Count; i++)
		{
			_c.Add(new() { Caption = $"{i}. {lookUpService.UntStat_C_Bogen_Dictionary[$"{i}"]}" });
		}
		_c.Add(new() { Caption = "Summe" });
		_z.Add(new());

		EnsurePropertyChangedEventHandlers(_a);
		EnsurePropertyChangedEventHandlers(_b1);
		EnsurePropertyChangedEventHandlers(_b2);
		EnsurePropertyChangedEventHandlers(_c);
		EnsurePropertyChangedEventHandlers(_z);
	}

	private void Row_PropertyChanged(object? sender, PropertyChangedEventArgs e)
	{
		// Summenzeile vermeiden (braucht eigene Logik)
		if (sender is DataRowC row && _c.Contains(row) && !ReferenceEquals(row, SummaryRow))
		{
			UpdateCSums(e.PropertyName);
		}
	}

	private void UpdateCSums(string propertyName)
	{
		// All C rows except the summary row; a null or empty property name, as raised by a row's
		// Clear, recomputes every column.
		var dataRows = _c.Take(_c.Count - 1).ToList();
		var sumRow = SummaryRow;

		void UpdateColumn(Func<DataRowC, double> selector, Action<DataRowC, double> setter, string vmPropName)
		{
			// For example, data rows with M21 values 2 and 3 give 5 in the summary row, followed
			// by notifications for M21 and M2.
			var sum = dataRows.Sum(selector);
			setter(sumRow, sum);
			OnPropertyChanged(vmPropName);
		}

		var all = string.IsNullOrEmpty(propertyName);
		if (all || propertyName == nameof(DataRowC.M11))
		{
			UpdateColumn(x => x.M11, (x, v) => x.M11 = v, nameof(M11));
			OnPropertyChanged(nameof(M1));
		}
		if (all || propertyName == nameof(DataRowC.M12))
		{
			UpdateColumn(x => x.M12, (x, v) => x.M12 = v, nameof(M12));
			OnPropertyChanged(nameof(M1));
		}
		if (all || propertyName == nameof(DataRowC.M13))
		{
			UpdateColumn(x => x.M13, (x, v) => x.M13 = v, nameof(M13));
			OnPropertyChanged(nameof(M1));
		}
		if (all || propertyName == nameof(DataRowC.M21))
		{
			UpdateColumn(x => x.M21, (x, v) => x.M21 = v, nameof(M21));
			OnPropertyChanged(nameof(M2));
		}
		if (all || propertyName == nameof(DataRowC.M22))
		{
			UpdateColumn(x => x.M22, (x, v) => x.M22 = v, nameof(M22));
			OnPropertyChanged(nameof(M2));
		}
		if (all || propertyName == nameof(DataRowC.Distanz))
		{
			UpdateColumn(x => x.Distanz, (x, v) => x.Distanz = v, nameof(Distanz));
		}
		if (all || propertyName == nameof(DataRowC.EVA))
		{
			UpdateColumn(x => x.EVA, (x, v) => x.EVA = v, nameof(EVA));
		}
		if (all || propertyName == nameof(DataRowC.Ausfall))
		{
			UpdateColumn(x => x.Ausfall, (x, v) => x.Ausfall = v, nameof(Ausfall));
		}
	}


	public void Clear()
	{
		_a.ForEach(row =>
		{
			row.Clear();
		});
		_b1.ForEach(row =>
		{
			row.Clear();
		});
		_b2.ForEach(row =>
		{
			row.Clear();
		});
		_c.ForEach(row =>
		{
			row.Clear();
		});
		_z.ForEach(row =>
		{
			row.Clear();
		});
		// After all rows, the summary row included, are zero, one full pass raises every column
		// and group total notification once more.
		UpdateCSums(null);
	}

	private void EnsurePropertyChangedEventHandlers<T>(List<T> list) where T : INotifyPropertyChanged => list.ForEach(row => row.PropertyChanged += Row_PropertyChanged);
}
