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
public class XmlSubject : XmlBaseElement {
    private string longnameField;
    private string aliasField;
    private string forecolorField;
    private string backcolorField;
    private string subjectgroupField;
    private string textField;
    private string flagsField;
    private XmlBaseElementReference subject_roomField;
    private XmlBaseElementReference subject_descriptionField;
    private string foreignkeyField;
    private string foreigndataField;

    public string longname {
        get {
            return this.longnameField;
        }
        set {
            this.longnameField = value;
        }
    }

    public string alias {
        get {
            return this.aliasField;
        }
        set {
            this.aliasField = value;
        }
    }

    public string forecolor {
        get {
            return this.forecolorField;
        }
        set {
            this.forecolorField = value;
        }
    }

    public string backcolor {
        get {
            return this.backcolorField;
        }
        set {
            this.backcolorField = value;
        }
    }

    public string subjectgroup {
        get {
            return this.subjectgroupField;
        }
        set {
            this.subjectgroupField = value;
        }
    }

    public string text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }

    public string flags {
        get {
            return this.flagsField;
        }
        set {
            this.flagsField = value;
        }
    }

    public XmlBaseElementReference subject_room {
        get {
            return this.subject_roomField;
        }
        set {
            this.subject_roomField = value;
        }
    }

    public XmlBaseElementReference subject_description {
        get {
            return this.subject_descriptionField;
        }
        set {
            this.subject_descriptionField = value;
        }
    }

    public string foreignkey {
        get {
            return this.foreignkeyField;
        }
        set {
            this.foreignkeyField = value;
        }
    }

    public string foreigndata {
        get {
            return this.foreigndataField;
        }
        set {
            this.foreigndataField = value;
        }
    }
}
