/*
 * Fills the LBV PDF form templates with each person's monthly overtime and writes one PDF per
 * person. GeneratePDF resolves and creates the export folder, then runs PrintPDF for each person
 * while reporting progress, and finally opens the folder. PrintPDF picks the trainee (Referendar)
 * or teacher template and hands its form fields to DoStampReferendar or DoStampLehrer. Both stamp
 * the common personal fields, then their own office fields, then one row per month that has
 * overtime, and blank any rows left over. Every value goes through SetRequiredField, so a field
 * name the template lacks stops that file with an exception.
 */
using ZALVOTRO.Extensions.Settings;
using ZALVOTRO.UntisTool.Modul.LBV.Models;
using ZALVOTRO.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Threading;
using iTextSharp.text.pdf;
using static ZALVOTRO.Core.DateTimeExtensions;
using ZALVOTRO.ComponentModel.MVVM.Services;
using ZALVOTRO.UI.Contracts.Services;

namespace ZALVOTRO.UntisTool.Modul.LBV.Services
{
    public sealed class PDFService
    {
        /// <summary>
        /// Full paths of the two templates, resolved once in the constructor and read by PrintPDF.
        /// </summary>
        readonly string _lBV_Vorlage_FileName;
        readonly string _lBV_Vorlage_Ref_FileName;
        private ISetting<LBVSettings> _lbvSettings;
        private ISetting<ZALVOTRO.UntisTool.Models.UserSettings> _userSettings;
        /// <summary>
        /// Each form section has row fields numbered 1 to this limit. Row counters start at 1 and
        /// must never pass it.
        /// </summary>
        private const int MaxAbrechnungszeilen = 6;
        /// <summary>
        /// Written into every row and field that stays unused, so no leftover template content
        /// shows.
        /// </summary>
        private const string Leerwert = " ";

        public PDFService(ISetting<LBVSettings> lbvSettings, ISetting<ZALVOTRO.UntisTool.Models.UserSettings> userSettings, IApplicationService applicationService)
        {
            // The templates ship beside the program.
            _lBV_Vorlage_FileName = applicationService.GetApplicationFile("LBV-Vorlage.pdf");
            _lBV_Vorlage_Ref_FileName = applicationService.GetApplicationFile("LBV-Vorlage_Ref.pdf");
            _lbvSettings = lbvSettings;
            _userSettings = userSettings;
        }

        /// <summary>
        /// Names that the template does not contain are skipped. Callers can therefore pass lists
        /// that cover fields only one of the two templates has.
        /// </summary>
        static void RemoveBorders(AcroFields fields, IEnumerable<string> fieldNames)
        {
            foreach (string fieldName in fieldNames)
            {
                if (fields.Fields.ContainsKey(fieldName))
                {
                    // A null border colour removes the border from the field's appearance.
                    fields.SetFieldProperty(fieldName, "bordercolor", null, null);
                }
            }
        }

        /// <summary>
        /// Like RemoveBorders, this silently skips names missing from the template.
        /// </summary>
        static void SetTextSize(AcroFields fields, IEnumerable<string> fieldNames, float textSize)
        {
            foreach (string fieldName in fieldNames)
            {
                if (fields.Fields.ContainsKey(fieldName))
                {
                    fields.SetFieldProperty(fieldName, "textsize", textSize, null);
                }
            }
        }

        /// <summary>
        /// SetField reports failure with false; this turns it into an exception so that a template
        /// that does not match stops the file. A null value is written as an empty string.
        /// </summary>
        static void SetRequiredField(AcroFields fields, string fieldName, string? value)
        {
            if (!fields.SetField(fieldName, value ?? string.Empty))
            {
                throw new InvalidOperationException($"Das Formularfeld '{fieldName}' wurde in der PDF-Vorlage nicht gefunden oder konnte nicht gesetzt werden.");
            }
        }

        /// <summary>
        /// Positions are 1-based, so the seventh row with overtime in a section throws.
        /// </summary>
        static void EnsureAvailableRow(int position, string section)
        {
            if (position > MaxAbrechnungszeilen)
            {
                throw new InvalidOperationException($"Abschnitt {section} unterstützt maximal {MaxAbrechnungszeilen} Abrechnungszeilen.");
            }
        }

