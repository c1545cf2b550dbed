/*
 * Describes how an appointment or task repeats. Recurrence names the pattern kind and the date
 * range, and it has one detail object for each kind. Nothing here ties RecurrencePattern to the
 * detail object that is set, so a reader should check that object for null.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    public enum RecurrencePatternType
    {
        /// <summary>
        /// Daily is 0, so a new Recurrence reads as daily until the pattern is set.
        /// </summary>
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

    public enum RecSubType
    {
        Specific_Date,
        Specific_Day
    }

    /// <summary>
    /// The recurrence of an appointment or task: its pattern, range and the details of that pattern.
    /// </summary>
    public class Recurrence
    {
        public RecurrencePatternType RecurrencePattern { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        /// <summary>
        /// All four detail objects are null until set.
        /// </summary>
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }
    }

    public class Daily
    {
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public bool EveryWeekDay { get; set; }
    }

    public class Weekly
    {
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public string WeekDays { get; set; }
    }

    public class Monthly
    {
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public RecSubType RecSubType { get; set; }
        public int DayOfMonth { get; set; }
        public int Week { get; set; }
        public string Week_Day { get; set; }
        public string RepeatforUnit { get; set; }
    }

    public class Yearly
    {
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public RecSubType RecSubType { get; set; }
        public int DayOfMonth { get; set; }
        public string RepeatforUnit { get; set; }
        public MonthOfYear MonthOfYearEnum { get; set; }
        /// <summary>
        /// System.DayOfWeek, in which Sunday is 0.
        /// </summary>
        public DayOfWeek WeekDaysEnum { get; set; }
    }

    public enum MonthOfYear
    {
        /// <summary>
        /// January starts at 1, so the values match DateTime.Month: (MonthOfYear)3 is March.
        /// </summary>
        January = 1, February, March, April, May, June, July, August, September, October, November, December
    }
}
