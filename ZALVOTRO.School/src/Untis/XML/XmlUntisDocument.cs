using System.Xml.Serialization;

namespace ZALVOTRO.School.Untis.XML;

/// <summary>
/// Untis-Export (Stundenplan, Klassenbuch, Absenzen).
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="https://untis.at/untis/XmlInterface")]
[System.Xml.Serialization.XmlRootAttribute("document", Namespace="https://untis.at/untis/XmlInterface", IsNullable=false)]
public class UntisXmlDocument {
    
    private XmlGeneralSettings generalField;
    
    private XmlTimegridSlot[] timeperiodsField;
    
    private XmlHoliday[] holidaysField;
    
    private XmlDescription[] descriptionsField;
    
    private XmlDepartment[] departmentsField;
    
    private XmlRoom[] roomsField;
    
    private XmlRoomGroup[] roomgroupsField;
    
    private XmlSubject[] subjectsField;
    
    private XmlTeacher[] teachersField;
    
    private XmlClass[] classesField;
    
    private XmlStudent[] studentsField;
    
    private XmlStudentGroup[] studentgroupsField;
    
    private XmlLessonDateScheme[] lesson_date_schemesField;
    
    private XmlLesson[] lessonsField;
    
    private XmlReduction[] reductionsField;
    
    private XmlReductionReason[] reduction_reasonsField;
    
    private XmlLessonsTable[] lesson_tablesField;
    
    private string versionField;
    
    private int dateField;
    
    private int timeField;
    
