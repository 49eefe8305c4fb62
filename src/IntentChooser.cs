using UnityEngine;
using System.Xml.Serialization;


public static class IntentChooser
{
    /**
     *	Show the Android share intent chooser dialog.
     *	string dialogTitle Title of the dialog
     *	string shareMessage The message to send
     */
    public static void ShowIntentChooser(string dialogTitle, string shareMessage)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

       
        // setAction and putExtra return the Intent itself, so the call is typed as
        // AndroidJavaObject and the result is ignored.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage);


        // Set Message Type as plaintext for sharing message in unity  
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // createChooser wraps the send intent so Android always shows the app picker with
        // dialogTitle, rather than opening a default app.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, dialogTitle);
        currentActivity.Call("startActivity", jChooser);
       
    }
}
