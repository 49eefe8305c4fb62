/// <summary>
/// Five purchase outcomes in declared order, starting with Unfinished = 0.
/// </summary>
public enum ConsequentlyBuy
{
    Unfinished,
    Successful,
    BadRequestError,
    BanckServerError,
    DoubleRefrenceNumber
}
