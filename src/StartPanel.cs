/*
 * Drives the setup panels before a game: it steps through the transition panels, highlights the
 * chosen kozury and opponent-count buttons, and sets which cards are out. Once six cards are
 * selected it starts play through cards.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel : MonoBehaviour
{
    [SerializeField] Adaptive adaptive;
    public Cards cards;
    [SerializeField] GameObject startPanel, error, noClickPanel;
    [SerializeField] Text countCardsText;
    [SerializeField] Button[] kozury, opponentsValue;
    [SerializeField] GameObject[] transitionPanel;
    public int countPlayers;
    int countPanel;

    public void StartGame()
    {
        cards.StartCountCards();
        // Play starts only with exactly six selected cards; otherwise the start panel stays open.
        if (cards.countStartCards == 6)
        {
            startPanel.SetActive(false);
            cards.My();
        }
    }

    public void Kozur(Button bt)
    {
        for (int i = 0; i < kozury.Length; i++)
        {
            // Buttons are matched by name: the pressed one gets the highlight color and all others
            // turn white.
            if (kozury[i].name != bt.name)
            {
                kozury[i].GetComponent<Image>().color = Color.white;
            }
            else
            {
                bt.GetComponent<Image>().color = new Color(1f, 0.681f, 0.319f, 1f);
            }
        }
    }

    public void Coloda(int num)
    {
        // Sets statuses in blocks of 13: the first num cards of each block get "none" and the
        // other 13 - num stay active. With num 4, cards 0 to 3 get "none", countSave runs from 8
        // down to -1 over cards 4 to 12, and the reset makes cards 13 to 16 "none".
        int numSave = num, countSave = 12 - num, count = countSave;
        for (int i = 0; i < cards.cards.Length; i++)
        {
            cards.cards[i].status = "active";
            cards.cards[i].Color();
            if (num > 0)
            {
                cards.cards[i].status = "none";
                cards.cards[i].Color();
                num--;
            }
            else
            {
                cards.cards[i].status = "active";
                cards.cards[i].Color();
                countSave--;
                if (countSave < 0)
                {
                    num = numSave;
                    countSave = count;
                }
            }
        }
        adaptive.PositionCards(num);
    }

    public void Players(Button bt)
    {
        // The count is one less than the number in the button's name, so button "4" sets 3. A
        // non-numeric name makes int.Parse throw.
        countPlayers = int.Parse(bt.name) - 1;
        cards.countPlayer = countPlayers;
        for (int i = 0; i < opponentsValue.Length; i++)
        {
            if (opponentsValue[i].name != bt.name)
            {
                opponentsValue[i].GetComponent<Image>().color = Color.white;
            }
            else
            {
                bt.GetComponent<Image>().color = new Color(1f, 0.681f, 0.319f, 1f);
            }
        }
    }

    public void Transition(string button)
    {
        int num = 0;
        // Next on the last panel or Back on the first leaves num at 0, so the same panel is hidden
        // and shown again. Reaching the last panel also calls StartGame each time.
        if (button == "Next" && countPanel != transitionPanel.Length - 1)
        {
            num = 1;
        }
        else if (button == "Back" && countPanel != 0)
        {
            num = -1;
        }
        transitionPanel[countPanel].SetActive(false);
        countPanel += num;
        transitionPanel[countPanel].SetActive(true);

        if (countPanel == transitionPanel.Length - 1)
        {
            noClickPanel.SetActive(false);
            StartGame();
        }
        else
        {
            noClickPanel.SetActive(true);
        }
    }
}
