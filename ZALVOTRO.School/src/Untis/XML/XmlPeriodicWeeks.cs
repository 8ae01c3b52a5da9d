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
public class XmlPeriodicWeeks {
    private string weekAField;

    private string weekBField;

    private string weekCField;

    private string weekDField;

    private string weekEField;

    private string weekFField;

    private string weekGField;

    private string weekHField;

    private string weekIField;

    private string weekJField;

    private string weekKField;

    private string weekLField;

    private string weekMField;

    private string weekNField;

    private string weekOField;

    private string weekPField;

    public XmlPeriodicWeeks() {
        weekAField = "";
        weekBField = "";
        weekCField = "";
        weekDField = "";
        weekEField = "";
        weekFField = "";
        weekGField = "";
        weekHField = "";
        weekIField = "";
        weekJField = "";
        weekKField = "";
        weekLField = "";
        weekMField = "";
        weekNField = "";
        weekOField = "";
        weekPField = "";
    }

    public string WeekA {
        get {
            return this.weekAField;
        }
        set {
            this.weekAField = value;
        }
    }

    public string WeekB {
        get {
            return this.weekBField;
        }
        set {
            this.weekBField = value;
        }
    }

    public string WeekC {
        get {
            return this.weekCField;
        }
        set {
            this.weekCField = value;
        }
    }

    public string WeekD {
        get {
            return this.weekDField;
        }
        set {
            this.weekDField = value;
        }
    }

    public string WeekE {
        get {
            return this.weekEField;
        }
        set {
            this.weekEField = value;
        }
    }

    public string WeekF {
        get {
            return this.weekFField;
        }
        set {
            this.weekFField = value;
        }
    }

    public string WeekG {
        get {
            return this.weekGField;
        }
        set {
            this.weekGField = value;
        }
    }

    public string WeekH {
        get {
            return this.weekHField;
        }
        set {
            this.weekHField = value;
        }
    }

    public string WeekI {
        get {
            return this.weekIField;
        }
        set {
            this.weekIField = value;
        }
    }

    public string WeekJ {
        get {
            return this.weekJField;
        }
        set {
            this.weekJField = value;
        }
    }

    public string WeekK {
        get {
            return this.weekKField;
        }
        set {
            this.weekKField = value;
        }
    }

    public string WeekL {
        get {
            return this.weekLField;
        }
        set {
            this.weekLField = value;
        }
    }

    public string WeekM {
        get {
            return this.weekMField;
        }
        set {
            this.weekMField = value;
        }
    }

    public string WeekN {
        get {
            return this.weekNField;
        }
        set {
            this.weekNField = value;
        }
    }

    public string WeekO {
        get {
            return this.weekOField;
        }
        set {
            this.weekOField = value;
        }
    }

    public string WeekP {
        get {
            return this.weekPField;
        }
        set {
            this.weekPField = value;
        }
    }
}
