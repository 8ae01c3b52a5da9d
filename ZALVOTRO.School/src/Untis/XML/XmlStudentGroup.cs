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
public class XmlStudentGroup : XmlBaseElement {

    private string longnameField;

    private XmlBaseElementReference[] classesField;

    private XmlBaseElementReference subjectField;

    private string forecolorField;

    private string backcolorField;

    public string longname {
        get {
            return this.longnameField;
        }
        set {
            this.longnameField = value;
        }
    }

    [XmlArrayItem("class", IsNullable = false)]
    public XmlBaseElementReference[] classes {
        get {
            return this.classesField;
        }
        set {
            this.classesField = value;
        }
    }

    public XmlBaseElementReference subject {
        get {
            return this.subjectField;
        }
        set {
            this.subjectField = value;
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
}
