/*
 * Writes one PDF report of extra teaching work (Mehrarbeit) per teacher, covering a range of
 * months, using iTextSharp. PrintAsync creates an export subfolder and then runs Print for all
 * teachers in parallel. Each teacher gets one file named by GetFilename. A failure for one teacher
 * is collected instead of stopping the others, and progress is reported after each teacher.
 * BerichtToStream starts a new page for each month, with the logo, title lines, a detail table, a
 * summary grid and a signature block. A nested page-event class stamps the header and footer on
 * every page. Fonts, colours and the line separator are static fields shared by all reports.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;

using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.Contracts.ComponentModel.MVVM.Services;
using ZALVOTRO.Core;
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UI.Contracts.Services;
using ZALVOTRO.UntisTool.Models;
using ZALVOTRO.UntisTool.Modul.LBV.Models;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services;

/// <summary>
/// The injected settings supply the export directory and the licence customer name, the application
/// info supplies the title, and the message box service shows every user-facing warning.
/// </summary>
public sealed class BerichtDruckService (ISetting<LBVSettings> lbvSettings, ISetting<UserSettings> userSettings,
    IApplicationInfoService applicationInfoService, IMessageBoxService messageBoxService)
{
    /// <summary>
    /// LoadLogo throws InvalidOperationException when no resource has this name, so every report
    /// would then end up in the error list.
    /// </summary>
    private const string LogoResourceName = "ZALVOTRO.UntisTool.Modul.LBV.Assets.logo_weiss.png";

    /// <summary>
    /// Returns without creating the folder or reporting progress when the list is empty; cancelling
    /// ct stops the parallel loop, which then throws OperationCanceledException.
    /// </summary>
    public async Task PrintAsync(IEnumerable<LBVLehrer> lehrkräfte, Range<MonthYear> range,
        IProgress<ProgressData>? progress = null, CancellationToken ct = default)
    {
        ArgumentNullException.ThrowIfNull(lehrkräfte);
        // Materialised once so the count used in each progress report matches the items actually
        // processed.
        List<LBVLehrer> lehrkräfteList = lehrkräfte.ToList();
        if (lehrkräfteList.Count == 0)
        {
            return;
        }
        string caption = "Berechne PDF-Dokumente";
        // An initial report of 0 of N lets the progress display show the total before any file is
        // written.
        progress?.Report(
            new ProgressData((double)0, lehrkräfteList.Count, null, caption, false)
        );
        string directory = Path.Combine (lbvSettings.Value.ExportDirectory, "Mehrarbeitsabrechnung");
        try
        {
            // Does nothing if the folder already exists; an invalid or inaccessible path shows a
            // warning and aborts before any PDF is started.
            Directory.CreateDirectory(directory);
        }
        catch (Exception error)
        {
            await messageBoxService.WarningAsync($"{error.Message}\n Vorgang wird abgebrochen. Bitte Pfad in den Einstellungen korrigieren.").ConfigureAwait(false);
            return;
        }
        // Callbacks run concurrently, so errors are gathered in a thread-safe bag and completions
        // are counted with Interlocked.
        ConcurrentBag<string> errors = [];
        int completedCount = 0;
        ParallelOptions parallelOptions = new()
        {
            CancellationToken = ct
        };
        // Exceptions are caught per teacher, so a faulting callback never makes
        // Parallel.ForEachAsync cancel the remaining teachers; progress is still reported after a
        // failure.
        async ValueTask CleanTaskForLehrAsync(LBVLehrer lehrkraft, CancellationToken token)
        {
            try
            {
                string filename = GetFilename(lehrkraft, range);
                // FileMode.Create in Print overwrites an existing file of the same name in the
                // export folder.
                string tempFile = Path.Combine(directory, filename);
                Print(tempFile, lehrkraft, range);
            }
            catch (Exception ex)
            {
                errors.Add($"Fehler bei {lehrkraft.Kurzname}: {ex.Message}");
            }
            // Each report carries the value returned by its own increment, so concurrent
            // completions never report the same count twice.
            int current = Interlocked.Increment(ref completedCount);
            progress?.Report(new ProgressData(current, lehrkräfteList.Count, null, caption, false));
        }
        await Parallel.ForEachAsync(lehrkräfteList, parallelOptions, CleanTaskForLehrAsync)
            .ConfigureAwait(false);
        if (ct.IsCancellationRequested) return;
        if (!errors.IsEmpty)
        {
            // Only five messages are shown and the bag's order is unspecified, so which ones
            // appear can vary; with 8 errors the text ends with "... und 3 weitere Fehler.".
            string errMsg = string.Join("\n", [.. errors.Take(5)]);
            if (errors.Count > 5)
            {
                errMsg += $"\n... und {errors.Count - 5} weitere Fehler.";
            }
            await messageBoxService.WarningAsync("Der Export wurde mit Fehlern abgeschlossen:\n" + errMsg).ConfigureAwait(false);
        }
        else
        {
            try
            {
                using Process process = new();
                // Shell execution lets the operating system open the directory with its default
                // handler; this happens only when every file was written without error.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = directory;
                process.Start();
            }
            catch (Exception ex)
            {
                await messageBoxService.WarningAsync($"Export erfolgreich, aber Ordner konnte nicht geöffnet werden:\n{ex.Message}").ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Owns the file stream: because the writer leaves the stream open, this using block is what
    /// closes the file after the document is finished.
    /// </summary>
    public void Print(string path, LBVLehrer lehrkraft, Range<MonthYear> range)
    {

        using Stream stream = new FileStream(path, FileMode.Create);
        BerichtToStream(lehrkraft, range, stream);
    }

    /// <summary>
    /// The caller keeps ownership of the stream, which is still open after the call; the stream
    /// then holds a complete PDF with one section per month of the range.
    /// </summary>
    public void BerichtToStream(LBVLehrer lehrkraft, Range<MonthYear> range, Stream stream)
    {
        ArgumentNullException.ThrowIfNull(lehrkraft);
        ArgumentNullException.ThrowIfNull(stream);
        string lehrerString = $"{lehrkraft.Nachname}, {lehrkraft.Vorname}";
        string[] headerRow = ["KW", "Datum", "Std.", "Art", "Wert", "Zählart", "Fach", "Klasse", "Grund", "Text"];
        float marginLeft = 38f;
        float marginRight = 25f;
        float marginTop = 60f;
        float marginBottom = 70f;
        // Margins are in points; A4 is about 595 by 842 points.
        Document doc = new Document(PageSize.A4, marginLeft, marginRight, marginTop, marginBottom);
        // doc.Right already excludes the right margin, so it is subtracted twice: 595 - 25 - 25 =
        // 545, and likewise the top value is 842 - 60 - 60 = 722.
        float pageWidth = doc.Right - marginRight;
        float pageHeight = doc.Top - marginTop;
        Image logo = Image.GetInstance(LoadLogo());
        logo.ScaleAbsolute(50f, 50f);
        // With a 50-point logo this places it at x = 545 - 37.5 = 507.5 and y = 722 - 25 + 38 =
        // 735, which is inside the top margin.
        logo.SetAbsolutePosition(pageWidth - logo.ScaledWidth * 0.75f, pageHeight - logo.ScaledHeight * 0.5f + 38f);
        logo.Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.BOTTOM_BORDER;
        logo.BorderColor = BaseColor.Red;
        logo.Alignment = Element.ALIGN_MIDDLE;
        // Falls back to the fixed school name when there is no licence or its customer is null.
        string headerLeft = userSettings.Value.Licence?.Customer ?? "ZALVOTRO Schule";
        string headerRight = applicationInfoService.Title;
        PdfWriter writer = PdfWriter.GetInstance(doc, stream);
        // Without this, doc.Close would also close the caller's stream.
        writer.CloseStream = false;
        // Must be attached before doc.Open so that the first page also receives the header and
        // footer.
        writer.PageEvent = new MyHeaderFooterEvent(headerLeft, headerRight);
        doc.Open();
        bool first = true;
        foreach(MonthYear month in range)
        {
            // The flag prevents an empty first page; each later month starts on a fresh page.
            if (!first)
            {
                doc.NewPage();
            }
            first = false;
            // The logo is drawn at an absolute position only on the first page of each month, so
            // pages that a long table spills onto carry no logo; SaveState and RestoreState keep
            // graphics settings from leaking into later drawing.
            PdfContentByte cb = writer.DirectContent;
            cb.SaveState();
            cb.AddImage(logo);
            cb.RestoreState();
            // The suffix appears only when the part-time check is true and the trainee check is
            // not true.
            string lehrerSubHeader = (lehrkraft.IsTeilzeitAt(month) == true && lehrkraft.IsReferendarAt(month) != true)
                ? " (Teilzeit)"
                : string.Empty;
            string rverhältnis = lehrkraft.RechtsverhältnisAt(month);
            string? lbvNummer = lehrkraft.LBVNummerAt(month);
            doc.Add(new Paragraph(new Chunk($"Mehrarbeitsabrechnung - {month:MMMM yyyy}", s_fntHeader)));
            doc.Add(new Paragraph(new Chunk($"{lehrerString}  -  {lbvNummer}  -  {rverhältnis} {lehrerSubHeader}", s_fntHeader2)));
            doc.Add(Chunk.Newline);
            Abrechnung abrechnung = lehrkraft.GetAbrechnung(month);
            // The widths are measured from the same rows that are then filled in, so both steps
            // depend on GetRowData producing ten cells in header order.
            doc.Add(AddCellsToList(GenerateDynamicTable(headerRow, abrechnung.Mehrarbeiten), headerRow, abrechnung.Mehrarbeiten));
            doc.Add(s_lineSeparator);
            // A single borderless cell wrapping the summary, the text and the signatures, with
            // KeepTogether set, moves the whole block to the next page instead of splitting it.
            PdfPTable outerTable = new PdfPTable(1)
            {
                WidthPercentage = 100,
                KeepTogether = true,
            };
            PdfPCell tblCell = new PdfPCell()
            { 
                Border = 0,
                Padding = 0,
            };
            // Five rows of three value/label pairs fill the six columns; empty strings pad the
            // gaps, and all numbers use the current culture, since interpolation formats with it
            // as well.
            List<string[]> conclusionList = [
                [$"{abrechnung.SummeVertretungen.ToString("0.00", NumberFormatInfo.CurrentInfo)}", "Vertretungen", 
                $"{abrechnung.AnzahlStattVertretungen.ToString("0", NumberFormatInfo.CurrentInfo)}", "Statt-Vertretungen", 
                $"{abrechnung.AnzahlBereitschaftenVerplant.ToString("0", NumberFormatInfo.CurrentInfo)}", "Bereitschaften verplant"],
                [string.Empty, string.Empty, $"{abrechnung.AnzahlVertretungenNichtZählen.ToString("0", NumberFormatInfo.CurrentInfo)}", "Vertretungen nicht zu zählen", 
                 $"{abrechnung.AnzahlBereitschaftenGenutzt.ToString("0", NumberFormatInfo.CurrentInfo)}", "Bereitschaften genutzt"],
                [$"{abrechnung.SummeEntfälle.ToString("0.00", NumberFormatInfo.CurrentInfo)}", "Entfälle", 
                $"{abrechnung.AnzahlEntfälleNichtZählen.ToString("0", NumberFormatInfo.CurrentInfo)}", "Entfälle nicht zu zählen", 
                $"{abrechnung.AnzahlBereitschaftenEntfallen.ToString("0", NumberFormatInfo.CurrentInfo)}", "Bereitschaften entfallen"],
                [$"{abrechnung.SummeFreisetzungen:F2}", "Freisetzungen",
                $"{abrechnung.AnzahlFreisetzungenNichtZählen.ToString("0", NumberFormatInfo.CurrentInfo)}", "Freisetzungen nicht zu zählen", 
                $"{abrechnung.AnzahlBetreuungen.ToString("0", NumberFormatInfo.CurrentInfo)}", "Betreuungen"],
                [$"{abrechnung.SummeWert:F2}", " Summe (Wert)", $"{abrechnung.Bagatellgrenze:F2}", "Bagatellgrenze", string.Empty, string.Empty]
            ];
            // Column proportions come from the sample texts in s_headers4Width2, not from the
            // labels actually printed.
            PdfPTable tableList = ConclusionList(GenerateTable(s_headers4Width2), conclusionList);
            tblCell.AddElement(tableList);
            tblCell.AddElement(Chunk.Newline);
            Chunk textNrw = new Chunk(abrechnung.TextNRW, s_fntHeader2);
            // Raises the text by 10 points relative to its baseline.
            textNrw.SetTextRise(10);
            tblCell.AddElement(new Paragraph(textNrw));
            // Right-aligned at 65% of the width with columns in a 1:2 ratio; the underscore cells
            // form the signature lines, with the labels in the row beneath.
            PdfPTable tableBoottom = new PdfPTable(2)
            {
                WidthPercentage = 65f,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                SpacingBefore = 15,
            };
            tableBoottom.SetWidths([1f, 2f]);
            tableBoottom.AddCell(new PdfPCell(new Phrase("__________________", s_fntTableFont))
            {
                Border = PdfPCell.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                NoWrap = true,
            });
            tableBoottom.AddCell(new PdfPCell(new Phrase("___________________________________", s_fntTableFont))
            {
                Border = PdfPCell.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                NoWrap = true,
            });
            tableBoottom.AddCell(new PdfPCell(new Phrase("Datum", s_fntSignFont))
            {
                Border = PdfPCell.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
            });
            tableBoottom.AddCell(new PdfPCell(new Phrase(lehrerString, s_fntSignFont))
            {
                Border = PdfPCell.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
            });
            tblCell.AddElement(tableBoottom);
            outerTable.AddCell(tblCell);
            doc.Add(outerTable);
        }
        doc.Close();
    }

    /// <summary>
    /// Cells are added row by row, so each row must hold exactly six entries to line up with the
    /// table's columns; even positions (values) are right-aligned and odd positions (labels)
    /// left-aligned.
    /// </summary>
    private static PdfPTable ConclusionList(PdfPTable tableList, List<string[]> list)
    {
        foreach (string[] row in list)
        {
            int headerIndex = 0;
            foreach (string headerText in row)
            {
                tableList.AddCell(new PdfPCell(new Phrase(headerText, s_fntTableFont))
                {
                    PaddingTop = 4,
                    PaddingBottom = 3,
                    PaddingLeft = 4,
                    PaddingRight = 4,
                    HorizontalAlignment = (headerIndex % 2) == 0 ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT,
                    VerticalAlignment = Element.ALIGN_CENTER,
                    Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.BOTTOM_BORDER,
                    UseAscender = true,
                    UseDescender = true,
                });
                headerIndex++;
            }
        }
        return tableList;
    }

    /// <summary>
    /// Writes one grey header row and then one row per item; rowIndex starts at 1, so the first
    /// data row is white and every second row is light grey.
    /// </summary>
    private static PdfPTable AddCellsToList(PdfPTable tableList, string[] headers, IEnumerable<Mehrarbeit> items)
    {
        int headerIndex = 0;
        foreach (string headerText in headers)
        {
            tableList.AddCell(new PdfPCell(new Phrase(headerText, s_fntTableFontHdr))
            {
                PaddingTop = 4,
                PaddingBottom = 3,
                PaddingLeft = 4,
                PaddingRight = 4,
                HorizontalAlignment = Element.ALIGN_CENTER,
                VerticalAlignment = Element.ALIGN_CENTER,
                BackgroundColor = BaseColor.LightGray,
                Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.BOTTOM_BORDER,
                NoWrap = true,
                UseAscender = true,
                UseDescender = true
            });
            headerIndex++;
        }
        int rowIndex = 1;
        foreach (Mehrarbeit item in items)
        {
            string[] dataRow = GetRowData(item);
            headerIndex = 0;
            foreach (string cellData in dataRow)
            {
                // Columns 0 to 3 and 5 are centred, column 4 (the value) is right-aligned, and the
                // rest are left-aligned; only columns 7 to 9 may wrap, matching the width cap in
                // GenerateDynamicTable.
                PdfPCell cell = new PdfPCell(new Phrase(cellData, s_fntTableFont))
                {
                    PaddingTop = 3,
                    PaddingBottom = 2,
                    PaddingLeft = 4,
                    PaddingRight = 4,
                    HorizontalAlignment = headerIndex switch
                    {
                        0 or 1 or 2 or 3 or 5 => Element.ALIGN_CENTER,
                        4 => Element.ALIGN_RIGHT,
                        _ => Element.ALIGN_LEFT
                    },
                    VerticalAlignment = Element.ALIGN_CENTER,
                    Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.BOTTOM_BORDER,
                    BackgroundColor = (rowIndex % 2) == 0 ? s_rowBackColor : BaseColor.White,
                    NoWrap = headerIndex < 7,
                    UseAscender = true,
                    UseDescender = true
                };
                tableList.AddCell(cell);
                headerIndex++;
            }
            rowIndex++;
        }
        return tableList;
    }
    /// <summary>
    /// OnEndPage runs as each page is finished, including the last one on doc.Close; all positions
    /// are fixed page coordinates that fit A4.
    /// </summary>
    private sealed class MyHeaderFooterEvent(string header, string footer) : PdfPageEventHelper
    {
        private static readonly Font s_fontHeader = new Font(Font.HELVETICA, 10, Font.NORMAL);
        private static readonly Font s_fontFooter = new Font(Font.HELVETICA, 8, Font.NORMAL);
        private readonly string _header = header;
        private readonly string _footer = footer;

        /// <summary>
        /// The left header shows the customer name, the right header shows the current time when
        /// the page is finished, the centred footer shows the application title, and the right
        /// footer shows the page number.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            // Header: Datum/Zeit (Rechtsbündig)
            string dateText = DateTime.Now.ToString("dd.MM.yyyy - HH:mm", CultureInfo.CurrentCulture);
            // Produces text such as "- 3 -".
            string footerText = string.Join(' ', [ "-", document.PageNumber.ToString(CultureInfo.CurrentCulture), "-" ]);
            PdfContentByte directContentUnder = writer.DirectContent;
            ColumnText.ShowTextAligned(directContentUnder, Element.ALIGN_LEFT, new Phrase(_header, s_fontHeader), 25f, 810f, 0f);
            ColumnText.ShowTextAligned(directContentUnder, Element.ALIGN_RIGHT, new Phrase(dateText, s_fontHeader), 570f, 810f, 0f);
            ColumnText.ShowTextAligned(directContentUnder, Element.ALIGN_CENTER, new Phrase(_footer, s_fontFooter), 285f, 20f, 0f);
            ColumnText.ShowTextAligned(directContentUnder, Element.ALIGN_RIGHT, new Phrase(footerText, s_fontFooter), 570f, 20f, 0f);
        }
    }

    /// <summary>
    /// Sample texts used only to measure relative column widths for the summary grid; its six
    /// entries fix the grid at six columns.
    /// </summary>
    private static readonly string[] s_headers4Width2 = ["999.99", "Bereitschaften verplant", "999.99", "Freisetzungen nicht zu zählen", "999", "Vertretungen nicht zu zählen"];

    // Define fonts
    private static readonly Font s_fntHeader = FontFactory.GetFont("Arial", 16, Font.BOLD, BaseColor.Black);
    private static readonly Font s_fntHeader2 = FontFactory.GetFont("Arial", 10, Font.BOLD, BaseColor.Black);
    private static readonly Font s_fntTableFontHdr = FontFactory.GetFont("Arial", 10, Font.BOLD, BaseColor.Black);
    private static readonly Font s_fntTableFont = FontFactory.GetFont("Arial", 9, Font.NORMAL, BaseColor.Black);
    private static readonly Font s_fntSignFont = FontFactory.GetFont("Arial", 8, Font.NORMAL, BaseColor.Black);
    /// <summary>
    /// This one chunk instance is added to every report, including reports built on parallel
    /// threads.
    /// </summary>
    private static readonly Chunk s_lineSeparator = new Chunk(new LineSeparator());
    private static readonly BaseColor s_rowBackColor = new BaseColor(240, 240, 240);
    /// <summary>
    /// Returns ten strings in the same order as headerRow; null text fields become empty strings.
    /// </summary>
    private static string[] GetRowData(Mehrarbeit item)
    {
        return [
            $"{item.Datum.WeekOfYear:00}",
            $"{item.Datum:dd.MM.}",
            $"{item.Stunde}",
            item.Art ?? "",
            $"{item.Wert:0.00}",
            item.Zählart.ToDisplayString() ?? "",
            $"{item.Fach}",
            $"{item.Klassen}",
            item.Grund ?? "",
            item.Text ?? ""
        ];
    }
    /// <summary>
    /// Each column's width is the larger of its header width plus 8 and its widest cell plus 12,
    /// with cells from column 7 onward capped at 150; for example, cells of 90 and 170 give 150
    /// against a header's 46.
    /// </summary>
    private static PdfPTable GenerateDynamicTable(string[] headers, IEnumerable<Mehrarbeit> items)
    {
        int count = headers.Length;
        PdfPTable table = new PdfPTable(count)
        {
            WidthPercentage = 100,
            SpacingAfter = 0,
            SpacingBefore = 8,
        };
        float[] rWidths = new float[count];
        // headers
        for (int i = 0; i < count; i++)
        {
            rWidths[i] = new Chunk(headers[i], s_fntTableFontHdr).GetWidthPoint() + 8;
        }
        // data
        foreach (Mehrarbeit item in items)
        {
            string[] dataRow = GetRowData(item);
            for (int i = 0; i < count; i++)
            {
                float width = new Chunk(dataRow[i], s_fntTableFont).GetWidthPoint() + 12;
                if (i >= 7 && width > 150f)
                {
                    width = 150f;
                }
                if (width > rWidths[i])
                {
                    rWidths[i] = width;
                }
            }
        }
        // Gives the last column at least 40 points; the index is fixed, so the header array must
        // have ten entries. With WidthPercentage at 100, SetWidths treats the values as
        // proportions.
        if (rWidths[9] < 40f) rWidths[9] = 40f;
        table.SetWidths(rWidths);
        return table;
    }
    private static PdfPTable GenerateTable(string[] header)
    {
        PdfPTable table = new PdfPTable(header.Length)
        {
            WidthPercentage = 100,
            SpacingAfter = 10,
            SpacingBefore = 10,
        };
        // The header font is used only for measuring; the grid itself is filled with the normal
        // table font.
        table.SetWidths(GetHeaderWidths(s_fntTableFontHdr, header));
        return table;
    }
    /// <summary>
    /// BaseFont.GetWidth returns widths in thousandths of the font size, and dividing each one by
    /// the total turns them into percentages; for example, widths 3000 and 1000 become 75 and 25.
    /// </summary>
    private static float[] GetHeaderWidths(Font font, params string[] headers)
    {
        int headerWidth = 0;
        int count = headers.Length;
        int[] colWidths = new int[count];
        for (int i = 0; i < count; i++)
        {
            var fn = font.GetCalculatedBaseFont(true);
            int width = fn.GetWidth(headers[i]);
            headerWidth += width;
            colWidths[i] = width;
        }
        float[] rWidths = new float[count];
        for (int i = 0; i < count; i++)
        {
            rWidths[i] = ((float)colWidths[i] / (float)headerWidth) * 100;
        }
        return rWidths;
    } 
    /// <summary>
    /// A single month yields a name such as "Bericht Nachname, Vorname (yyyy-MM).pdf", and longer
    /// spans use the range's own yyyy-MM formatting; teachers with the same surname and first name
    /// map to the same file.
    /// </summary>
    internal static string GetFilename(LBVLehrer lehrkraft, Range<MonthYear> range)
    {
        ArgumentNullException.ThrowIfNull(lehrkraft);
        if (range.Start == range.End)
        {
            return $"Bericht {lehrkraft.Nachname}, {lehrkraft.Vorname} ({range.Start:yyyy-MM}).pdf";
        }
        else
        {
            return $"Bericht {lehrkraft.Nachname}, {lehrkraft.Vorname} ({range:yyyy-MM}).pdf";
        }
    }
    /// <summary>
    /// Loads the embedded PNG logo as a byte array.
    /// </summary>
    /// <returns>Die Bytes des Logos, geeignet für Image.GetInstance().</returns>
    private static byte[] LoadLogo()
    {
        using Stream resStream = typeof(BerichtDruckService).Assembly
            .GetManifestResourceStream(LogoResourceName)
            ?? throw new InvalidOperationException($"Das Logo '{LogoResourceName}' wurde nicht gefunden.");
        // Copied into memory so the bytes remain available after the resource stream is disposed.
        using var ms = new MemoryStream();
        resStream.CopyTo(ms);
        return ms.ToArray();
    }
}
