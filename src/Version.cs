/*
 * Checks at start whether a newer build is published. It downloads a version file, takes the
 * number after "version", compares it with the serialized version, and then sets the title and the
 * download button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.Http;

public class Version : MonoBehaviour
{
    [SerializeField] int version;
    int versionSite;
    [SerializeField] Text title;
    [SerializeField] Button bt;
    bool newVersion;
    HttpClient httpClient;
    [SerializeField] string url = "https://cardhelper.example/wp-content/themes/SiteTheme/programms/ver.json";

    private void Start()
    {
        Connection();
    }

    async void Connection()
    {
        try
        {
            httpClient = new HttpClient();
            using HttpResponseMessage response = await httpClient.GetAsync(url);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                string dataInArrayJSON = response.Content.ReadAsStringAsync().Result;
                // Captures the first run of digits after "version", so {"version": 12} yields 12.
                // If there are several matches, the last one decides newVersion.
                Regex regex = new Regex(@"version\D*(\d+)");

                foreach (Match match in regex.Matches(dataInArrayJSON))
                {
                    versionSite = int.Parse(match.Groups[1].Value);
                    if (version == versionSite)
                    {
                        newVersion = false;
                    }
                    else
                    {
                        newVersion = true;
                    }


                }
            }
        }
        catch
        {
        }
        // Network and parse failures are swallowed and leave newVersion false, so the title then
        // shows the first message.
        httpClient.Dispose();
        UpdateTitle();
    }

    void UpdateTitle()
    {
        if (!newVersion)
        {
            title.text = "Это свежая версия!";
            return;
        }
        title.text = "Есть новая версия!";
        bt.gameObject.SetActive(true);
    }

    public void ButtonSaveFile()
    {
        Application.OpenURL("https://cardhelper.example/wp-content/themes/SiteTheme/programms/DurakHelper.exe");
    }
}
