/*
 * Holds a client's PackageModel with its cards and a GetDate, and derives the package's remaining
 * time in ticks.
 */
using CodeControl;
using System;
using System.Collections.Generic;

public class ClientPackageModel : Model
{
    public ClientPackageModel()
    {
    }
    public PackageModel Package { get; set; }
    public List<CardModel> Cards { get; set; }

    public int ClientPackageModelId { get; set; }

    public DateTime? GetDate { get; set; }

    public long TimeRemaining
    {
        get
        {
            // Package.Duration is counted in hours from GetDate and clamped at 0; with no
            // try/catch, a null Package or GetDate throws to the caller rather than yielding -1 as
            // the chest models do.
            long remening = TimeSpan.FromHours(Package.Duration - (ValueUtility.Instance.TimeNow - GetDate.Value).TotalHours).Ticks;
            if (remening >= 0)
                return remening;
            return 0;
        }
    }
}
