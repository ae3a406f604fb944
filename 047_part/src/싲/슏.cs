using System;

namespace 싲 {
    /// <summary>Thrown when the user declines to stop the agent while actions are running.</summary>
    public class 슏 : Exception {
    }
}
