/*
 * Compares the current UTC time, formatted as a fixed-width year-month-day "T" hour:minute:second
 * "+00:00" string, against the configured strings using string.CompareTo.
 */
using UnityEngine;
using System;

internal class TodayRestriction : ComparableRestriction<string>
{
    public TodayRestriction(string comparableValue) : base(comparableValue)
    {
    }

    protected override string GetComparableValue(BackendPublicProfile profile)
    {
        var today = DateTimeOffset.UtcNow;
        // Zero-padded fields keep every string the same length, so the comparison follows
        // chronological order only for bounds written in this exact format.
        return string.Format("{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}+00:00", today.Year, today.Month, today.Day, today.Hour, today.Minute, today.Second);
    }
}
