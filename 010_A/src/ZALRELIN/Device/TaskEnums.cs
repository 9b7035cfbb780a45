namespace ZALRELIN.Device
{
    /// <summary>
    /// How a task or one of its steps ended.
    /// </summary>
    public enum ResultCode
    {
        None,
        Success,
        Canceled,
        Error,
    }

    /// <summary>
    /// Kind of a progress step.
    /// </summary>
    public enum StepKind
    {
        None,
        Begin,
        End,
    }
}
