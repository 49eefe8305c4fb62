/*
 * Writes each arena's trophy requirement into the text at the same index by matching index i to
 * the config entry with Level i, so a requirement of 300 reads "300 +". A missing entry or an
 * empty slot leaves that text unchanged.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArenaTrophy : MonoBehaviour
{
    public RtlText[] ArenaTrophyTexts;
    private void Start()
    {
        for (int i = 0; i<ArenaTrophyTexts.Length; i++)
        {
            ArenaModel model = ValueUtility.Instance.Config.ArenaConfig.FirstOrDefault(x => x.Level == i);
            if (model != null && ArenaTrophyTexts[i] != null)
            {
                ArenaTrophyTexts[i].text = string.Format("{0} +", model.Trophyrequired);
            }
        }
    }

}
