using System;

namespace 싲 {
    /// <summary>Thrown when the user declines to stop the agent while actions are running.</summary>
    public class StopCancelledException : Exception {
    }
}