        /// <summary>
        /// Builds "&lt;directory&gt;/LBV_Abrechnung/Nachname-Vorname (MM.yy-MM.yy).pdf" from the
        /// range's first and last month. PrintPDF creates the LBV_Abrechnung subfolder if it is
        /// missing.
        /// </summary>
        static string GetFileName(string directory, LBVLehrer lehrer, Range<MonthYear> range)
        {
            ArgumentNullException.ThrowIfNull(directory);
            ArgumentNullException.ThrowIfNull(lehrer);

            string rangestr = range.Start.ToString("MM.yy", DateTimeFormatInfo.CurrentInfo);
            rangestr += "-" + range.End.ToString("MM.yy", DateTimeFormatInfo.CurrentInfo);
            string nachname = $"{lehrer.Nachname}-{lehrer.Vorname} ({rangestr}).pdf";

            return Path.Combine(directory, @"LBV_Abrechnung", nachname);
        }

        /// <summary>
        /// Fields shared by both templates. Spaces are stripped from the personnel number, and the
        /// school number is zero-padded to six digits, so 1234 becomes "001234".
        /// </summary>
        void SetCommonFields(AcroFields fields, LBVLehrer lehrkraft, PDFOptions options)
        {
            RemoveBorders(fields, ["LBV_Personalnummer", "LBV_Schulnummer", "LBV_Stundentaktung"]);
            SetTextSize(fields, ["LBV_Geburtsdatum", "LBV_Nachname", "LBV_Vorname"], 11);
            SetRequiredField(fields, "LBV_Geburtsdatum", lehrkraft.Geburtsdatum?.ToString("d", DateTimeFormatInfo.CurrentInfo));
            SetRequiredField(fields, "LBV_Nachname", lehrkraft.Nachname);
            SetRequiredField(fields, "LBV_Personalnummer", lehrkraft.LBVNummer?.Replace(" ", "", StringComparison.Ordinal));
            SetRequiredField(fields, "LBV_Schulnummer", options.Schulnummer.ToString("D6", NumberFormatInfo.CurrentInfo));
            // Only lesson lengths above 45 and up to 120 minutes are written: the value is
            // multiplied by 100 and padded to five digits, so 60 gives "06000". Any other length
            // leaves the field as a single space.
            SetRequiredField(fields, "LBV_Stundentaktung", _userSettings.Value.AnzahlMinuten is > 45 and <= 120 ? Convert.ToInt32(_userSettings.Value.AnzahlMinuten * 100).ToString("D5", NumberFormatInfo.CurrentInfo) : Leerwert);
            SetRequiredField(fields, "LBV_Vorname", lehrkraft.Vorname);
            // Exactly one of the two checkboxes gets "Ja" and the other "Off". The school count is
            // written only when it is above zero.
            bool secondaryStudies = lehrkraft.AnzahlSchulen > 0;
            SetRequiredField(fields, "LBV_Checkbox_Nein", secondaryStudies ? "Off" : "Ja");
            SetRequiredField(fields, "LBV_Checkbox_Ja", secondaryStudies ? "Ja" : "Off");
            SetRequiredField(fields, "LBV_Anzahl_Schulen", secondaryStudies ? lehrkraft.AnzahlSchulen.ToString(NumberFormatInfo.CurrentInfo) : string.Empty);
        }

