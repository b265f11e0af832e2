using UnityEngine;
using UnityEngine.UI;

namespace CS.DailyQuests
{

    /// <summary>
    /// Quest reward item
    /// </summary>
    public class DQRewardItem : MonoBehaviour
    {

        /// <summary>
        /// Text with value
        /// </summary>
        [SerializeField] Text txtValue;

        /// <summary>
        /// Initializes the quest reward item
        /// </summary>
        /// <param name="value">Value of reward</param>
        public void Init(int value)
        {
            // A zero or negative reward hides the item; the text is still written.
            gameObject.SetActive(value > 0);
            txtValue.text = value.ToString();
        }
    }
}
