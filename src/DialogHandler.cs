/// <summary>
/// Callback that receives one of three dialog outcomes: positive, negative or cancel.
/// </summary>
public delegate void DialogHandler(DialogResult result);

public enum DialogResult
{
    Positive,
    Negative,
    Cancel
}
