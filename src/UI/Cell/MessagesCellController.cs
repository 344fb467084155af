/*
 * Fills one reusable message-list cell from a MessagesCellData and drives its two action buttons.
 * UpdateCell is the entry point. It loads the profile picture, writes the trimmed friend name, and
 * picks which button and description the message type shows. It then colours the accept button,
 * hands the cell data to both buttons and sets their interactivity. Messages without a user get a
 * fixed system picture and name, with no download callbacks. SetAnimationActors fills in the
 * actors of the accept and send sequences. PlayAcceptAnimation and PlaySendAnimation start those
 * sequences and lock the matching button.
 */
using Renrebex.ColorSwitch.Ui.Controller;
using Renrebex.ColorSwitch.Ui.Controller.Message;
using UnityEngine;
using UnityEngine.UI;
using Renrebex.UI;
using Renrebex.Util;
using System;
using Renrebex.Logic;
using Starlite.Raven;
using Renrebex.ColorSwitch.Messaging;
using Renrebex.ColorSwitch.Ui.Controller.Map;

namespace Renrebex.ColorSwitch.Ui.Cell
{
    // Renrebex.Text (localization) would otherwise take the name Text from UnityEngine.UI.
    using Text = UnityEngine.UI.Text;

    public class MessagesCellController : AbstractCellController
    {
        [Header("General stuff")]
        [SerializeField]
        private Image AcceptButtonImage;
        [SerializeField]
        private GameObject SendButtonImage;
        [SerializeField]
        private SequenceMessageEventActionButton AcceptButton;
        [SerializeField]
        private SequenceMessageEventActionButton SendButton;

        [SerializeField]
        private CommonImageLoader ProfilePicLoader;
        [SerializeField]
        private Text FriendName;
        [SerializeField]
        private Localizer Description;
        [SerializeField]
        private Text AcceptText;

        [SerializeField]
        [Header("Sequences")]
        private RavenSequence AcceptLifeSequence;
        [SerializeField]
        private RavenSequence SendLifeSequence;

        [SerializeField]
        [Header("Materials")]
        private Material RegularButtonMaterial;
        [SerializeField]
        private Material GreyButtonMaterial;
        /// <summary>
        /// Set by UpdateCell and read by both download callbacks and by SetCellInteractivity(bool),
        /// so none of those may run before the first UpdateCell.
        /// </summary>
        private MessagesCellData MessagesData;

        [Header("Settable properties")]
        [SerializeField]
        private int MaxNameCharacters = 20;
        [SerializeField]
        private Color RegularAcceptTextColor = Color.white;
        /// <summary>
        /// Used with GreyButtonMaterial while lives are full; the regular pair is used otherwise
        /// and for messages without a user.
        /// </summary>
        [SerializeField]
        private Color GreyAcceptTextColor = Color.white;


        public override void UpdateCell(AbstractCellData data)
        {
            base.UpdateCell(data);

            // The as-cast yields null for any other cell data type, and the next line would then
            // throw, so callers must pass a MessagesCellData.
            MessagesData = data as MessagesCellData;

            if (MessagesData.UserMessageData.User == null)
            {
                // No user: a fixed system texture is loaded with null callbacks, so neither URL
                // check below is involved.
                ProfilePicLoader.Load("UI/Textures/Profile/ProfileSystem_TEX_RGB", null, null);
                SetFriendName(null);
                SetMessageLayoutAndDescription(MessagesData);
                // Here the colour stays regular whatever AreLivesFull is, and the parameterless
                // SetCellInteractivity leaves accept enabled and send disabled.
                SetButtonColorNormal();

                // Both buttons get the same data whichever one is visible, so the pressed button
                // reports this message.
                AcceptButton.UserActionData = MessagesData;
                SendButton.UserActionData = MessagesData;
                SetCellInteractivity();
            }
            else
            {
                ProfilePicLoader.Load(MessagesData.UserMessageData.User.SocialFriend.ImageUrl, OnTextureDownloaded, OnTextureErrorLoading);
                SetFriendName(MessagesData);
                SetMessageLayoutAndDescription(MessagesData);
                // Greys the accept button and its text while lives are full.
                SetButtonColor(MessagesData.AreLivesFull);

                AcceptButton.UserActionData = MessagesData;
                SendButton.UserActionData = MessagesData;
                SetCellInteractivity(true);
            }
        }

        private void SetMessageLayoutAndDescription(MessagesCellData data)
        {
            // Everything is hidden first because cells are reused; only the controls for the
            // current type are switched back on. A type outside the three cases leaves both
            // buttons hidden and does not relocalize Description.
            AcceptButtonImage.gameObject.SetActive(false);
            SendButtonImage.SetActive(false);
            AcceptButton.gameObject.SetActive(false);
            SendButton.gameObject.SetActive(false);

            switch (data.UserMessageData.Type)
            {
                // Received items (a life or a video-ad message) show the accept button; a request
                // for a life shows the send button.
                case "LIFE_GIVE":
                    AcceptButtonImage.gameObject.SetActive(true);
                    AcceptButton.gameObject.SetActive(true);
                    Description.Localize("messages.sent_life");
                    break;
                case "LIFE_NEEDS":
                    SendButtonImage.SetActive(true);
                    SendButton.gameObject.SetActive(true);
                    Description.Localize("messages.asked_life");
                    break;
                case "VideoAd_Message":
                    AcceptButtonImage.gameObject.SetActive(true);
                    AcceptButton.gameObject.SetActive(true);
                    Description.Localize("messages.sent_videoad");
                    break;
            }
        }

