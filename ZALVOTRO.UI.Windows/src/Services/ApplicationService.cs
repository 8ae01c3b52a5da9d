/*
 * Implements the application service for WPF: the base directory comes from the current AppDomain
 * and shutdown is forwarded to the running Application.
 */
using System.Windows;
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UI.Windows.Services;

/// <inheritdoc cref="IApplicationService" />
/// <seealso cref="IApplicationService" />
public class ApplicationService : IApplicationService
{
	/// <inheritdoc />
	public string GetBaseDirectory()
	{
		return AppDomain.CurrentDomain.BaseDirectory;
	}

	/// <inheritdoc />
	public void Shutdown(int exitCode = 0)
	{
		// Needs a WPF Application in this AppDomain.
		Application.Current.Shutdown(exitCode);
	}
}
