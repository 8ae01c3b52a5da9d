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
public class XmlLessonDateScheme : XmlBaseElement {

    private string longnameField;

    private string date_schemeField;

    private XmlPeriodicWeeks periodic_weeksField;

    public string longname {
        get {
            return this.longnameField;
        }
        set {
            this.longnameField = value;
        }
    }

    public string date_scheme {
        get {
            return this.date_schemeField;
        }
        set {
            this.date_schemeField = value;
        }
    }

    public XmlPeriodicWeeks periodic_weeks {
        get {
            return this.periodic_weeksField;
        }
        set {
            this.periodic_weeksField = value;
        }
    }
}
