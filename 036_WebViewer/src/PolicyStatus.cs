/*
 * Policy_Stopped shares Stop's value, zero, so both compare equal.
 */
namespace WebViewer{
    public enum PolicyStatus{
        Stop,
        Start,
        Policy_Stopped = Stop
    }
}
