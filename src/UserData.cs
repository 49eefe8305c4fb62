using UnityEngine;

/// <summary>
/// Holds only the user ID.
/// </summary>
class UserData
{
    public string  ID { get; set; }

}
