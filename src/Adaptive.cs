/*
 * Lays out the game screen whenever the aspect ratio changes: a button strip pinned to the bottom,
 * a game panel of card rows above it, and a players area above that. Size places these in order,
 * calls Cards to size the card rows and cards, then OpponentsPanel, which copies the first card's
 * size into each opponent grid and ends by splitting the players area in Players. Each step reads
 * sizes set by the step before, so the order inside Size matters.
 */
using UnityEngine;
using UnityEngine.UI;

public class Adaptive : MonoBehaviour
{
    float ratio, saveRatio, savePos, width, height, posBlock;
    public float teh = 1f;
    [SerializeField] Cards cards;
    [SerializeField] GameObject players, panelButtons, panelGame;
    [SerializeField] Canvas[] opponentsPanel;
    [SerializeField] GameObject[] panelsCards;
    RectTransform rt, rtPlayers, rtPanelButtons, rtPanelGame, rtCard;

    void Start()
    {

        rtCard = cards.cards[0].GetComponent<RectTransform>();
        rt = GetComponent<RectTransform>();
        rtPlayers = players.GetComponent<RectTransform>();
        rtPanelButtons = panelButtons.GetComponent<RectTransform>();
        rtPanelGame = panelGame.GetComponent<RectTransform>();
    }
    /// <summary>
    /// saveRatio starts at 0, so the first frame always runs Size. Later frames skip it until the
    /// ratio changes, and width and height are read from this object's rect only at that point.
    /// </summary>
    void Update()
    {
        ratio = (float)Screen.width / Screen.height;
        if (saveRatio != ratio)
        {
            width = rt.rect.width;
            height = rt.rect.height;
            saveRatio = ratio;
            Size();
        }
    }

    public void Size()
    {
        // The strip keeps a fixed width-to-height proportion, so a 732-wide container gives height
        // 100. The next line centers it 50 above the container's bottom edge, so it sits flush
        // there.
        rtPanelButtons.sizeDelta = new Vector2(width, width / 7.32f);
        rtPanelButtons.localPosition = new Vector2(0, -(height / 2 - rtPanelButtons.rect.height / 2));
        savePos = rtPanelButtons.localPosition.y;
        rtPanelGame.sizeDelta = new Vector2(width, height / 3);
        rtPanelGame.localPosition = new Vector2(0, savePos + rtPanelGame.rect.height / 2 + rtPanelButtons.rect.height / 2);
        savePos = rtPanelGame.localPosition.y;
        Cards();

        // This is the height left between the game panel's top and the container's top. It sizes
        // the players area only when the ratio is above 1.3; otherwise that area takes a third of
        // the height.
        float spaceLeft = height / 2 - (savePos + rtPanelGame.rect.height / 2);
        if (ratio > 1.3f)
        {
            rtPlayers.sizeDelta = new Vector2(width, spaceLeft);
        }
        else
        {
            rtPlayers.sizeDelta = new Vector2(width, height / 3);
        }
        rtPlayers.localPosition = new Vector2(0, savePos + rtPlayers.rect.height / 2 + rtPanelGame.rect.height / 2);
        OpponentsPanel();
    }

    void Players()
    {
        RectTransform block;
        float posX = 0;

        for (int i = 0; i < cards.countPlayer; i++)
        {
            block = cards.players[i].GetComponent<RectTransform>();
            // Splits the players area into countPlayer equal columns from left to right: a
            // 900-wide area with 3 players gives 300-wide blocks centered at -300, 0 and 300.
            block.sizeDelta = new Vector2(rtPlayers.rect.width / cards.countPlayer, rtPlayers.rect.height);
            block.localPosition = new Vector2(-(rtPlayers.rect.width / 2 - block.rect.width / 2) + posX, block.localPosition.y);
            posX += block.rect.width;
        }
    }

    void Cards()
    {
        RectTransform rt;
        float w = 0, h = 0, y = 0, x = 0;
        int j = 0;

        foreach (GameObject panelCards in panelsCards)
        {
            rt = panelCards.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rtPanelGame.rect.width, rtPanelGame.rect.height / 4);
            rt.localPosition = new Vector2(posBlock, rtPanelGame.rect.height / 2 - rt.rect.height / 2 - y);
            y += rt.rect.height;
            w = rt.rect.width;
            h = rt.rect.height;
        }

        float cardWidth;
        foreach (Card card in cards.cards)
        {
            j++;
            if (ratio <= 0.77)
            {
                cardWidth = w / 13;
            }
            else
            {
                cardWidth = h / 1.7f;
            }
            rt = card.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(cardWidth, h);
            // Centers a row of 13 cards on zero: with 50-wide cards the first sits at -300 and the
            // thirteenth at 300, after which x and j reset for the next row.
            rt.localPosition = new Vector2(-(rt.rect.width * 13 / 2 - rt.rect.width / 2) + x, 0);
            x += rt.rect.width;
            if (j == 13)
            {
                x = 0;
                j = 0;
            }
        }
    }

    public void PositionCards(int num)
    {
        RectTransform rt = cards.cards[0].GetComponent<RectTransform>();
        // Shifts the card panels left by half of num card widths; 40-wide cards and num 4 give
        // -80.
        posBlock = -rt.rect.width * num / 2;
        Cards();
    }

    void OpponentsPanel()
    {

        foreach (Canvas opponent in opponentsPanel)
        {
            float val;
            if (ratio > 0.77f)
            {
                val = 1;
            }
            else
            {
                val = 1.2f;
            }
            opponent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(rtCard.rect.width / val, rtCard.rect.height / val);
        }
        Players();
    }
}
