/*
 * Deletes all CodeControl models when this component is destroyed, and logs any exception instead
 * of rethrowing it.
 */
using System;
using CodeControl;
using UnityEngine;

public class ModelsDeleter : MonoBehaviour
{
    void OnDestroy()
    {
        try
        {
            Model.DeleteAll();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + " StackTrace: " + ex.StackTrace);
        }
        
    }

}
