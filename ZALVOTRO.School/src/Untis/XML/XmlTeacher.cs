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
public class XmlTeacher : XmlBaseElement {

    private string longnameField;

    private string aliasField;

    private string forenameField;

    private string surnameField;

    private string titleField;

    private string genderField;

    private int birthdateField;

    private bool birthdateFieldSpecified;

    private string statusField;

    private string emailField;

    private string phoneField;

    private string forecolorField;

    private string backcolorField;

    private string textField;

    private string text2Field;

    private string flagsField;

    private string payrollnumberField;

    private XmlBaseElementReference teacher_descriptionField;

    private XmlBaseElementReference teacher_departmentField;

    private XmlBaseElementReference teacher_roomField;

    private XmlTeacherQualification[] teacher_qualificationsField;

    private string foreignkeyField;

    private string external_nameField;

    private string weektargetField;

    private string personnel_number_2Field;

    private string cellphonenumberField;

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

    public string forename {
        get {
            return this.forenameField;
        }
        set {
            this.forenameField = value;
        }
    }

    public string surname {
        get {
            return this.surnameField;
        }
        set {
            this.surnameField = value;
        }
    }

    public string title {
        get {
            return this.titleField;
        }
        set {
            this.titleField = value;
        }
    }

    public string gender {
        get {
            return this.genderField;
        }
        set {
            this.genderField = value;
        }
    }

    public int birthdate {
        get {
            return this.birthdateField;
        }
        set {
            this.birthdateField = value;
        }
    }

    [XmlIgnore()]
    public bool birthdateSpecified {
        get {
            return this.birthdateFieldSpecified;
        }
        set {
            this.birthdateFieldSpecified = value;
        }
    }

    public string status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }

    public string email {
        get {
            return this.emailField;
        }
        set {
            this.emailField = value;
        }
    }

    public string phone {
        get {
            return this.phoneField;
        }
        set {
            this.phoneField = value;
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

    public string text2 {
        get {
            return this.text2Field;
        }
        set {
            this.text2Field = value;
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

    public string payrollnumber {
        get {
            return this.payrollnumberField;
        }
        set {
            this.payrollnumberField = value;
        }
    }

    public XmlBaseElementReference teacher_description {
        get {
            return this.teacher_descriptionField;
        }
        set {
            this.teacher_descriptionField = value;
        }
    }

    public XmlBaseElementReference teacher_department {
        get {
            return this.teacher_departmentField;
        }
        set {
            this.teacher_departmentField = value;
        }
    }

    public XmlBaseElementReference teacher_room {
        get {
            return this.teacher_roomField;
        }
        set {
            this.teacher_roomField = value;
        }
    }

    [XmlArrayItem("teacher_qualification", IsNullable = false)]
    public XmlTeacherQualification[] teacher_qualifications {
        get {
            return this.teacher_qualificationsField;
        }
        set {
            this.teacher_qualificationsField = value;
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

    public string weektarget {
        get {
            return this.weektargetField;
        }
        set {
            this.weektargetField = value;
        }
    }

    public string personnel_number_2 {
        get {
            return this.personnel_number_2Field;
        }
        set {
            this.personnel_number_2Field = value;
        }
    }

    public string cellphonenumber {
        get {
            return this.cellphonenumberField;
        }
        set {
            this.cellphonenumberField = value;
        }
    }
}
