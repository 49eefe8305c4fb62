/*
 * Counts launches of the intro scene in an ES2 file entry and skips to the loading scene from the
 * third launch on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroSceneManager : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {

        if (ES2.Exists(StaticValue.IntroCount, new ES2Settings(ES2Settings.SaveLocation.File)))
        {

            int count = ES2.Load<int>(StaticValue.IntroCount, new ES2Settings(ES2Settings.SaveLocation.File));
            // Example: a stored 1 becomes 2 and the intro plays; the next launch reads 2 and skips
            // without saving.
            if (count >= 2)
            {
                Skip();
            }
            else
            {

                count++;
                ES2.Save(count, StaticValue.IntroCount, new ES2Settings(ES2Settings.SaveLocation.File));
            }
        }
        else
        {
            // The first launch stores 1.
            ES2.Save(1, StaticValue.IntroCount, new ES2Settings(ES2Settings.SaveLocation.File));
        }
    }

    public void Skip()
    {
        SceneManager.LoadScene("scn_loading");
    }
}
