/*
 * Two enums: absence kinds and attendance status values.
 */
namespace ZALVOTRO.UntisTool.Modul.WebUntis.Models;

public enum AbsenceType
{
    Delay,
    Absence,
}

public enum AttendanceStatus
{
    Present,
    Late,
    Absent
}
