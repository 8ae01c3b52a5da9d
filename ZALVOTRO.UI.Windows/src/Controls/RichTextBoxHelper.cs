using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZALVOTRO.UI.Windows.Controls;

/// <summary>
/// Provides attached properties which synchronizes FlowDocument content with a RichTextBox control.
/// </summary>
public class RichTextBoxHelper : DependencyObject
{
    private static RichTextBox? _writingBack;

    /// <summary>
    /// Gets the Document dependency property on the RichTextBox control.
    /// </summary>
    public static readonly DependencyProperty DocumentRtfProperty =
       DependencyProperty.RegisterAttached("DocumentRtf",
       typeof(string),
       typeof(RichTextBoxHelper),
       new FrameworkPropertyMetadata
       {
           // Important: By default, all properties in WPF are one-way bindings.
           // Now, with this data binding mode set, the property value flow changes from target to source, not source to target.
           BindsTwoWayByDefault = true,
           PropertyChangedCallback = (obj, e) =>
           {
               // The cast throws when the property is attached to anything other than a
               // RichTextBox.
               var richTextBox = (RichTextBox)obj;
               if (richTextBox == _writingBack)
               {
                   return;
               }

               // Parse the RTF to a document
               var xaml = GetDocumentRtf(richTextBox);
               // Each source change builds a new document, so the previous Changed handler stops
               // writing back once its document is replaced.
               var doc = new FlowDocument();
               var range = new TextRange(doc.ContentStart, doc.ContentEnd);
               // The RTF string is read as UTF-8 bytes; RTF loading throws if the text is not
               // valid RTF.
               if (xaml != null)
               {
                   range.Load(new MemoryStream(Encoding.UTF8.GetBytes(xaml)), DataFormats.Rtf);
               }

               // Set the document
               richTextBox.Document = doc;

               // When the document changes update the source
               range.Changed += (obj2, e2) =>
               {
                   var current = (RichTextBox)obj;
                   // Only the document that is currently shown writes back; replaced documents are
                   // ignored.
                   if (current.Document == doc)
                   {
                       MemoryStream buffer = new();
                       range.Save(buffer, DataFormats.Rtf);
                       // Writing back does not rebuild the document shown in this box.
                       _writingBack = richTextBox;
                       try
                       {
                           SetDocumentRtf(richTextBox, Encoding.UTF8.GetString(buffer.ToArray()));
                       }
                       finally
                       {
                           _writingBack = null;
                       }
                   }
               };
           }
       });

    /// <summary>
    /// Retrieves the value of the DocumentRtfProperty property from the specified rich text box.
    /// </summary>
    /// <param name="obj">The RichTextBox from which the attached property is retrieved.</param>
    /// <returns>The RTF content of the rich text box.</returns>
    public static string GetDocumentRtf(DependencyObject obj)
    {
        var objVal = obj ?? throw new ArgumentNullException(nameof(obj));
        return (string)objVal.GetValue(DocumentRtfProperty);
    }

    /// <summary>
    /// Modifies the value of the DocumentRtfProperty property of the specified rich text box.
    /// </summary>
    /// <param name="obj">The RichTextBox on which the attached property is modified.</param>
    /// <param name="value">The RTF content of the rich text box.</param>
    public static void SetDocumentRtf(DependencyObject obj, string value)
    {
        ArgumentNullException.ThrowIfNull(obj, nameof(obj));
        obj.SetValue(DocumentRtfProperty, value);
    }
}
