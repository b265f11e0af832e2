/*
 * Shows a star rating cell as empty, half or full by toggling two child objects. Each setter
 * leaves at most one of them active.
 */
using UnityEngine;

public class GUIStar : MonoBehaviour
{
    [SerializeField]
    private GameObject halfStar;
    [SerializeField]
    private GameObject fullStar;

    void Start ()
    {
    }

    void Update () {
		
	}

    public void SetNope()
    {
        fullStar.SetActive(false);
        halfStar.SetActive(false);
    }

    public void SetHalf()
    {
        fullStar.SetActive(false);
        halfStar.SetActive(true);
    }

    public void SetFull()
    {
        fullStar.SetActive(true);
        halfStar.SetActive(false);
    }
}
