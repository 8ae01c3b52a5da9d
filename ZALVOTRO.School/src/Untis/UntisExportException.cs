/*
 * Reports a failed Untis export. The parameterless form uses a fixed German message. Only the
 * file-and-exit-code constructor sets ExportFile and ExitCode, so the others leave them null and
 * 0.
 */
namespace ZALVOTRO.School.Untis
{
	public class UntisExportException : Exception
	{
		public UntisExportException() : this("Untis hat die Exportdatei nicht erzeugt!") { }
		public UntisExportException(String message) : this(message, null) { }
		public UntisExportException(String message, Exception? innerException) : base(message, innerException) { }
		public UntisExportException(String message, String exportFile, Int32 exitCode) : base(message)
		{
			ExportFile = exportFile;
			ExitCode = exitCode;
		}

		public String ExportFile { get; }
		public Int32 ExitCode { get; }
	}
}
