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
public class XmlLesson {

    private int periodsField;

    private bool periodsFieldSpecified;

    private int yearly_periodsField;

    private bool yearly_periodsFieldSpecified;

    private string durationField;

    private XmlBaseElementReference lesson_teacherField;

    private XmlBaseElementReference lesson_subjectField;

    private XmlBaseElementReference lesson_classesField;

    private XmlBaseElementReference lesson_studentgroupsField;

    private XmlBaseElementReference lesson_date_schemeField;

    private int teacher_valueField;

    private bool teacher_valueFieldSpecified;

    private int begindateField;

    private bool begindateFieldSpecified;

    private int enddateField;

    private bool enddateFieldSpecified;

    private int effectivebegindateField;

    private int effectiveenddateField;

    private string blockField;

    private string weekField;

    private string occurenceField;

    private string lesson_descriptionField;

    private XmlBaseElementReference lesson_studentsField;

    private string statcodesField;

    private string teacher_statcodeField;

    private string forecolorField;

    private string backcolorField;

    private string textField;

    private string text1Field;

    private string text2Field;

    private string flagsField;

    private string foreignkeyField;

    private string foreigndataField;

    private string timegridField;

    private XmlLessonTime[] timesField;

    private string max_studentsField;

    private string min_studentsField;

    private string idField;

    public int periods {
        get {
            return this.periodsField;
        }
        set {
            this.periodsField = value;
        }
    }

    [XmlIgnore()]
    public bool periodsSpecified {
        get {
            return this.periodsFieldSpecified;
        }
        set {
            this.periodsFieldSpecified = value;
        }
    }

    public int yearly_periods {
        get {
            return this.yearly_periodsField;
        }
        set {
            this.yearly_periodsField = value;
        }
    }

    [XmlIgnore()]
    public bool yearly_periodsSpecified {
        get {
            return this.yearly_periodsFieldSpecified;
        }
        set {
            this.yearly_periodsFieldSpecified = value;
        }
    }

    public string duration {
        get {
            return this.durationField;
        }
        set {
            this.durationField = value;
        }
    }

    public XmlBaseElementReference lesson_teacher {
        get {
            return this.lesson_teacherField;
        }
        set {
            this.lesson_teacherField = value;
        }
    }

    public XmlBaseElementReference lesson_subject {
        get {
            return this.lesson_subjectField;
        }
        set {
            this.lesson_subjectField = value;
        }
    }

    public XmlBaseElementReference lesson_classes {
        get {
            return this.lesson_classesField;
        }
        set {
            this.lesson_classesField = value;
        }
    }

    public XmlBaseElementReference lesson_studentgroups {
        get {
            return this.lesson_studentgroupsField;
        }
        set {
            this.lesson_studentgroupsField = value;
        }
    }

    public XmlBaseElementReference lesson_date_scheme {
        get {
            return this.lesson_date_schemeField;
        }
        set {
            this.lesson_date_schemeField = value;
        }
    }

    public int teacher_value {
        get {
            return this.teacher_valueField;
        }
        set {
            this.teacher_valueField = value;
        }
    }

    [XmlIgnore()]
    public bool teacher_valueSpecified {
        get {
            return this.teacher_valueFieldSpecified;
        }
        set {
            this.teacher_valueFieldSpecified = value;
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

    public int effectivebegindate {
        get {
            return this.effectivebegindateField;
        }
        set {
            this.effectivebegindateField = value;
        }
    }

    public int effectiveenddate {
        get {
            return this.effectiveenddateField;
        }
        set {
            this.effectiveenddateField = value;
        }
    }

    public string block {
        get {
            return this.blockField;
        }
        set {
            this.blockField = value;
        }
    }

    public string week {
        get {
            return this.weekField;
        }
        set {
            this.weekField = value;
        }
    }

    public string occurence {
        get {
            return this.occurenceField;
        }
        set {
            this.occurenceField = value;
        }
    }

    public string lesson_description {
        get {
            return this.lesson_descriptionField;
        }
        set {
            this.lesson_descriptionField = value;
        }
    }

    public XmlBaseElementReference lesson_students {
        get {
            return this.lesson_studentsField;
        }
        set {
            this.lesson_studentsField = value;
        }
    }

    public string statcodes {
        get {
            return this.statcodesField;
        }
        set {
            this.statcodesField = value;
        }
    }

    public string teacher_statcode {
        get {
            return this.teacher_statcodeField;
        }
        set {
            this.teacher_statcodeField = value;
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

    public string text1 {
        get {
            return this.text1Field;
        }
        set {
            this.text1Field = value;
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

    public string timegrid {
        get {
            return this.timegridField;
        }
        set {
            this.timegridField = value;
        }
    }

    [XmlArrayItem("time", IsNullable = false)]
    public XmlLessonTime[] times {
        get {
            return this.timesField;
        }
        set {
            this.timesField = value;
        }
    }

    public string max_students {
        get {
            return this.max_studentsField;
        }
        set {
            this.max_studentsField = value;
        }
    }

    public string min_students {
        get {
            return this.min_studentsField;
        }
        set {
            this.min_studentsField = value;
        }
    }

    [XmlAttribute()]
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
}
