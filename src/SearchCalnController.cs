/*
 * Runs clan search. Each time the panel is enabled it queries ClanService with one random
 * character, and the search button queries with the input field's text. Both replies go to
 * SetSearchResult, which clears the old rows and creates one SearchClanItemController per clan.
 * The loading indicator hides when results arrive, or two seconds after each request through
 * DeativeLoading.
 */
using System;
using System.Linq;
using CodeControl;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class SearchCalnController : MonoBehaviour
{
    public GameObject SearchInputText;
    public GameObject ClanItemParent;
    public GameObject Loading;
    private List<GameObject> gameObjectList;
    public UnityEngine.UI.Text NotResultFound;

    private void Start()
    {
        this.gameObjectList = new System.Collections.Generic.List<GameObject>();
    }
    void SetSearchResult(List<ClanModel> clanlist)
    {
        if (Loading != null)
            Loading.SetActive(false);
        if (NotResultFound != null)
        {
            // The no-result text shows only for an empty list.
            NotResultFound.gameObject.SetActive(clanlist.Count == 0);
        }
        foreach (Transform item in ClanItemParent.transform)
        {
            // Destroy takes effect at the end of the frame, so the old rows are still children
            // while the new ones are added.
            Destroy(item.gameObject);
        }
        this.gameObjectList = new List<GameObject>();
        foreach (ClanModel clanmodel in clanlist)
        {
            // CodeControl creates each row from the prefab path and binds it to the clan model
            // under the results parent.
            var item = Controller.Instantiate<SearchClanItemController>(StaticValue.PrefAddressClanSearchItem, clanmodel, ClanItemParent.transform);
            // The scale is reset to 1 because a new UI child under a parent may take another
            // scale.
            item.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }

    }

    /// <summary>
    /// This runs whether or not a reply has arrived. A slower reply still fills the list later, and
    /// each search starts its own two-second timer.
    /// </summary>
    IEnumerator DeativeLoading()
    {
        yield return new WaitForSeconds(2.0f);
        if (Loading != null)
            Loading.SetActive(false);
    }
    private void OnEnable()
    {
        // A new random query runs on each enable, so reopening the panel usually shows different
        // clans.
        ClanService.SearchClan(GeneratRandomString(), SetSearchResult);
        StartCoroutine(DeativeLoading());
    }

    public void SearchClicked()
    {
        if (Loading != null)
            Loading.SetActive(true);
        StartCoroutine(DeativeLoading());
        ClanService.SearchClan(SearchInputText.GetComponent<UnityEngine.UI.InputField>().text, SetSearchResult);
    }
    string GeneratRandomString()
    {

        // Spaces are stripped from the character set and a single character is picked by ordering
        // on fresh Guids. The query is always one character long.
        char[] chars = "آابپتثجچحخدذرزژسشصضطظعغفقکگلمنوهیabcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNOPQRSTUVWXYZ0123456789".Replace(" ", string.Empty).ToCharArray();
        return chars.OrderBy(t => Guid.NewGuid()).First().ToString();
    }


}
