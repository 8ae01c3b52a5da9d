/*
 * Observable rows for the statistics tables. Each row kind keeps its numbers in a fixed-size
 * double array or one generated property and raises change notifications, also for the sums
 * derived from them, so bound views refresh. Clear zeroes a row and notifies with an empty
 * property name, which marks every property as changed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public abstract class DataRow : ObservableObject
{
	public abstract void Clear();
}

public partial class UntStatDataARow : DataRow
{
	public string Caption { get; set; }

	[ObservableProperty]
	public partial double Value { get; set; }

	public override void Clear() => Value = 0.0;
}

public sealed class DataRowB : UntStatDataARow;

public sealed class DataRowC : DataRow
{
	/// <summary>
	/// Eight columns in property order: M11, M12, M13, M21, M22, Distanz, EVA, Ausfall; Summe adds
	/// all eight on each read.
	/// </summary>
	private double[] _data = new double[8];

	public string Caption { get; set; }
	public double M11 { get => _data[0]; set => SetField(0, value); }
	public double M12 { get => _data[1]; set => SetField(1, value); }
	public double M13 { get => _data[2]; set => SetField(2, value); }
	public double M21 { get => _data[3]; set => SetField(3, value); }
	public double M22 { get => _data[4]; set => SetField(4, value); }
	[Display(Name = "Distanzunterricht")]
	public double Distanz { get => _data[5]; set => SetField(5, value); }
	[Display(Name = "EVA NUR Sek II")]
	public double EVA { get => _data[6]; set => SetField(6, value); }
	[Display(Name = "Ersatzloser Unterrichtsausfall")]
	public double Ausfall { get => _data[7]; set => SetField(7, value); }
	[Display(Name = "Summen")]
	public double Summe => _data.Sum();

	/// <summary>
	/// Writes one array slot and notifies only on a real change; an equal value returns false with
	/// no event, and an empty property name throws before anything is written.
	/// </summary>
	private bool SetField<T>(ref T[] field, int index, T value, [CallerMemberName] string propertyName = null)
	{
		ArgumentNullException.ThrowIfNull(field);

		if (EqualityComparer<T>.Default.Equals(field[index], value))
		{
			return false;
		}
		if (string.IsNullOrEmpty(propertyName))
		{
			throw new ArgumentException("message", nameof(propertyName));
		}
		field[index] = value;
		OnPropertyChanged(propertyName);
		return true;
	}

	/// <summary>
	/// Property setters pass their own name through CallerMemberName; after a real change Summe is
	/// announced as well, because it is recomputed from the array.
	/// </summary>
	private bool SetField(int index, double value, [CallerMemberName] string propertyName = null)
	{
		var changed = SetField(ref _data, index, value, propertyName);
		if (changed)
		{
			OnPropertyChanged(nameof(Summe));
		}
		return changed;
	}

	public override void Clear()
	{
		Array.Clear(_data);
		OnPropertyChanged("");
	}
}

public sealed partial class UntStatDataDRow : DataRow
{
	public double[] Data { get; }

	/// <summary>
	/// Valid indexes are 0 to 9. A changed value raises an empty-name notification, since an
	/// indexed slot has no property name of its own; this also refreshes Summe.
	/// </summary>
	public double this[int i]
	{
		get => Data[i];
		set
		{
			if (Data[i] != value)
			{
				Data[i] = value;
				OnPropertyChanged("");
			}
		}
	}

	[ObservableProperty]
	public partial string Jahrgangsstufe { get; set; }

	public double Summe => Data.Sum();

	public UntStatDataDRow(string jahrgangsstufe)
	{
		Data = new double[10];
		Jahrgangsstufe = jahrgangsstufe ?? throw new ArgumentNullException(nameof(jahrgangsstufe));
	}

	public override void Clear()
	{
		Array.Clear(Data);
		OnPropertyChanged("");
	}
}

public class UntStatDataZRow : DataRow
{
	/// <summary>
	/// Slots: 0 = B1, 1 = B2, 2 = C, 3 = A.
	/// </summary>
	private double[] _data = new double[4];

	public double B1 { get => _data[0]; set => SetField(0, value); }
	public double B2 { get => _data[1]; set => SetField(1, value); }
	public double B => _data[0] + _data[1];
	public double C { get => _data[2]; set => SetField(2, value); }
	[Display(Name = "B+C")]
	public double BC => _data[0] + _data[1] + _data[2];
	public double A { get => _data[3]; set => SetField(3, value); }


	private bool SetField<T>(ref T[] field, int index, T value, [CallerMemberName] string propertyName = null)
	{
		ArgumentNullException.ThrowIfNull(field);

		if (EqualityComparer<T>.Default.Equals(field[index], value))
			return false;

		if (string.IsNullOrEmpty(propertyName))
			throw new ArgumentException("message", nameof(propertyName));

		field[index] = value;
		OnPropertyChanged(propertyName);
		return true;
	}

	/// <summary>
	/// Announces the sums that depend on the changed slot: with B1 = 3, B2 = 2, C = 1, B reads 5
	/// and BC reads 6. Changing B1 or B2 refreshes both, C only BC, and A neither.
	/// </summary>
	private bool SetField(int index, double value, [CallerMemberName] string propertyName = null)
	{
		var changed = SetField(ref _data, index, value, propertyName);
		if (changed)
		{
			switch (index)
			{
				case 0:
				case 1:
					OnPropertyChanged(nameof(B));
					OnPropertyChanged(nameof(BC));
					break;
				case 2:
					OnPropertyChanged(nameof(BC));
					break;
			}
		}
		return changed;
	}

	public override void Clear()
	{
		Array.Clear(_data);
		OnPropertyChanged("");
	}
}
