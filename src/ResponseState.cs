/// <summary>
/// Success is 0, so an unset ResponseModel.Type reads as Success.
/// </summary>
public enum ResponseState
{
    Success
}
