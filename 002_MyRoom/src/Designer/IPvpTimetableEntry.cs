namespace Designer {
    /// <summary>
    /// One timetable entry: it takes effect once the remaining time drops to StartTimeSeconds.
    /// </summary>
    public interface IPvpTimetableEntry {
        int StartTimeSeconds { get; }
    }
}
