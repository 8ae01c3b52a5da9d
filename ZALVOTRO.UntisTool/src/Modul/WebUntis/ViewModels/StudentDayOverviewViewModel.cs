/*
 * Wraps one day's timetable for display: it copies the day's date and turns each slot of the given
 * day overview into a TimeTableSlotViewModel, kept in the same order, in an observable list that
 * the UI can bind to.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using System;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.ViewModels
{
    public class StudentDayOverviewViewModel : ObservableObject
    {
        public DateOnly Datum { get; }

        public ObservableList<TimeTableSlotViewModel> Slots { get; } = [] ;

        public StudentDayOverviewViewModel(StudentDayOverview dayOverview)
        {
            Datum = dayOverview.Datum;
            for (int i = 0; i < dayOverview.Slots.Length; i++)
            {
                TimeTableSlot? item = dayOverview.Slots[i];
                Slots.Add(new TimeTableSlotViewModel(item));
            }
        } 
        
    }
}
