/*
 * Sends a support message, built from the text of two input fields, through SupportService when a
 * UI action calls SendSupporMessage.
 */
using UnityEngine;
using Assets.Scripts.Services;
using Assets.Scripts.Controllers;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers
{
    public class SupportController : MonoBehaviour
    {
        public InputField PhoneOrMail;
        public InputField MessageText;

        public void SendSupporMessage()
        {
            // Nothing is sent if either field is unassigned or its text is empty, and the user
            // gets no feedback in that case.
            if (PhoneOrMail == null || MessageText == null || string.IsNullOrEmpty(PhoneOrMail.text) || string.IsNullOrEmpty(MessageText.text))
            {
                return;
            }
            SupportService.SendSupportMessage(new SupportModel { PhoneOrMail = PhoneOrMail.text, Message = MessageText.text }, null);
        }
    }
}
