namespace atendimento.Enums
{
    /// <summary>
    /// Failure-like states are negative and normal states are zero or positive, so values may be
    /// compared or stored numerically.
    /// </summary>
    public enum ActionStatus
    {
         
        WithError = -4,

        Ignore = -3,
        
        WaitingPriorities = -2,
        
        Error = -1,
        
        /// <summary>
        /// Pending is 0, so default(ActionStatus) is pending.
        /// </summary>
        Pending = 0,
        
        Success = 1,
        
        Warning = 2,
        
        PendingQuery = 3,

        Posted = 4,
        
        InactiveWithDataMigration = 5,

        Validated = 6,

        ProgressOnOnvio = 7,

        Finished = 8,

        NotSent = 9,
        
        SQLCommand = 10,
        // Used by the service; numbered after the known ones.
        Started = 11,
    }
}
