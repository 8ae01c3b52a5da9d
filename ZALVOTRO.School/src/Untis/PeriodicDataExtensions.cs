
/*
 * Reads periodic data when the period may be null: the factory value is then returned without
 * being stored, otherwise the indexer is used.
 */
namespace ZALVOTRO.School.Untis;

public static class PeriodicDataExtensions
{
	public static T ValueOrDefault<T>(this PeriodicData<T> periodicData, Periode? periode)
	{
		if (periodicData is null)
		{
			throw new ArgumentNullException(paramName: nameof(periodicData));
		}

		return periode is null
			? periodicData.ValueFactory is null ? default! : periodicData.ValueFactory()
			: periodicData[periode];
	}
}
