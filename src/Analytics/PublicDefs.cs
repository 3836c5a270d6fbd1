/*
 * Analytics enums for log verbosity, user gender, and event-recording outcomes, including
 * limit-exceeded and delayed results.
 */
namespace Analytics {
    public enum LogLevel {
        None,
        CriticalOnly,
        Debug,
        All
    };

    public enum UserGender {
        None,
        Male,
        Female
    };

    public enum EventRecordStatus {
        Failed,
        Recorded,
        UniqueCountExceeded,
        ParamsCountExceeded,
        LogCountExceeded,
        LoggingDelayed,
    }
}
