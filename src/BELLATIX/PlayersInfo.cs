/*
 * Shows a leaderboard: each time the object is enabled it reloads saved data, sorts the shared
 * score list highest first and writes up to fifteen players' details into the text field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace BELLATIX
{
    public class PlayersInfo : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI text;
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            if(Input.GetKey(KeyCode.Keypad0) && Input.GetKey(KeyCode.Keypad7))
            {
                gameObject.SetActive(true);
            }
        }

        private void OnEnable()
        {
            SaveLoadData.Load();
            IEnumerable<Person> sortedEnum = DartsGameMenager.score.list.OrderByDescending(x => x.score);
            // Writing the sorted list back leaves the shared list reordered for any other code
            // that reads it.
            DartsGameMenager.score.list = sortedEnum.ToList();
            text.text = string.Empty;
            int i = 0;
            foreach (var item in DartsGameMenager.score.list)
            {
                text.text += item.nick + " " + item.name + " " + item.surname + " " + item.number + " " + item.email + " " + item.score.ToString() + "\n";
                i++;
                // Stops after 15 lines, so with 20 players only the top 15 scores show.
                if (i >= 15)
                    break;
            }
        }

    }
}
