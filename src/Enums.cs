namespace Obnolin
{
    enum Direction
    {
        Next,
        Previous
    }

    enum FeedKind
    {
        Unknown,
        RSS,
        RSS2,
        Atom
    }

    // Names and order follow the items of MainForm.timerTypeCombo; DTSettings.timerType is the index.
    enum Intervals
    {
        seconds,
        minutes,
        hours,
        days,
        weeks
    }

    // The length of each unit in seconds.
    enum IntervalMultipliers
    {
        seconds = 1,
        minutes = 60,
        hours = 60 * 60,
        days = 60 * 60 * 24,
        weeks = 60 * 60 * 24 * 7
    }

    // The largest count offered for each unit.
    enum IntervalMaximums
    {
        seconds = 60,
        minutes = 60,
        hours = 24,
        days = 7,
        weeks = 52
    }
}
