/*
 * Button handlers for the menu: they load the Play scene, quit, show or hide the info panel, and
 * open external pages in the browser.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuInfo : MonoBehaviour
{
    [SerializeField] private GameObject infoPanel;

    public void Play()
    {
        SceneManager.LoadScene("Play");
    }

    public void Exit()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }

    public void OpenPanel()
    {
        infoPanel.SetActive(true);
    }

    public void ClosePanel()
    {
        infoPanel.SetActive(false);
    }

    public void Site()
    {
        // Application.OpenURL opens the page in the browser on desktop and mobile builds alike.
        Application.OpenURL("https://cardhelper.example/pomoshhnik-v-duraka#comment");
    }

    public void Donate()
    {
        Application.OpenURL("https://yoomoney.ru/fundraise/FUNDRAISE_ID");
    }
}
