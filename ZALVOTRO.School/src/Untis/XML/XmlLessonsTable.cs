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
public class XmlLessonsTable : XmlBaseElement {

    private string longnameField;

    private string forecolorField;

    private string backcolorField;

    private string textField;

    private XmlLessonsTableEntry[] lesson_table_subjectsField;

    public string longname {
        get {
            return this.longnameField;
        }
        set {
            this.longnameField = value;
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

    public string text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }

    [XmlArrayItem("lesson_table_subject", IsNullable = false)]
    public XmlLessonsTableEntry[] lesson_table_subjects {
        get {
            return this.lesson_table_subjectsField;
        }
        set {
            this.lesson_table_subjectsField = value;
        }
    }
}
