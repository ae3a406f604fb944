namespace atendimento.Enums
{
    /// <summary>
    /// Failure-like states are negative and normal states are zero or positive. The numbers 4 and 6
    /// to 9 are unassigned, so values may be compared or stored numerically.
    /// </summary>
    public enum ActionStatus
    {
         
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
        
        InactiveWithDataMigration = 5,
        
        SQLCommand = 10,
    }
}
