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
public class XmlClass : XmlBaseElement {

    private string longnameField;

    private string aliasField;

    private string forecolorField;

    private string backcolorField;

    private string textField;

    private XmlBaseElementReference class_roomField;

    private XmlBaseElementReference class_departmentField;

    private XmlBaseElementReference class_descriptionField;

    private XmlBaseElementReference class_teacherField;

    private XmlBaseElementReference lessonstableField;

    private int studentsmaleField;

    private bool studentsmaleFieldSpecified;

    private int studentsfemaleField;

    private bool studentsfemaleFieldSpecified;

    private string flagsField;

    private string classlevelField;

    private int begindateField;

    private bool begindateFieldSpecified;

    private int enddateField;

    private bool enddateFieldSpecified;

    private string foreignkeyField;

    private string external_nameField;

    private string timegridField;

    private string class_group_numberField;

    private string master_classField;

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

    public string text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }

    public XmlBaseElementReference class_room {
        get {
            return this.class_roomField;
        }
        set {
            this.class_roomField = value;
        }
    }

    public XmlBaseElementReference class_department {
        get {
            return this.class_departmentField;
        }
        set {
            this.class_departmentField = value;
        }
    }

    public XmlBaseElementReference class_description {
        get {
            return this.class_descriptionField;
        }
        set {
            this.class_descriptionField = value;
        }
    }

    public XmlBaseElementReference class_teacher {
        get {
            return this.class_teacherField;
        }
        set {
            this.class_teacherField = value;
        }
    }

    public XmlBaseElementReference lessonstable {
        get {
            return this.lessonstableField;
        }
        set {
            this.lessonstableField = value;
        }
    }

    public int studentsmale {
        get {
            return this.studentsmaleField;
        }
        set {
            this.studentsmaleField = value;
        }
    }

    [XmlIgnore()]
    public bool studentsmaleSpecified {
        get {
            return this.studentsmaleFieldSpecified;
        }
        set {
            this.studentsmaleFieldSpecified = value;
        }
    }

    public int studentsfemale {
        get {
            return this.studentsfemaleField;
        }
        set {
            this.studentsfemaleField = value;
        }
    }

    [XmlIgnore()]
    public bool studentsfemaleSpecified {
        get {
            return this.studentsfemaleFieldSpecified;
        }
        set {
            this.studentsfemaleFieldSpecified = value;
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

    public string classlevel {
        get {
            return this.classlevelField;
        }
        set {
            this.classlevelField = value;
        }
    }

    public int begindate {
        get {
            return this.begindateField;
        }
        set {
            this.begindateField = value;
        }
    }

    [XmlIgnore()]
    public bool begindateSpecified {
        get {
            return this.begindateFieldSpecified;
        }
        set {
            this.begindateFieldSpecified = value;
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

    [XmlIgnore()]
    public bool enddateSpecified {
        get {
            return this.enddateFieldSpecified;
        }
        set {
            this.enddateFieldSpecified = value;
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

    public string external_name {
        get {
            return this.external_nameField;
        }
        set {
            this.external_nameField = value;
        }
    }

    public string timegrid {
        get {
            return this.timegridField;
        }
        set {
            this.timegridField = value;
        }
    }

    public string class_group_number {
        get {
            return this.class_group_numberField;
        }
        set {
            this.class_group_numberField = value;
        }
    }

    public string master_class {
        get {
            return this.master_classField;
        }
        set {
            this.master_classField = value;
        }
    }
}
