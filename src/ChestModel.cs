/*
 * Describes chest rewards and the timed slots that hold them. ChestModel carries the coins, gems
 * and cards a chest yields plus its BaseChestModel template of reward ranges and guarantees.
 * WinChestModel, FreeChestModel and CrownChestModel each wrap a ChestModel and compute
 * TimeRemaining in ticks from ValueUtility.Instance.TimeNow, a stored start time and a Duration in
 * hours, giving 0 once that time has passed and -1 when the computation fails.
 */
using System;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using CodeControl;

public class ChestModel : Model
{
    public ChestModel()
    {

    }
    public int ChestId { get; set; }

    public int Coins { get; set; }

    public int Gem { get; set; }

    public List<CardModel> Cards { get; set; }

    public BaseChestModel Chest { get; set; }
}

public class BaseChestModel : Model
{
    public int BaseChestModelId { get; set; }

    public ChestType ChestType { get; set; }

    public int ArenaLevel { get; set; }

    public int GoldFrom { get; set; }

    public int GoldTo { get; set; }

    public int GemFrom { get; set; }

    public int GemTo { get; set; }

    public int TotalCards { get; set; }

    public int EpicGuaranteed { get; set; }

    public int RareGuaranteed { get; set; }

    public float ChanceOfAnotherEpic { get; set; }

    public float Duration { get; set; }

    public int DistanceFrom { get; set; }

    public int DistanceTo { get; set; }

    /// <summary>
    /// Cards left after the guaranteed ones: TotalCards 8 with 1 epic and 2 rare gives 5; nothing
    /// clamps the result, so guarantees above the total make it negative.
    /// </summary>
    public int CommonCards { get { return TotalCards - (EpicGuaranteed + RareGuaranteed); } }
}

public class WinChestModel : Model
{
    private bool _started;

    public WinChestModel()
    {

    }
    public int WinChestModelId { get; set; }

    public int Order { get; set; }

    public ChestModel Chest { get; set; }

    public DateTime? StartTime { get; set; }

    public float Duration { get; set; }

    /// <summary>
    /// Here -1 means not started. The first read after Started becomes true stamps StartTime with
    /// the current time if none is set, so the countdown begins at that read. Duration 3 started
    /// one hour ago leaves 2 hours, 72,000,000,000 ticks; past the duration it returns 0. Values
    /// assigned to the setter are discarded.
    /// </summary>
    public long TimeRemaining
    {
        get
        {
            try
            {
                if (Started)
                {
                    if (!StartTime.HasValue)
                        StartTime = ValueUtility.Instance.TimeNow;

                    long remening = TimeSpan.FromHours(Duration - (ValueUtility.Instance.TimeNow - StartTime.Value).TotalHours).Ticks;

                    if (remening >= 0)
                        return remening;
                    else
                        return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception exp)
            {
                return -1;
            }

        }

        set
        {
        }

    }

    public bool Started
    {
        get
        {
            return _started;
        }

        set
        {
            _started = value;
        }
    }

    public bool Opend { get; set; }
}

public class FreeChestModel : Model
{
    public FreeChestModel()
    {

    }

    public int FreeChestModelId { get; set; }

    public ChestModel Chest { get; set; }

    public DateTime? GetTime { get; set; }

    public int Duration { get; set; }

    /// <summary>
    /// GetTime must be set: reading Value on a null GetTime throws, and the catch turns that into
    /// -1, the same result as any other failure; an elapsed duration returns 0.
    /// </summary>
    public long TimeRemaining
    {
        get
        {
            try
            {
                long remening = TimeSpan.FromHours(Duration - (ValueUtility.Instance.TimeNow - GetTime.Value).TotalHours).Ticks;
                if (remening >= 0)
                    return remening;
                return 0;
            }
            catch (Exception exp)
            {
                return -1;
            }

        }

        set
        {

        }

    }
    public bool Opened { get; set; }
}

public class CrownChestModel : Model
{
    public CrownChestModel()
    {

    }
    public int CrownChestModelId { get; set; }

    public ChestModel Chest { get; set; }

    public DateTime? CreatTime { get; set; }

    public int Duration { get; set; }

    /// <summary>
    /// Same countdown as FreeChestModel, measured from CreatTime.
    /// </summary>
    public long TimeRemaining
    {
        get
        {
            try
            {
                long remening = TimeSpan.FromHours(Duration - (ValueUtility.Instance.TimeNow - CreatTime.Value).TotalHours).Ticks;
                if (remening >= 0)
                    return remening;
                return 0;
            }
            catch (Exception exp)
            {
                return -1;
            }
        }

        set
        {

        }

    }

    public int CurrentCrown { get; set; }

    public int TotalCrown { get; set; }
    public bool Opend { get; set; }
}
