/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class EmptyPackageController : MonoBehaviour
{
		
}
