using UnityEngine;
using UnityEngine.UI;

namespace BELLATIX
{
    /// <summary>
    /// Score screen after the last throw of an event darts game: shows the points and lets the
    /// player enter their details to put the score on the players' board.
    /// </summary>
    public class EndDartsScreen : MonoBehaviour
    {
        public static EndDartsScreen Me;

        [SerializeField] private GameObject panel;
        [SerializeField] private Text pointsText;
        [SerializeField] private InputField nickField;
        [SerializeField] private InputField nameField;
        [SerializeField] private InputField surnameField;
        [SerializeField] private InputField numberField;
        [SerializeField] private InputField emailField;

        private int points;

        private void Awake()
        {
            Me = this;
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            if (Me == this)
            {
                Me = null;
            }
        }

        public void OpenScoreScreen(int points)
        {
            this.points = points;
            if (panel != null)
            {
                panel.SetActive(true);
            }
            if (pointsText != null)
            {
                pointsText.text = points.ToString();
            }
            // The player needs the cursor to fill in the fields.
            LanleTix.Singleton<KitchenInput>.Me.CursorLocked = false;
            LanleTix.Singleton<KitchenInput>.Me.CursorVisible = true;
        }

        /// <summary>
        /// Adds the score with the entered details to the board and writes the board to disk.
        /// </summary>
        public void SaveScore()
        {
            int number;
            int.TryParse(FieldText(numberField), out number);

            // The board in memory may be older than the file, so the file is read first.
            SaveLoadData.Load();
            if (DartsGameMenager.score.list == null)
            {
                DartsGameMenager.score.list = new System.Collections.Generic.List<Person>();
            }
            DartsGameMenager.score.list.Add(new Person
            {
                nick = FieldText(nickField),
                name = FieldText(nameField),
                surname = FieldText(surnameField),
                number = number,
                email = FieldText(emailField),
                score = points
            });
            SaveLoadData.Save();

            Close();
        }

        public void Close()
        {
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }

        private static string FieldText(InputField field)
        {
            return field != null ? field.text : string.Empty;
        }
    }
}
