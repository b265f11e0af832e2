/*
 * A UI row for one dish component that shows its number, name, score text and a star bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderCardComponentNote : MonoBehaviour
{
    [SerializeField]
    private Text number;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text score;
    [SerializeField]
    private StarsBar stars;

    private float _score = -1;
    private int _num = -1;

    public float Score
    {
        get { return _score; }
        set
        {
            // A negative score shows X and hides the stars; a non-negative one shows the stars,
            // and when it changes also writes the whole-number text and sets the stars to 10.5
            // times the score, for example 8 gives "8" and 84.
            if (value < 0)
            {
                score.text = "X";
                stars.Hide();
            }
            else
            {
                stars.Show();
            }

            if (value >= 0 && _score != value)
            {
                score.text = value.ToString("F0");
                stars.SetScore(value * 10.5f);
            }

            _score = value;
        }
    }

    public int Number
    {
        get { return _num; }
        set
        {
            // _num starts at -1, so the first assignment of any other value writes the text.
            if (_num != value)
            {
                number.text = value.ToString();
            }
            _num = value;
        }
    }

    public string Name
    {
        get { return name.text; }
        set { name.text = value; }
    }
}
