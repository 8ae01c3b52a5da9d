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
public class XmlTimegridSlot {
    private string timegridField;

    private int dayField;

    private int periodField;

    private int starttimeField;

    private int endtimeField;

    public string timegrid {
        get {
            return this.timegridField;
        }
        set {
            this.timegridField = value;
        }
    }

    public int day {
        get {
            return this.dayField;
        }
        set {
            this.dayField = value;
        }
    }

    public int period {
        get {
            return this.periodField;
        }
        set {
            this.periodField = value;
        }
    }

    public int starttime {
        get {
            return this.starttimeField;
        }
        set {
            this.starttimeField = value;
        }
    }

    public int endtime {
        get {
            return this.endtimeField;
        }
        set {
            this.endtimeField = value;
        }
    }
}