    public XmlGeneralSettings general {
        get {
            return this.generalField;
        }
        set {
            this.generalField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("timeperiod", IsNullable=false)]
    public XmlTimegridSlot[] timeperiods {
        get {
            return this.timeperiodsField;
        }
        set {
            this.timeperiodsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("holiday", IsNullable=false)]
    public XmlHoliday[] holidays {
        get {
            return this.holidaysField;
        }
        set {
            this.holidaysField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("description", IsNullable=false)]
    public XmlDescription[] descriptions {
        get {
            return this.descriptionsField;
        }
        set {
            this.descriptionsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("department", IsNullable=false)]
    public XmlDepartment[] departments {
        get {
            return this.departmentsField;
        }
        set {
            this.departmentsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("room", IsNullable=false)]
    public XmlRoom[] rooms {
        get {
            return this.roomsField;
        }
        set {
            this.roomsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("roomgroup", IsNullable=false)]
    public XmlRoomGroup[] roomgroups {
        get {
            return this.roomgroupsField;
        }
        set {
            this.roomgroupsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("subject", IsNullable=false)]
    public XmlSubject[] subjects {
        get {
            return this.subjectsField;
        }
        set {
            this.subjectsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("teacher", IsNullable=false)]
    public XmlTeacher[] teachers {
        get {
            return this.teachersField;
        }
        set {
            this.teachersField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("class", IsNullable=false)]
    public XmlClass[] classes {
        get {
            return this.classesField;
        }
        set {
            this.classesField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("student", IsNullable=false)]
    public XmlStudent[] students {
        get {
            return this.studentsField;
        }
        set {
            this.studentsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("studentgroup", IsNullable=false)]
    public XmlStudentGroup[] studentgroups {
        get {
            return this.studentgroupsField;
        }
        set {
            this.studentgroupsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("lesson_date_scheme", IsNullable=false)]
    public XmlLessonDateScheme[] lesson_date_schemes {
        get {
            return this.lesson_date_schemesField;
        }
        set {
            this.lesson_date_schemesField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("lesson", IsNullable=false)]
    public XmlLesson[] lessons {
        get {
            return this.lessonsField;
        }
        set {
            this.lessonsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("reduction", IsNullable=false)]
    public XmlReduction[] reductions {
        get {
            return this.reductionsField;
        }
        set {
            this.reductionsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("reduction_reason", IsNullable=false)]
    public XmlReductionReason[] reduction_reasons {
        get {
            return this.reduction_reasonsField;
        }
        set {
            this.reduction_reasonsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("lesson_table", IsNullable=false)]
    public XmlLessonsTable[] lesson_tables {
        get {
            return this.lesson_tablesField;
        }
        set {
            this.lesson_tablesField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int date {
        get {
            return this.dateField;
        }
        set {
            this.dateField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int time {
        get {
            return this.timeField;
        }
        set {
            this.timeField = value;
        }
    }
}

/// <summary>
/// Allgemeines für die Untis-Eingänge.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="https://untis.at/untis/XmlInterface")]
public class XmlGeneralSettings {
    
    private string schoolnameField;
    
    private string schoolnumberField;
    
    private string schooltypeField;
    
    private int schoolyearbegindateField;
    
    private int schoolyearenddateField;
    
    private string header1Field;
    
    private string header2Field;
    
    private string footerField;
    
    private int termbegindateField;
    
    private int termenddateField;
    
    private string termnameField;
    
    private int week_periodicityField;
    
    private bool week_periodicityFieldSpecified;
    
    public string schoolname {
        get {
            return this.schoolnameField;
        }
        set {
            this.schoolnameField = value;
        }
    }
    
    public string schoolnumber {
        get {
            return this.schoolnumberField;
        }
        set {
            this.schoolnumberField = value;
        }
    }
    
    public string schooltype {
        get {
            return this.schooltypeField;
        }
        set {
            this.schooltypeField = value;
        }
    }
    
    public int schoolyearbegindate {
        get {
            return this.schoolyearbegindateField;
        }
        set {
            this.schoolyearbegindateField = value;
        }
    }
    
    public int schoolyearenddate {
        get {
            return this.schoolyearenddateField;
        }
        set {
            this.schoolyearenddateField = value;
        }
    }
    
    public string header1 {
        get {
            return this.header1Field;
        }
        set {
            this.header1Field = value;
        }
    }
    
    public string header2 {
        get {
            return this.header2Field;
        }
        set {
            this.header2Field = value;
        }
    }
    
    public string footer {
        get {
            return this.footerField;
        }
        set {
            this.footerField = value;
        }
    }
    
    public int termbegindate {
        get {
            return this.termbegindateField;
        }
        set {
            this.termbegindateField = value;
        }
    }
    
    public int termenddate {
        get {
            return this.termenddateField;
        }
        set {
            this.termenddateField = value;
        }
    }
    
    public string termname {
        get {
            return this.termnameField;
        }
        set {
            this.termnameField = value;
        }
    }
    
    public int week_periodicity {
        get {
            return this.week_periodicityField;
        }
        set {
            this.week_periodicityField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool week_periodicitySpecified {
        get {
            return this.week_periodicityFieldSpecified;
        }
        set {
            this.week_periodicityFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="https://untis.at/untis/XmlInterface")]
public class XmlReduction {
    
    private string reduction_teacherField;
    
    private float valueField;
    
    private string reduction_reasonField;
    
    private string textField;
    
    private int begindateField;
    
    private bool begindateFieldSpecified;
    
    private int enddateField;
    
    private bool enddateFieldSpecified;
    
    private string idField;
    
    public string reduction_teacher {
        get {
            return this.reduction_teacherField;
        }
        set {
            this.reduction_teacherField = value;
        }
    }
    
    public float value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
    
    public string reduction_reason {
        get {
            return this.reduction_reasonField;
        }
        set {
            this.reduction_reasonField = value;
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
    
    public int begindate {
        get {
            return this.begindateField;
        }
        set {
            this.begindateField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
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
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool enddateSpecified {
        get {
            return this.enddateFieldSpecified;
        }
        set {
            this.enddateFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="https://untis.at/untis/XmlInterface")]
public class XmlLessonTime {
    
    private int assigned_dayField;
    
    private int assigned_periodField;
    
    private bool assigned_periodFieldSpecified;
    
    private int assigned_dateField;
    
    private bool assigned_dateFieldSpecified;
    
    private int assigned_starttimeField;
    
    private int assigned_endtimeField;
    
    private XmlBaseElementReference assigned_roomField;
    
    public int assigned_day {
        get {
            return this.assigned_dayField;
        }
        set {
            this.assigned_dayField = value;
        }
    }
    
    public int assigned_period {
        get {
            return this.assigned_periodField;
        }
        set {
            this.assigned_periodField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool assigned_periodSpecified {
        get {
            return this.assigned_periodFieldSpecified;
        }
        set {
            this.assigned_periodFieldSpecified = value;
        }
    }
    
    public int assigned_date {
        get {
            return this.assigned_dateField;
        }
        set {
            this.assigned_dateField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool assigned_dateSpecified {
        get {
            return this.assigned_dateFieldSpecified;
        }
        set {
            this.assigned_dateFieldSpecified = value;
        }
    }
    
    public int assigned_starttime {
        get {
            return this.assigned_starttimeField;
        }
        set {
            this.assigned_starttimeField = value;
        }
    }
    
    public int assigned_endtime {
        get {
            return this.assigned_endtimeField;
        }
        set {
            this.assigned_endtimeField = value;
        }
    }
    
    public XmlBaseElementReference assigned_room {
        get {
            return this.assigned_roomField;
        }
        set {
            this.assigned_roomField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="https://untis.at/untis/XmlInterface")]
public class XmlBaseElementReference {

    private string idField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
}
