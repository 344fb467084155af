using UnityEngine;

namespace Renrebex.ColorSwitch.UI.Controller.Stars
{
    /// <summary>
    /// A level's three stars: the first ones, as many as reached, are shown.
    /// </summary>
    public class StarsElementController : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] Stars = new GameObject[3];

        public void UpdateStars(int stars)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].SetActive(i < stars);
            }
        }

        public void Reset()
        {
            UpdateStars(0);
        }
    }
}
