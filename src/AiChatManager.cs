/*
 * Drives the AI opponent's emoji chat. Trigger methods start a coroutine that waits a random
 * delay, asks RandomEmoji whether to send and what to send, and then shows the picks one by one
 * through the enemy chat view. RandomEmoji reads a ChatTypesModel for the situation, which
 * GetAiChatsData builds on first use. It rolls once against OccurChance out of 1000, once against
 * the SendChance ladder for the count, and once per emoji against that situation's threshold
 * table. Each shown emoji resets chatCooldown, Update counts it back up to 5 seconds, and the
 * triggers that check it do nothing while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// Only one instance lives across scene loads, and other code reaches it through Instance. Instance
/// stays null until the first Awake has run.
/// </summary>
public class AiChatManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake. Any later copy destroys its GameObject and never
    /// replaces this one.
    /// </summary>
    private static AiChatManager _instance;
    public static AiChatManager Instance { get { return _instance; } }

    /// <summary>
    /// Seconds since the last emoji was shown, counted up by Update until it reaches 5. It starts
    /// at 5, so the cooldown is off until the first emoji appears, and ShowEmojiWithDelay sets it
    /// back to 0.
    /// </summary>
    private float chatCooldown = 5.0f;
    /// <summary>
    /// Mirrors chatCooldown &lt; 5 but is only refreshed in Update. A trigger called later in the
    /// same frame in which an emoji was shown still sees the value from before that emoji.
    /// </summary>
    private bool iSCooldownActive;

    /// <summary>
    /// Chat tables for each situation. GetAiChatsData fills each one on first request, while its
    /// ChatList is empty, and returns the same object on later calls.
    /// </summary>
    private ChatTypesModel GameStartList = new ChatTypesModel();
    private ChatTypesModel WinList = new ChatTypesModel();
    private ChatTypesModel LoseList = new ChatTypesModel();
    private ChatTypesModel GetStarList = new ChatTypesModel();
    private ChatTypesModel LossStarList = new ChatTypesModel();
    private ChatTypesModel ReplyToHappyList = new ChatTypesModel();
    private ChatTypesModel ReplyToSadList = new ChatTypesModel();
    private ChatTypesModel ReplyToAngryList = new ChatTypesModel();
    private ChatTypesModel ReplyToSurprisedList = new ChatTypesModel();
    private ChatTypesModel ReplyToLikeList = new ChatTypesModel();
    private ChatTypesModel DuringGameList = new ChatTypesModel();

    /// <summary>
    /// Emoji thresholds against a 0 to 99 roll. RandomEmoji takes the smallest value above the
    /// roll, so an emoji's odds are the gap down to the next lower value. Sorted here as Surprised
    /// 5, Sad 15, Angry 30, Happy 60, Like 100, that gives 5, 10, 15, 30 and 40 percent. Every
    /// table holds a 100, so every roll lands on an entry. If two emojis share a value, the one
    /// listed first wins each time.
    /// </summary>
    private Dictionary<GameChat.Chat, int> GameStartDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     60 },
    { GameChat.Chat.Sad,    15 },
    { GameChat.Chat.Angry,    30 },
    { GameChat.Chat.Surprised,    5 },
    { GameChat.Chat.Like,    100 }
};

    /// <summary>
    /// Sorted as Surprised 5, Angry 10, Happy 40, Like 70, Sad 100, so the odds are 5, 5, 30, 30
    /// and 30 percent.
    /// </summary>
    private Dictionary<GameChat.Chat, int> WinDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     40 },
    { GameChat.Chat.Sad,    100 },
    { GameChat.Chat.Angry,    10 },
    { GameChat.Chat.Surprised,    5 },
    { GameChat.Chat.Like,    70 }
};

    /// <summary>
    /// Sorted as Surprised 5, Happy 15, Like 30, Angry 65, Sad 100, so the odds are 5, 10, 15, 35
    /// and 35 percent.
    /// </summary>
    private Dictionary<GameChat.Chat, int> LoseDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     15 },
    { GameChat.Chat.Sad,    100 },
    { GameChat.Chat.Angry,    65 },
    { GameChat.Chat.Surprised,    5 },
    { GameChat.Chat.Like,    30 }
};

    /// <summary>
    /// Surprised at 0 is never picked, because no roll is below 0. Angry takes rolls 0 to 9, Sad 10
    /// to 19, Like 20 to 49 and Happy 50 to 99.
    /// </summary>
    private Dictionary<GameChat.Chat, int> GetStarDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     100 },
    { GameChat.Chat.Sad,    20 },
    { GameChat.Chat.Angry,    10 },
    { GameChat.Chat.Surprised,    0 },
    { GameChat.Chat.Like,    50 }
};

    /// <summary>
    /// Sorted as Like 5, Happy 15, Surprised 40, Angry 70, Sad 100, so the odds are 5, 10, 25, 30
    /// and 30 percent.
    /// </summary>
    private Dictionary<GameChat.Chat, int> LossStarDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     15 },
    { GameChat.Chat.Sad,    100 },
    { GameChat.Chat.Angry,    70 },
    { GameChat.Chat.Surprised,    40 },
    { GameChat.Chat.Like,    5 }
};

    /// <summary>
    /// Surprised at 0 is never picked. Angry gets 10 percent, Sad 20, Happy 30 and Like 40.
    /// </summary>
    private Dictionary<GameChat.Chat, int> ReplyToHappyDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     60 },
    { GameChat.Chat.Sad,    30 },
    { GameChat.Chat.Angry,    10 },
    { GameChat.Chat.Surprised,    0 },
    { GameChat.Chat.Like,    100 }
};

    /// <summary>
    /// Surprised at 0 is never picked. Angry gets 10 percent, Happy 20, Sad 30 and Like 40.
    /// </summary>
    private Dictionary<GameChat.Chat, int> ReplyToSadDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     30 },
    { GameChat.Chat.Sad,    60 },
    { GameChat.Chat.Angry,    10 },
    { GameChat.Chat.Surprised,    0 },
    { GameChat.Chat.Like,    100 }
};

    /// <summary>
    /// Like at 0 is never picked. Surprised gets 10 percent, Sad 20, Happy 30 and Angry 40.
    /// </summary>
    private Dictionary<GameChat.Chat, int> ReplyToAngryDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     60 },
    { GameChat.Chat.Sad,    30 },
    { GameChat.Chat.Angry,    100 },
    { GameChat.Chat.Surprised,    10 },
    { GameChat.Chat.Like,    0 }
};

    /// <summary>
    /// Angry at 0 is never picked. Surprised gets 10 percent, Sad 20, Like 30 and Happy 40.
    /// </summary>
    private Dictionary<GameChat.Chat, int> ReplyToSurprisedDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     100 },
    { GameChat.Chat.Sad,    30 },
    { GameChat.Chat.Angry,    0 },
    { GameChat.Chat.Surprised,    10 },
    { GameChat.Chat.Like,    60 }
};

    /// <summary>
    /// Surprised at 0 is never picked. Angry gets 10 percent, Sad 20, Happy 30 and Like 40.
    /// </summary>
    private Dictionary<GameChat.Chat, int> ReplyToLikeDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     60 },
    { GameChat.Chat.Sad,    30 },
    { GameChat.Chat.Angry,    10 },
    { GameChat.Chat.Surprised,    0 },
    { GameChat.Chat.Like,    100 }
};

    /// <summary>
    /// Surprised takes rolls 0 to 9, Like 10 to 24, Angry 25 to 49, Sad 50 to 74 and Happy 75 to
    /// 99. That gives 10, 15, 25, 25 and 25 percent.
    /// </summary>
    private Dictionary<GameChat.Chat, int> DuringGameDic = new Dictionary<GameChat.Chat, int>
{
    { GameChat.Chat.Happy,     100 },
    { GameChat.Chat.Sad,    75 },
    { GameChat.Chat.Angry,    50 },
    { GameChat.Chat.Surprised,    10 },
    { GameChat.Chat.Like,    25 }
};

    /// <summary>
    /// Keeps the first instance and destroys the whole GameObject of any later one, so a scene that
    /// places another copy does not replace it. The kept instance is marked to survive scene loads.
    /// </summary>
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(this);
            _instance = this;
        }
    }

    /// <summary>
    /// Adds frame time to the cooldown until it reaches 5 seconds and refreshes the flag the
    /// triggers read. For example, after an emoji sets chatCooldown to 0, at 60 frames per second
    /// the flag clears about 300 frames later.
    /// </summary>
    void Update()
    {
        if (chatCooldown < 5.0f)
        {
            iSCooldownActive = true;
            chatCooldown += Time.deltaTime;
        }
        else
        {
            iSCooldownActive = false;
        }
    }

    /// <summary>
    /// Returns the cached table for a situation, building it the first time it is found empty.
    /// Every situation uses the same SendChance ladder, keyed by emoji count 1 to 5, and points
    /// every entry at that situation's emoji table. Only OccurChance and the emoji table differ
    /// between situations.
    /// </summary>
    private ChatTypesModel GetAiChatsData(ChatType chatType)
    {
        switch (chatType)
        {
            case ChatType.GameStart:
                if (GameStartList.ChatList.Count == 0)
                {
                    // An OccurChance of 400 lets occurrence rolls 0 to 400 through, which is 401
                    // of 1000 values, about 40 percent. The sorted ladder 2, 6, 13, 27, 100 sends
                    // 5 emojis on count rolls 0 to 1, 4 on 2 to 5, 3 on 6 to 12, 2 on 13 to 26 and
                    // 1 on 27 to 99.
                    GameStartList = new ChatTypesModel()
                    {
                        OccurChance = 400,
                        Type = ChatType.GameStart,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = GameStartDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = GameStartDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = GameStartDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = GameStartDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = GameStartDic
                                        }
                                    }
                            }
                    };
                }
                return GameStartList;

            case ChatType.Win:
                if (WinList.ChatList.Count == 0)
                {
                    // An OccurChance of 600 lets about 60 percent of occurrence rolls through.
                    WinList = new ChatTypesModel()
                    {
                        OccurChance = 600,
                        Type = ChatType.Win,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = WinDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = WinDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = WinDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = WinDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = WinDic
                                        }
                                    }
                            }
                    };
                }
                return WinList;

            case ChatType.Lose:
                if (LoseList.ChatList.Count == 0)
                {
                    // An OccurChance of 500 lets about half of the occurrence rolls through.
                    LoseList = new ChatTypesModel()
                    {
                        OccurChance = 500,
                        Type = ChatType.Lose,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = LoseDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = LoseDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = LoseDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = LoseDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = LoseDic
                                        }
                                    }
                            }
                    };
                }
                return LoseList;

            case ChatType.GetStar:
                if (GetStarList.ChatList.Count == 0)
                {
                    // An OccurChance of 250 lets about a quarter of the occurrence rolls through.
                    GetStarList = new ChatTypesModel()
                    {
                        OccurChance = 250,
                        Type = ChatType.GetStar,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = GetStarDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = GetStarDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = GetStarDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = GetStarDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = GetStarDic
                                        }
                                    }
                            }
                    };
                }
                return GetStarList;

            case ChatType.LossStar:
                if (LossStarList.ChatList.Count == 0)
                {
                    // Same 250 out of 1000 as a gained star.
                    LossStarList = new ChatTypesModel()
                    {
                        OccurChance = 250,
                        Type = ChatType.LossStar,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = LossStarDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = LossStarDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = LossStarDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = LossStarDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = LossStarDic
                                        }
                                    }
                            }
                    };
                }
                return LossStarList;

            case ChatType.ReplyToHappy:
                if (ReplyToHappyList.ChatList.Count == 0)
                {
                    // An OccurChance of 700 lets about 70 percent of occurrence rolls through. The
                    // other reply types use the same value.
                    ReplyToHappyList = new ChatTypesModel()
                    {
                        OccurChance = 700,
                        Type = ChatType.ReplyToHappy,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = ReplyToHappyDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = ReplyToHappyDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = ReplyToHappyDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = ReplyToHappyDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = ReplyToHappyDic
                                        }
                                    }
                            }
                    };
                }
                return ReplyToHappyList;

            case ChatType.ReplyToSad:
                if (ReplyToSadList.ChatList.Count == 0)
                {
                    ReplyToSadList = new ChatTypesModel()
                    {
                        OccurChance = 700,
                        Type = ChatType.ReplyToSad,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = ReplyToSadDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = ReplyToSadDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = ReplyToSadDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = ReplyToSadDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = ReplyToSadDic
                                        }
                                    }
                            }
                    };
                }
                return ReplyToSadList;

            case ChatType.ReplyToAngry:
                if (ReplyToAngryList.ChatList.Count == 0)
                {
                    ReplyToAngryList = new ChatTypesModel()
                    {
                        OccurChance = 700,
                        Type = ChatType.ReplyToAngry,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = ReplyToAngryDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = ReplyToAngryDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = ReplyToAngryDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = ReplyToAngryDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = ReplyToAngryDic
                                        }
                                    }
                            }
                    };
                }
                return ReplyToAngryList;

            case ChatType.ReplyToSurprised:
                if (ReplyToSurprisedList.ChatList.Count == 0)
                {
                    ReplyToSurprisedList = new ChatTypesModel()
                    {
                        OccurChance = 700,
                        Type = ChatType.ReplyToSurprised,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = ReplyToSurprisedDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = ReplyToSurprisedDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = ReplyToSurprisedDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = ReplyToSurprisedDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = ReplyToSurprisedDic
                                        }
                                    }
                            }
                    };
                }
                return ReplyToSurprisedList;

            case ChatType.ReplyToLike:
                if (ReplyToLikeList.ChatList.Count == 0)
                {
                    ReplyToLikeList = new ChatTypesModel()
                    {
                        OccurChance = 700,
                        Type = ChatType.ReplyToLike,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = ReplyToLikeDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = ReplyToLikeDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = ReplyToLikeDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = ReplyToLikeDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = ReplyToLikeDic
                                        }
                                    }
                            }
                    };
                }
                return ReplyToLikeList;

            case ChatType.DuringGame:
                if (DuringGameList.ChatList.Count == 0)
                {
                    // An OccurChance of 100 lets through only 101 of 1000 rolls, the lowest rate
                    // of any situation.
                    DuringGameList = new ChatTypesModel()
                    {
                        OccurChance = 100,
                        Type = ChatType.DuringGame,
                        ChatList = new Dictionary<int, AiChatModel>
                            {
                                    { 1, new AiChatModel()
                                        {
                                            SendChance = 100,
                                            Emoji = DuringGameDic
                                        }
                                    },
                                    {
                                        2, new AiChatModel()
                                        {
                                            SendChance = 27,
                                            Emoji = DuringGameDic
                                        }
                                    },
                                    {
                                        3, new AiChatModel()
                                        {
                                            SendChance = 13,
                                            Emoji = DuringGameDic
                                        }
                                    },
                                    {
                                        4, new AiChatModel()
                                        {
                                            SendChance = 6,
                                            Emoji = DuringGameDic
                                        }
                                    },
                                    {
                                        5, new AiChatModel()
                                        {
                                            SendChance = 2,
                                            Emoji = DuringGameDic
                                        }
                                    }
                            }
                    };
                }
                return DuringGameList;

            // Every coroutine in this class passes one of the listed types, so none of them
            // reaches this branch.
            default:
                return null; // Tüm ChatType durumlarını ele almak için varsayılan durum
        }
    }


    /// <summary>
    /// Rolls the game-start chat after a delay. The AI-active check comes after the roll, so when
    /// the AI is off the roll and its log line still happen but nothing is shown.
    /// </summary>
    IEnumerator ShowStartGameEmoji()
    {
        // The float overload of Random.Range includes both ends, so the delay is anywhere from 6
        // to 8.1 seconds.
        yield return new WaitForSeconds(Random.Range(6f, 8.1f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.GameStart));
        // A null list means the active scene is Arena0 or the occurrence roll failed.
        if(emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 1 to 4.1 seconds.
    /// </summary>
    IEnumerator ShowWinEmoji()
    {
        yield return new WaitForSeconds(Random.Range(1f, 4.1f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.Win));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 1 to 4.1 seconds.
    /// </summary>
    IEnumerator ShowLoseEmoji()
    {
        yield return new WaitForSeconds(Random.Range(1f, 4.1f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.Lose));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 2 to 3.1 seconds.
    /// </summary>
    IEnumerator ShowGetStarEmoji()
    {
        yield return new WaitForSeconds(Random.Range(2f, 3.1f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.GetStar));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 2 to 3.1 seconds.
    /// </summary>
    IEnumerator ShowLossStarEmoji()
    {
        yield return new WaitForSeconds(Random.Range(2f, 3.1f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.LossStar));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 2 to 3.5 seconds.
    /// </summary>
    IEnumerator ShowReplyToHappyEmoji()
    {
        yield return new WaitForSeconds(Random.Range(2f, 3.5f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.ReplyToHappy));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 2 to 3.5 seconds.
    /// </summary>
    IEnumerator ShowReplyToSadEmoji()
    {
        yield return new WaitForSeconds(Random.Range(2f, 3.5f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.ReplyToSad));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 2 to 3.5 seconds.
    /// </summary>
    IEnumerator ShowReplyToAngryEmoji()
    {
        yield return new WaitForSeconds(Random.Range(2f, 3.5f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.ReplyToAngry));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a shorter delay of 1 to 3.5 seconds.
    /// </summary>
    IEnumerator ShowReplyToSurprisedEmoji()
    {
        yield return new WaitForSeconds(Random.Range(1f, 3.5f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.ReplyToSurprised));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 1 to 3.5 seconds.
    /// </summary>
    IEnumerator ShowReplyToLikeEmoji()
    {
        yield return new WaitForSeconds(Random.Range(1f, 3.5f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.ReplyToLike));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Same flow as ShowStartGameEmoji, with a delay of 1 to 3.1 seconds.
    /// </summary>
    IEnumerator ShowDuringGameEmoji()
    {
        yield return new WaitForSeconds(Random.Range(1f, 3.1f));
        List<GameChat.Chat> emojiList = RandomEmoji(GetAiChatsData(ChatType.DuringGame));
        if (emojiList != null && PomeloScript.Instance.IsAIActive)
        {
            StartCoroutine(ShowEmojiWithDelay(emojiList));
        }
    }

    /// <summary>
    /// Shows the emojis from the end of the list back to the start, 3 seconds apart, so the last
    /// emoji rolled appears first. Resetting chatCooldown on each one keeps the cooldown running
    /// through the whole burst. A three-emoji burst spans 6 seconds from first to last, and
    /// triggers stay blocked until about 5 seconds after the last.
    /// </summary>
    IEnumerator ShowEmojiWithDelay(List<GameChat.Chat> emojiList)
    {
        // Counting i from Count down to 1 and reading index i-1 keeps every access inside the
        // list. An empty list shows nothing.
        for (int i = emojiList.Count; i > 0; i--)
        {
            CharactersObjects.Instance.gameChat.ShowEnemyChat(emojiList[i-1]);
            chatCooldown = 0.0f;
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// Returns the emojis to send, or null when nothing is sent. With the tables built here, a
    /// non-null list holds 1 to 5 entries, because the ladder's 100 catches every count roll.
    /// </summary>
    private List<GameChat.Chat> RandomEmoji(ChatTypesModel chatData)
    {
        // The opponent never reacts in the Arena0 scene. This check comes before chatData is used.
        if (SceneManager.GetActiveScene().name == "Arena0")
        {
            return null;
        }

        List<GameChat.Chat> emojiList = new List<GameChat.Chat>();
        // The integer overload of Random.Range excludes its upper bound, so occurRoll is 0 to 999.
        int occurRoll = Random.Range(0, 1000);
        // A tie counts as a pass: with an OccurChance of 250, an occurRoll of 250 goes on and 251
        // returns null.
        if (chatData.OccurChance < occurRoll)
        {
            return null;
        }
        // The roll runs from 0 to 99, so it is always below the ladder's top value of 100.
        int countRoll = Random.Range(0, 100);

        // The smallest SendChance above countRoll decides the count. With countRoll = 10, the lookup
        // skips 2 and 6 and stops at 13, which is key 3, so three emojis are sent.
        var countEntry = chatData.ChatList.OrderBy(x => x.Value.SendChance).FirstOrDefault(x => x.Value.SendChance > countRoll);
        // The dictionary key, not the SendChance, sets how many emojis are rolled, so each
        // ChatList key must equal the count it stands for.
        int emojiCount = countEntry.Key;
        // Collects each pick with its roll for the debug line. It has no effect on the result.
        string log = string.Empty;
        for (int i = 0; i < emojiCount; i++)
        {
            int emojiRoll = Random.Range(0, 100);
            // Same threshold lookup on the emoji table. With GameStartDic and emojiRoll = 20, the
            // values above 20 in sorted order are 30, 60 and 100, so Angry is picked. Each emoji
            // is rolled separately, so repeats are possible.
            var emoji = countEntry.Value.Emoji.OrderBy(x => x.Value).FirstOrDefault(x => x.Value > emojiRoll).Key;
            emojiList.Add(emoji);
            log = string.Format("{0} {1}({2})", log, emoji, emojiRoll);
        }
        // Logged only when a chat is sent. The Arena0 check and a failed occurrence roll both
        // return before this line.
        Debug.LogFormat("Chat: {0}({1}) SendCount: {2}({3}) Emojis: {4}", chatData.Type, occurRoll, emojiCount, countRoll, log);
        return emojiList;
    }

    /// <summary>
    /// Starts the delayed game-start chat unless the cooldown is running. The cooldown is checked
    /// only at call time and set only when an emoji is shown, so two calls made before either
    /// coroutine shows anything both go ahead.
    /// </summary>
    public void GameStartChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowStartGameEmoji());
        }
    }
    public void WinChat()
    {
    }

    public void LoseChat()
    {
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for the gained-star reaction.
    /// </summary>
    public void GetStarChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowGetStarEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for the lost-star reaction.
    /// </summary>
    public void LossStarChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowLossStarEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for a reply to a happy emoji.
    /// </summary>
    public void ReplyToHappyChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowReplyToHappyEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for a reply to a sad emoji.
    /// </summary>
    public void ReplyToSadChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowReplyToSadEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for a reply to an angry emoji.
    /// </summary>
    public void ReplyToAngryChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowReplyToAngryEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for a reply to a surprised emoji.
    /// </summary>
    public void ReplyToSurprisedChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowReplyToSurprisedEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat, for a reply to a like emoji.
    /// </summary>
    public void ReplyToLikeChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowReplyToLikeEmoji());
        }
    }

    /// <summary>
    /// Same cooldown gate as GameStartChat. Because DuringGame has the lowest OccurChance, most of
    /// these calls end with nothing shown.
    /// </summary>
    public void DuringGameChat()
    {
        if (!iSCooldownActive)
        {
            StartCoroutine(ShowDuringGameEmoji());
        }
    }
}
