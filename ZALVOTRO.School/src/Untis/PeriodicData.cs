using System.Diagnostics.CodeAnalysis;

namespace ZALVOTRO.School.Untis;

/// <summary>Die periodischen Daten.</summary>
public class PeriodicData<T>
{
	/// <summary>Die Funktion, die liegenden Daten auslesen.</summary>
	public Func<T>? ValueFactory { get; set; }

	/// <summary>Die zugrundeliegenden Periodendaten.</summary>
	private readonly Dictionary<Periode, T> _data = [];

	/// <summary>Initialisiert eine neue Instanz der <see cref="PeriodicData{T}" />-Klasse.</summary>
	public PeriodicData()
	{
	}

	/// <summary>Initialisiert eine neue Instanz der <see cref="PeriodicData{T}" />-Klasse.</summary>
	public PeriodicData(T defaultValue)
	{
		// Every period gets the same captured value, so with a reference type all periods share
		// one instance until it is replaced.
		this.ValueFactory = () => defaultValue;
	}

	/// <summary>Initialisiert eine neue Instanz der <see cref="PeriodicData{T}" />-Klasse.</summary>
	public PeriodicData(Func<T> valueFactory)
	{
		this.ValueFactory = valueFactory;
	}

	#region Indexers

	/// <summary>Tests if a value is present for the specified period.</summary>
	/// <returns><c>true</c> if a value in the table is present for the specified period.</returns>
	public bool TryGetValue(Periode periode, [MaybeNullWhen(returnValue: false)] out T result)
	{
		ArgumentNullException.ThrowIfNull(argument: periode);

		return this._data.TryGetValue(key: periode, value: out result);
	}

	/// <summary>Ruft den Wert ab oder legt diesen fest.</summary>
	public T this[Periode periode]
	{
		get
		{
			ArgumentNullException.ThrowIfNull(argument: periode);

			// A missing value is created by the factory and stored, so later reads return the same
			// instance; without a factory default is returned and nothing is stored.
			if (this._data.TryGetValue(key: periode, value: out T? result))
			{
				return result;
			}

			if (this.ValueFactory is null)
			{
				return default!;
			}

			result = this.ValueFactory();
			this._data[key: periode] = result;

			return result;
		}

		set
		{
			ArgumentNullException.ThrowIfNull(argument: periode);

			// Assigning null removes the entry, so a later read goes back to the factory value.
			if (value is null)
			{
				_ = this._data.Remove(key: periode);

				return;
			}

			this._data[key: periode] = value;
		}
	}

	#endregion
}
