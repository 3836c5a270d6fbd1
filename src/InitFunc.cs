/// <summary>
/// Parameterless void callback type used for an initialization step.
/// </summary>
public delegate void InitFunc();
