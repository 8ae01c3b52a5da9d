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
public class XmlTeacherQualification {
    private string subjectField;
    private string from_levelField;
    private string to_levelField;

    [XmlAttribute()]
    public string subject {
        get {
            return this.subjectField;
        }
        set {
            this.subjectField = value;
        }
    }

    [XmlAttribute()]
    public string from_level {
        get {
            return this.from_levelField;
        }
        set {
            this.from_levelField = value;
        }
    }

    [XmlAttribute()]
    public string to_level {
        get {
            return this.to_levelField;
        }
        set {
            this.to_levelField = value;
        }
    }
}