        /// <summary>
        /// The trainee template fills all of section B and only the first row of C, so only those
        /// rows lose their borders. The place field is followed by today's date.
        /// </summary>
        void SetReferendarFields(AcroFields fields)
        {
            List<string> toRemove = [];
            for (int pos = 1; pos <= MaxAbrechnungszeilen; pos++)
            {
                toRemove.Add($"FeldB_Input{pos}.1");
                toRemove.Add($"LBV_Füller_FeldB_{pos}.1");
            }

            toRemove.Add("FeldC_Input1.1");
            toRemove.Add("LBV_Füller_FeldC_1.1");
            RemoveBorders(fields, toRemove);
            SetTextSize(fields, ["LBV_Aktenzeichen", "LBV_Bearbeiter", "LBV_Dienststelle", "LBV_Ort", "LBV_Telefon"], 10);
            SetRequiredField(fields, "LBV_Aktenzeichen", _lbvSettings.Value.Aktenzeichen);
            SetRequiredField(fields, "LBV_Dienststelle", _lbvSettings.Value.Dienststelle);
            SetRequiredField(fields, "LBV_Ort", $"{_lbvSettings.Value.PLZOrt}, {DateTime.Now.ToDateOnly():d}");
            SetRequiredField(fields, "LBV_Bearbeiter", _lbvSettings.Value.Bearbeiter);
            SetRequiredField(fields, "LBV_Telefon", _lbvSettings.Value.Telefon);
        }

        /// <summary>
        /// The teacher template drops borders on every row of sections A (both parts) and C, but on
        /// only the first row of B.
        /// </summary>
        void SetLehrerFields(AcroFields fields)
        {
            List<string> toRemove = [];
            for (int pos = 1; pos <= MaxAbrechnungszeilen; pos++)
            {
                toRemove.Add($"FeldA_Input{pos}.1");
                toRemove.Add($"FeldA_Input{pos}.2");
                toRemove.Add($"LBV_Füller_FeldA_{pos}.1");
                if (pos == 1)
                {
                    toRemove.Add($"FeldB_Input{pos}.1");
                    toRemove.Add($"LBV_Füller_FeldB_{pos}.1");
                }
                toRemove.Add($"FeldC_Input{pos}.1");
                toRemove.Add($"LBV_Füller_FeldC_{pos}.1");
            }
            RemoveBorders(fields, toRemove);
            SetTextSize(fields, ["Datum", "LBV_Bemerkungen", "Aktenzeichen", "Bearbeiter", "Dienststelle", "E-Mail-Adresse", "Telefon"], 10);
            SetRequiredField(fields, "Datum", DateTime.Now.ToDateOnly().ToString("d", DateTimeFormatInfo.CurrentInfo));
            // A fixed remark is added only when the ZusatzBemerkung setting is on.
            SetRequiredField(fields, "LBV_Bemerkungen", _lbvSettings.Value.ZusatzBemerkung ? "In Vertretung des Schulleiters/der Schulleiterin" : string.Empty);
            SetRequiredField(fields, "Aktenzeichen", _lbvSettings.Value.Aktenzeichen);
            SetRequiredField(fields, "Bearbeiter", _lbvSettings.Value.Bearbeiter);
            SetRequiredField(fields, "Dienststelle", _lbvSettings.Value.Dienststelle);
            SetRequiredField(fields, "E-Mail-Adresse", _lbvSettings.Value.EMail);
            SetRequiredField(fields, "Telefon", _lbvSettings.Value.Telefon);
        }

        /// <summary>
        /// Rows are packed, not tied to a month's position in the range. For a three-month range
        /// with overtime 0, 4 and 2, the second month fills row 1, the third fills row 2, and rows
        /// 3 to 6 get a space.
        /// </summary>
        void DoStampReferendar(LBVLehrer referendar, AcroFields fields, PDFOptions options)
        {
            SetCommonFields(fields, referendar, options);
            SetReferendarFields(fields);

            int reihe = 1;
            foreach (MonthYear monat in options.Range)
            {
                int mehrarbeit = referendar.GetAbrechnung(monat).Mehrarbeit;
                if (mehrarbeit > 0)
                {
                    EnsureAvailableRow(reihe, "B der Referendarvorlage");
                    string schulform = options.Schulform;
                    // Row layout: school form, month as MMyy, the overtime count padded to two
                    // digits, and the pay key, which becomes 0 when unset.
                    string value = $"{schulform:D2} {monat:MMyy} {mehrarbeit:D2} {referendar.Vergütungsschlüssel.GetValueOrDefault():D1}";
                    SetRequiredField(fields, $"FeldB_Input{reihe}.1", value);
                    reihe++;
                }
            }

            for (int pos2 = reihe; pos2 <= MaxAbrechnungszeilen; pos2++)
            {
                SetRequiredField(fields, $"FeldB_Input{pos2}.1", Leerwert);
            }

            // Section C is not used for trainees, so its single row is blanked.
            SetRequiredField(fields, "FeldC_Input1.1", Leerwert);
        }

