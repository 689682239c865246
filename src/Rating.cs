/*
 * Shows the rating prompt at start when the stored Rating value is at least 1 and RatingYes is
 * still 0. Missing keys read as 0, so a first run shows nothing.
 */
using UnityEngine;

public class Rating : MonoBehaviour
{
    [SerializeField] private GameObject blockRating;

    private void Start()
    {
        if (PlayerPrefs.GetInt("Rating") >= 1 && PlayerPrefs.GetInt("RatingYes") == 0)
        {
            blockRating.SetActive(true);
        }
    }

    public void RatingYes()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        PlayerPrefs.SetInt("Rating", 0);
        PlayerPrefs.SetInt("RatingYes", 1);
    }

    public void RatingNo()
    {
        blockRating.SetActive(false);
    }
}
