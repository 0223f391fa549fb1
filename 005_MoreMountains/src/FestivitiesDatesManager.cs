/*
 * Decides whether today falls in the Christmas window and whether festive decorations should show.
 * It also relays a settings-change event to listeners. Only the month and day of the two stored
 * dates are used, so the window repeats every year. The start is inclusive and the end is
 * exclusive.
 */
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class FestivitiesDatesManager : Singleton<FestivitiesDatesManager>
{
    private DateTime _christmasStartDate = new DateTime(2020, 12, 22);
    private DateTime _christmasEndDate = new DateTime(2021, 1, 7);

    /// <summary>
    /// Raised by FestivityDecorationsSettingsChange. When nothing is subscribed, the ?. call does
    /// nothing.
    /// </summary>
    public event Action ChangedFestivityDecorationsSettingEvent;
    
    public void FestivityDecorationsSettingsChange()
    {
        ChangedFestivityDecorationsSettingEvent?.Invoke();
    }

    public bool IsChristmasEnabled()
    {
        // The settings switch is checked first, so decorations stay off even inside the date
        // window.
        if (!SettingsManager.Settings.IsFestivitiesDecorationEnabled)
        {
            return false;
        }
        
        DateTime dtToday = DateTime.Now;

        // The window runs from the start day this year to the end day next year. If today is
        // before this year's start, both bounds move back a year. Example: on a day in early
        // January before the end day, the window becomes last year's start through this January's
        // end, so the result is true.
        DateTime startDate = new DateTime(dtToday.Year, _christmasStartDate.Month, _christmasStartDate.Day);
        DateTime endDate = new DateTime(dtToday.Year + 1, _christmasEndDate.Month, _christmasEndDate.Day);
        if (dtToday < startDate)
        {
            startDate = startDate.AddYears(-1);
            endDate = endDate.AddYears(-1);
        }

        if ((dtToday >= startDate) && (dtToday < endDate))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same window test as IsChristmasEnabled but ignores the decoration setting.
    /// </summary>
    public bool IsChristmasDate()
    {
        DateTime dtToday = DateTime.Now;

        DateTime startDate = new DateTime(dtToday.Year, _christmasStartDate.Month, _christmasStartDate.Day);
        DateTime endDate = new DateTime(dtToday.Year + 1, _christmasEndDate.Month, _christmasEndDate.Day);
        if (dtToday < startDate)
        {
            startDate = startDate.AddYears(-1);
            endDate = endDate.AddYears(-1);
        }

        if ((dtToday >= startDate) && (dtToday < endDate))
        {
            return true;
        }

        return false;
    }
}