        /// <summary>
        /// Sections A and C keep separate row counters, pos and posV, that advance independently.
        /// Both are checked against the same six-row limit.
        /// </summary>
        void DoStampLehrer(LBVLehrer lehrkraft, AcroFields fields, PDFOptions options)
        {
            SetCommonFields(fields, lehrkraft, options);
            SetLehrerFields(fields);

            string schulnummer = "5004";
            int pos = 1;
            int posV = 1;
            foreach (MonthYear monat in options.Range)
            {
                Abrechnung abrechnung = lehrkraft.GetAbrechnung(monat);
                // Civil servants, and anyone whose IsTeilzeit is not true, put their whole
                // overtime into section A. Everyone else is split: the full-time share goes to A
                // and the part-time share to C.
                if (lehrkraft.IsBeamter == true || (lehrkraft.IsBeamter != true && lehrkraft.IsTeilzeit != true))
                {
                    int mehrarbeit = abrechnung.Mehrarbeit;
                    if (mehrarbeit > 0)
                    {
                        EnsureAvailableRow(pos, "A der Lehrervorlage");
                        // The count is padded to three digits, so 7 gives "007". The record's
                        // Merkmal, a space by default, goes into the row's second field.
                        string value = $"{monat:MMyy} {mehrarbeit:D3} {lehrkraft.Vergütungsschlüssel.GetValueOrDefault():D1}";
                        SetRequiredField(fields, $"FeldA_Input{pos}.1", value);
                        SetRequiredField(fields, $"FeldA_Input{pos}.2", abrechnung.Merkmal.ToString(NumberFormatInfo.CurrentInfo));
                        pos++;
                    }
                }
                else
                {
                    int mehrarbeitVoll = abrechnung.MehrarbeitVollzeit;
                    if (mehrarbeitVoll > 0)
                    {
                        EnsureAvailableRow(pos, "A der Lehrervorlage");
                        string value = $"{monat:MMyy} {mehrarbeitVoll:D3} {lehrkraft.Vergütungsschlüssel.GetValueOrDefault():D1}";
                        SetRequiredField(fields, $"FeldA_Input{pos}.1", value);
                        SetRequiredField(fields, $"FeldA_Input{pos}.2", abrechnung.Merkmal.ToString(NumberFormatInfo.CurrentInfo));
                        pos++;
                    }

                    int mehrarbeitTeil = abrechnung.MehrarbeitTeilzeit;
                    if (mehrarbeitTeil > 0)
                    {
                        EnsureAvailableRow(posV, "C der Lehrervorlage");
                        // Section C row: the fixed number 5004, the month as MMyy, then the
                        // part-time count times 100 padded to five digits, so 3 gives "00300".
                        string value = $"{schulnummer} {monat:MMyy} {mehrarbeitTeil * 100:D5}";
                        SetRequiredField(fields, $"FeldC_Input{posV}.1", value);
                        posV++;
                    }
                }
            }

            // Both parts of every unused A row are blanked, followed by the unused C rows.
            for (int pos2 = pos; pos2 <= MaxAbrechnungszeilen; pos2++)
            {
                SetRequiredField(fields, $"FeldA_Input{pos2}.1", Leerwert);
                SetRequiredField(fields, $"FeldA_Input{pos2}.2", Leerwert);
            }

            for (int posV2 = posV; posV2 <= MaxAbrechnungszeilen; posV2++)
            {
                SetRequiredField(fields, $"FeldC_Input{posV2}.1", Leerwert);
            }
            // Section B is not used for teachers, so its single row is blanked.
            SetRequiredField(fields, "FeldB_Input1.1", Leerwert);
        }

