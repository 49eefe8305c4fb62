/// <summary>
/// No member is zero, so a default value matches neither name.
/// </summary>
public enum OptionResult
{
    TaskDone = 1,
    TaskFailed = -1
}
