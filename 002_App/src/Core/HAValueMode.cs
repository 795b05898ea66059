namespace Core
{
    /// <summary>
    /// What a CoroutineYield asks its CoroutineRunner to do before the routine's next step.
    /// </summary>
    public enum HAValueMode
    {
        WaitForSeconds,
        WaitForUpdate,
        WaitForFixedUpdate,
        Subcoroutine,
        WaitForComplete,
        WaitForEnd,
        GoTo
    }
}
