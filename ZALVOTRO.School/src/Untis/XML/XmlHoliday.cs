namespace ZALVOTRO.School.Untis.XML;

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("xsd", "4.8.3928.0")]
[Serializable()]
[DebuggerStepThrough()]
[DesignerCategory("code")]
[XmlType(Namespace = "https://untis.at/untis/XmlInterface")]
public class XmlHoliday : XmlBaseElement {
    private string longnameField;

    private int startdateField;

    private int enddateField;

    public string longname {
        get {
            return this.longnameField;
        }
        set {
            this.longnameField = value;
        }
    }

    public int startdate {
        get {
            return this.startdateField;
        }
        set {
            this.startdateField = value;
        }
    }

    public int enddate {
        get {
            return this.enddateField;
        }
        set {
            this.enddateField = value;
        }
    }
}
