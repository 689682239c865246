/*
 * Holds the card set and the player count, and moves selected cards onto the player's or an
 * opponent's canvas. It also hides unused opponent slots and handles restart and exit through
 * scene loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cards : MonoBehaviour
{
    public Card[] cards;
    public Adaptive adaptive;
    [SerializeField] Canvas[] opponent;
    [SerializeField] Canvas my;
    [SerializeField] GameObject restart, yes, no;
    [SerializeField] GameObject[] buttonOpponents;
    public GameObject[] players;

    public int countPlayer, countStartCards;

    public void StartCountCards()
    {
        countStartCards = 0;
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i].status == "click")
            {
                countStartCards++;
            }
            // Counts cards whose status is "click"; StartPanel starts play only when this count is
            // six.
            adaptive.Size();
        }
    }

    public void My()
    {
        Whose("my", my, 0);
        CountButtonOpponent();
    }

    public void Opponent(int num)
    {
        // num is one-based, so opponent 1 uses opponent[0] and numBlock 1.
        Whose("opponent", opponent[num - 1], num);
    }

    void Whose(string whose, Canvas canvas, int numBlock)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            // Each selected card is set to active and given the new owner. Its visible copy is the
            // object named after it plus "(Clone)", the suffix Instantiate gives: the copy is
            // created under the canvas on first use and reparented afterwards.
            if (cards[i].status == "click" && cards[i].whose != (whose + numBlock))
            {
                cards[i].whose = "none";
                cards[i].CLick();
                cards[i].status = "active";
                cards[i].whose = whose;
                cards[i].click = true;
                if (!GameObject.Find(cards[i].name + "(Clone)"))
                {
                    Instantiate(cards[i].gameObject, Vector2.zero, Quaternion.identity).transform.SetParent(canvas.transform, false);
                    cards[i].click = false;
                }
                else
                {
                    GameObject.Find(cards[i].name + "(Clone)").transform.SetParent(canvas.transform, false);
                    cards[i].click = false;
                }
            }
            cards[i].Color();
        }
    }

    public void Close()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i].status == "click")
            {
                cards[i].Close();
            }
        }
    }
    void CountButtonOpponent()
    {
        // Hides slots from index countPlayer upward; with countPlayer 2 and five buttons, slots 2
        // to 4 go. players needs at least as many entries as buttonOpponents.
        for (int i = countPlayer; i < buttonOpponents.Length; i++)
        {
            buttonOpponents[i].SetActive(false);
            players[i].SetActive(false);
        }
    }

    public void Restart()
    {
        restart.SetActive(true);
    }

    public void YesRestart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void NoRestart()
    {
        restart.SetActive(false);
    }

    public void Exit()
    {
        SceneManager.LoadScene("Menu");
    }
}