        /// <summary>
        /// The export folder is created first because the file name includes the LBV_Abrechnung
        /// subfolder. The output file is created or truncated before the template is read.
        /// </summary>
        void PrintPDF(string filepath, LBVLehrer lehrkraft, PDFOptions options)
        {
            ArgumentNullException.ThrowIfNull(lehrkraft);

            string exportDirectory = Path.GetDirectoryName(filepath);
            if (!string.IsNullOrEmpty(exportDirectory) && !Directory.Exists(exportDirectory))
            {
                Directory.CreateDirectory(exportDirectory);
            }

            string templatePath = lehrkraft.IsReferendar == true ? _lBV_Vorlage_Ref_FileName : _lBV_Vorlage_FileName;
            using FileStream output = new(filepath, FileMode.Create);
            using PdfReader reader = new(templatePath);
            // Strips the template's usage rights, so that viewers checking the usage-rights
            // signature do not flag the changed form.
            reader.RemoveUsageRights();
            using PdfStamper pdfstamper = new(reader, output);
            // The using declarations dispose in reverse order when the method ends. The stamper
            // closes first and writes the filled document to the output stream, then the reader
            // and the stream are closed.
            AcroFields fields = pdfstamper.AcroFields;
            // Makes the stamper build visible appearances for the values that are set, using the
            // text sizes and borders changed beforehand.
            fields.GenerateAppearances = true;

            if (lehrkraft.IsReferendar == true)
            {
                DoStampReferendar(lehrkraft, fields, options);
            }
            else
            {
                DoStampLehrer(lehrkraft, fields, options);
            }
        }

        /// <summary>
        /// The input is copied into a list once, so the progress total and the loop use the same
        /// people. An empty input returns at once, without reporting progress or opening the
        /// folder.
        /// </summary>
        public void GeneratePDF(IEnumerable<LBVLehrer> lehrerCollection, PDFOptions options, IProgress<ProgressData>? progress = default, CancellationToken ct = default)
        {
            ArgumentNullException.ThrowIfNull(options);
            ArgumentNullException.ThrowIfNull(lehrerCollection);

            var lehrkräfte = lehrerCollection.ToList();
            if (lehrkräfte.Count == 0)
            {
                return;
            }

            progress?.Report(new ProgressData(0d, lehrkräfte.Count, null, "Berechne PDF-Dokumente", false));
            string outputdir = _lbvSettings.Value.ExportDirectory;
            // With no export directory configured, output goes to a "ZALVOTRO" folder in the
            // user's Documents.
            if (string.IsNullOrEmpty(outputdir))
            {
                // MyDocuments is looked up at call time, so the fallback follows the current user.
                outputdir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ZALVOTRO");
            }

            try
            {
                // Any failure to create the folder is rethrown as a WarningException that asks for
                // the path to be corrected in the settings, with the original error kept as the
                // inner exception.
                Directory.CreateDirectory(outputdir);
            }
            catch (Exception e)
            {
                throw new WarningException("Vorgang wird abgebrochen. Bitte Pfad in den Einstellungen korrigieren!", e);
            }

            int completedPdfs = 0;
            foreach (LBVLehrer lehrkraft in lehrkräfte)
            {
                // Cancellation is checked only before each person, so a PDF that has started is
                // finished, and files already written remain.
                ct.ThrowIfCancellationRequested();
                string message = "Erstelle PDF für " + lehrkraft.Vorname + " " + lehrkraft.Nachname;
                // Progress is reported before and after each file. With three people the completed
                // count moves 0, 1, 1, 2, 2, 3.
                progress?.Report(new ProgressData(completedPdfs, lehrkräfte.Count, null, message, false));
                string filename = GetFileName(outputdir, lehrkraft, options.Range);
                PrintPDF(filename, lehrkraft, options);
                completedPdfs++;
                progress?.Report(new ProgressData(completedPdfs, lehrkräfte.Count, null, message, false));
            }

            // Opens the export folder through the shell, after every file has been written.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(outputdir) { UseShellExecute = true });
        }
    }
}
