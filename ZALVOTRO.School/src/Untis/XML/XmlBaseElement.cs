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
[XmlInclude(typeof(XmlLessonsTable))]
[XmlInclude(typeof(XmlReductionReason))]
[XmlInclude(typeof(XmlLessonDateScheme))]
[XmlInclude(typeof(XmlStudentGroup))]
[XmlInclude(typeof(XmlStudent))]
[XmlInclude(typeof(XmlClass))]
[XmlInclude(typeof(XmlTeacher))]
[XmlInclude(typeof(XmlSubject))]
[XmlInclude(typeof(XmlRoomGroup))]
[XmlInclude(typeof(XmlRoom))]
[XmlInclude(typeof(XmlDepartment))]
[XmlInclude(typeof(XmlDescription))]
[XmlInclude(typeof(XmlHoliday))]
[XmlType(Namespace = "https://untis.at/untis/XmlInterface")]
public class XmlBaseElement {
    private string idField;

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
