/*
 * Handles emoji chat. Start finds the player and enemy emoji FSMs by name and wires five buttons
 * to SendChat. SendChat sends the emoji through PomeloScript, asks AiChatManager for a matching
 * reply and plays the emoji on the player FSM. ShowEnemyChat plays an incoming emoji unless
 * paused. While the panel is shown, a click hides the player emoji after 0.2 s.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using Assets.Scripts.Utilities;

public class GameChat : MonoBehaviour, IPause
{
	/// <summary>
	/// Enum names are sent as FSM event names through ToString, so renaming a value changes the
	/// event that gets sent.
	/// </summary>
	public enum Chat
	{
		Happy,
		Sad,
		Angry,
		Surprised,
		Like
	}

	private PlayMakerFSM emojiPlayerFSM;
	private PlayMakerFSM emojiEnemyFSM;
	/// <summary>
	/// Set through IPause, and it suppresses only the enemy emoji.
	/// </summary>
	private bool pause;

	public Button Happy;
	public Button Sad;
	public Button Angry;
	public Button Like;
	public Button Surprised;


	public bool IsPanelShown = false;


	void Start () 
	{
		var PlayMakerFSMs =	gameObject.GetComponentsInChildren<PlayMakerFSM>();
		// FirstOrDefault yields null when no FSM has that name.
		emojiPlayerFSM = PlayMakerFSMs.FirstOrDefault (n => n.FsmName == "FSM Player");
		emojiEnemyFSM = PlayMakerFSMs.FirstOrDefault (n => n.FsmName == "FSM Enemy");

		Happy.onClick.AddListener(() => SendChat(Chat.Happy));
		Sad.onClick.AddListener(() => SendChat(Chat.Sad));
		Angry.onClick.AddListener(() => SendChat(Chat.Angry));
		Like.onClick.AddListener(() => SendChat(Chat.Like));
		Surprised.onClick.AddListener(() => SendChat(Chat.Surprised));
	}

	public void ShowEnemyChat(Chat chat) {
        // The non-short-circuit & evaluates both operands, but the result is the same as with &&.
        if (emojiEnemyFSM != null & !pause) {
            emojiEnemyFSM.SendEvent(chat.ToString());
        }
	}

	void SendChat(Chat chat) {
		PomeloScript.Instance.SendChatMessage (chat);
		switch (chat) {
        case Chat.Happy:
            AiChatManager.Instance.ReplyToHappyChat();
            break;
        case Chat.Sad:
            AiChatManager.Instance.ReplyToSadChat();
            break;
        case Chat.Angry:
            AiChatManager.Instance.ReplyToAngryChat();
            break;
        case Chat.Surprised:
            AiChatManager.Instance.ReplyToSurprisedChat();
            break;
        case Chat.Like:
            AiChatManager.Instance.ReplyToLikeChat();
            break;
        default:
			break;
		}
		emojiPlayerFSM.SendEvent (chat.ToString ());
	}

	void Update () {
		if (!IsPanelShown) {
			return;
		}
		if (Input.GetMouseButtonDown (0)) {
			StartCoroutine (HideEmoji());
		}
	}

	/// <summary>
	/// IsPanelShown is checked again after the delay, so a panel closed within 0.2 s is not sent
	/// HideEmoji.
	/// </summary>
	IEnumerator HideEmoji() {
		yield return new WaitForSeconds (0.2f);
		if (IsPanelShown) {
			emojiPlayerFSM.SendEvent ("HideEmoji");
		}
	}

	public void Pause() {
		pause = true;
	}

	public void Resume() {
		pause = false;
	}
}
