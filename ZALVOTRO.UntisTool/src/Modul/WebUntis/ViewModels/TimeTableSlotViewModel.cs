/*
 * Turns one TimeTableSlot into a display cell holding status, lesson time range and subject key. A
 * null slot leaves all three null. A slot without a lesson keeps its status but has no time or
 * subject.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Core;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys;
using System;
using System.Security.Cryptography.X509Certificates;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels;

public class TimeTableSlotViewModel : ObservableObject
{
    public AttendanceStatus? Status { get; set; }
    public Range<TimeOnly>? Time { get; }
    public String? Subject { get; set; }
    /// <summary>
    /// True for a null or empty key, e.g. a slot whose lesson has no Fach, even though Time is then
    /// still set.
    /// </summary>
    public bool IsEmpty => String.IsNullOrEmpty(Subject);
    public TimeTableSlotViewModel(TimeTableSlot slot)
    {
        if (slot != null)
        {
            Status = slot.Status;
            Time = slot.Stunde?.Time;
            Subject = slot.Stunde?.Fach?.Key;
        }
        else
        {
            Subject = null;
        }
    }
   

}
