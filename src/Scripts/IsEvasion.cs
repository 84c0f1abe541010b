/// <summary>
/// A parameterless callback that returns a yes-or-no answer.
/// </summary>
public delegate bool IsEvasion();
