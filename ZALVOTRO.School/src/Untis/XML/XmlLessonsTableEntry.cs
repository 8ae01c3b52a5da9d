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
public class XmlLessonsTableEntry {
    private string idField;

    private int min_periodsField;

    private bool min_periodsFieldSpecified;

    private int max_periodsField;

    private bool max_periodsFieldSpecified;

    [XmlAttribute()]
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }

    [XmlAttribute()]
    public int min_periods {
        get {
            return this.min_periodsField;
        }
        set {
            this.min_periodsField = value;
        }
    }

    [XmlIgnore()]
    public bool min_periodsSpecified {
        get {
            return this.min_periodsFieldSpecified;
        }
        set {
            this.min_periodsFieldSpecified = value;
        }
    }

    [XmlAttribute()]
    public int max_periods {
        get {
            return this.max_periodsField;
        }
        set {
            this.max_periodsField = value;
        }
    }

    [XmlIgnore()]
    public bool max_periodsSpecified {
        get {
            return this.max_periodsFieldSpecified;
        }
        set {
            this.max_periodsFieldSpecified = value;
        }
    }
}
