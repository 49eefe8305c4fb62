/*
 * Unity component holding only a settable ID string.
 */
using UnityEngine;

class UserData : MonoBehaviour
{
    public string  ID { get; set; }

}
