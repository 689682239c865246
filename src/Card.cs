/*
 * Tracks a card's state as strings and shows it through its Image's color and sprite, which Start
 * fetches before any other method can use it. CLick toggles between "active" and "click", Close
 * hides the card with the shirt sprite, and Color tints it by owner.
 */
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour {
    public string status = "active";
    public string whose = "none";
    public bool click;
    Image image;
    [SerializeField]
    Sprite shirt;
    void Start () {
        image = GetComponent<Image>();
    }

    public void CLick() {
        // Cards that are "close" or "none", or whose click flag is set, ignore clicks.
        if (status != "close" && status != "none" && !click) {
            if (status == "active") {
                image.color = new Color(1,1,1,0.65f);
                status = "click";
            }
            else {
                image.color = new Color(1,1,1,1);
                status = "active"; 
                Color();
            }
        } 
    }

    public void Close() {
        // Destroys the scene object named after this card plus "(Clone)", if one is found.
        Destroy(GameObject.Find(this.gameObject.name + "(Clone)"));
        status = "close";
        image.color = new Color(1,1,1,1);
        image.sprite = shirt;
    }

    public void Color() {
        // Ownership tints win over the "none" check, so an owned "none" card stays visible.
        if (whose == "my" && status != "close") image.color = new Color(0.5518868f,0.7419104f,1,1);
        else if (whose == "opponent" && status != "close") image.color = new Color(1,0.3335339f,0.2783019f,1);
        else if (status == "none") image.color = new Color(1,1,1,0);
        else image.color = new Color(1,1,1,1);
    }    
}
