/*
 * Delegate that computes a value of type T for a given Periode.
 */
namespace ZALVOTRO.School.Untis;

public delegate T PeriodicHandler<T>(Periode periode);