        private void SetFriendName(MessagesCellData data)
        {
            string name;
            // A null argument means a message without a user and shows the fixed name literal;
            // both branches trim the same way.
            if (data == null)
            {
                name = "会说话的安吉拉";
                if (name.Length > MaxNameCharacters)
                {
                    name = string.Format("{0}...", name.Substring(0, MaxNameCharacters));
                }
                FriendName.text = name;
            }
            else
            {
                string displayName = data.UserMessageData.User.SocialFriend.DisplayName;
                // With MaxNameCharacters 20, a 25-character name becomes its first 20 characters
                // followed by "...", 23 characters in all; a name of exactly 20 is left as is.
                if (displayName.Length > MaxNameCharacters)
                {
                    displayName = string.Format("{0}...", displayName.Substring(0, MaxNameCharacters));
                }
                FriendName.text = displayName;
            }
        }

        /// <summary>
        /// Restores the regular material and text colour, since a reused cell may still carry the
        /// grey pair.
        /// </summary>
        private void SetButtonColorNormal()
        {
            AcceptButtonImage.material = RegularButtonMaterial;
            AcceptText.color = RegularAcceptTextColor;
        }

        private void SetButtonColor(bool areLivesFull)
        {
            if (areLivesFull)
            {
                AcceptButtonImage.material = GreyButtonMaterial;
                AcceptText.color = GreyAcceptTextColor;
            }
            else
            {
                SetButtonColorNormal();
            }
        }

        /// <summary>
        /// Binds scene objects into the sequences by actor name: the accept sequence gets both a
        /// heart target and the controller, the send sequence only the controller.
        /// </summary>
        public void SetAnimationActors(GameObject heartTarget, GameObject uiControllerTarget)
        {
            AcceptLifeSequence.SetActorParameter("Target", heartTarget);
            AcceptLifeSequence.SetActorParameter("MessageController", uiControllerTarget);
            SendLifeSequence.SetActorParameter("MessageController", uiControllerTarget);
        }

        /// <summary>
        /// Overload used for messages without a user: accept is always enabled and send always
        /// disabled, with no check of AreLivesFull.
        /// </summary>
        public void SetCellInteractivity()
        {
            AcceptButton.interactable = true;
            SendButton.interactable = false;
        }

        /// <summary>
        /// Accept also needs lives not full: interactable true with AreLivesFull true enables only
        /// send, and interactable false disables both.
        /// </summary>
        public void SetCellInteractivity(bool interactable)
        {
            AcceptButton.interactable = interactable && !MessagesData.AreLivesFull;
            SendButton.interactable = interactable;
        }

        /// <summary>
        /// The callback replaces any earlier end delegate on the sequence; the accept button is
        /// disabled as the sequence starts and stays so until UpdateCell or SetCellInteractivity
        /// sets it again.
        /// </summary>
        public void PlayAcceptAnimation(Action<RavenSequence> animationComplete, bool instant)
        {
            AcceptLifeSequence.e_OnEndDelegate = animationComplete;
            AcceptLifeSequence.Play(true, instant);
            AcceptButton.interactable = false;
        }

        /// <summary>
        /// Same pattern for the send sequence and the send button.
        /// </summary>
        public void PlaySendAnimation(Action<RavenSequence> animationComplete, bool instant)
        {
            SendLifeSequence.e_OnEndDelegate = animationComplete;
            SendLifeSequence.Play(true, instant);
            SendButton.interactable = false;
        }

        private void OnTextureErrorLoading(CachedImage cachedImage, CachedImage.DownloadStatus downloadStatus)
        {
            // For a message without a user the null-conditional chain is null, so the default
            // texture is not set unless the URL is null too; an error for an earlier binding's URL
            // is ignored.
            if (MessagesData.UserMessageData.User?.SocialFriend.ImageUrl == cachedImage.Url)
            {
                ProfilePicLoader.SetDefaultTexture();
            }
        }

        /// <summary>
        /// Cells are reused, so a download can finish after the cell was rebound to another message.
        /// The texture is applied only when its URL still matches the current friend; a stale one
        /// leaves the current picture as it is.
        /// </summary>
        private void OnTextureDownloaded(CachedImage cachedImage)
        {
            if (MessagesData.UserMessageData.User?.SocialFriend.ImageUrl == cachedImage.Url)
            {
                ProfilePicLoader.SetTextureFromCachedImage(cachedImage.Texture);
            }
        }
    }
}
