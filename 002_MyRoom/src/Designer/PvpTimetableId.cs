namespace Designer {
    /// <summary>
    /// The timetables of a stage effect, in the order a match runs through them. PvpTimetableEffect
    /// walks back from one phase to the earlier ones by number, stopping above None.
    /// </summary>
    public enum PvpTimetableId {
        None = 0,
        Waiting = 1,
        Playing = 2,
        Exiting = 3,
    }
}
