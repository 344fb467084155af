using System;
using Starlite.Raven;
using UnityEngine;

namespace Renrebex.ColorSwitch.UI.LevelTree
{
    /// <summary>
    /// The vote on a world's outfit: the emoji panel and the target the chosen emoji flies to. The chosen
    /// emoji's sequence is followed by the hide sequence, at whose end the panel closes and OnShowNextWorld
    /// tells whether the world was just completed.
    /// </summary>
    public class VotingUiController : MonoBehaviour
    {
        public Action<bool> OnShowNextWorld;

        [SerializeField] private GameObject Panel;
        [SerializeField] private Transform EmojiTarget;
        [SerializeField] private RavenSequence EmojiSelectedSequence;
        [SerializeField] private RavenSequence HideSequence;

        private bool WorldComplete;

        private void Awake()
        {
            EmojiSelectedSequence.e_OnEndDelegate += sequence => Hide();
            HideSequence.e_OnEndDelegate += OnHideSequenceEnd;
        }

        public void Show(bool worldComplete)
        {
            WorldComplete = worldComplete;
            Panel.SetActive(true);
        }

        public void Hide()
        {
            HideSequence.Play();
        }

        public void UpdateEmojiTarget(Vector3 position)
        {
            EmojiTarget.position = position;
        }

        public void OnEmojiSelected(int emojiIndex)
        {
            EmojiSelectedSequence.SetIntParameter("Emoji", emojiIndex);
            EmojiSelectedSequence.Play();
        }

        private void OnHideSequenceEnd(RavenSequence sequence)
        {
            Panel.SetActive(false);
            OnShowNextWorld?.Invoke(WorldComplete);
        }
    }
}
