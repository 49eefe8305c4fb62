/*
 * Clears the isPopupShown flag on DTErrorHandler when this object is destroyed.
 */
using UnityEngine;

public class DTCheckerOnDestroy : MonoBehaviour {

    public DTCheckerOnDestroy() {}

	void OnDestroy() {
		DTErrorHandler.Instance.isPopupShown = false;
	}
}
