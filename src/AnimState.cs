/// <summary>
/// CSetAnimation sets Idle for free units and Stand for busy ones.
/// </summary>
public enum AnimState
{
    Idle,
    Stand
}
