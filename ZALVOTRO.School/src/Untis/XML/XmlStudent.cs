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
public class XmlStudent : XmlBaseElement {

    private string longnameField;

    private string forenameField;

    private string surnameField;

    private string genderField;

    private int birthdateField;

    private bool birthdateFieldSpecified;

    private string idnumberField;

    private string emailField;

    private XmlBaseElementReference student_classField;

    private XmlBaseElementReference student_descriptionField;

    private string forecolorField;

    private string backcolorField;

    private string foreignkeyField;

    private string textField;

    private string flagsField;

    public string longname {
        get {
            return this.longnameField;
        }
        set {
            this.longnameField = value;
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

    public string idnumber {
        get {
            return this.idnumberField;
        }
        set {
            this.idnumberField = value;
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

    public XmlBaseElementReference student_class {
        get {
            return this.student_classField;
        }
        set {
            this.student_classField = value;
        }
    }

    public XmlBaseElementReference student_description {
        get {
            return this.student_descriptionField;
        }
        set {
            this.student_descriptionField = value;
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

    public string foreignkey {
        get {
            return this.foreignkeyField;
        }
        set {
            this.foreignkeyField = value;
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
}
