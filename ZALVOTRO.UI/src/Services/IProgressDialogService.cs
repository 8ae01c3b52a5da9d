/*
 * Runs an async operation that reports ProgressData and receives a cancellation token, with
 * cancelling optionally allowed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZALVOTRO.ComponentModel.MVVM.Services;

namespace ZALVOTRO.UI.Services;

public interface IProgressDialogService {
    Task RunAsync(Func<IProgress<ProgressData>, CancellationToken, Task> action, bool canCancel = true);
}
