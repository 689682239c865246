using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays the Unity player's part: loads the Menu, then clicks the button named on each line of standard
// input ("screen W H" sets the resolution), running one frame and printing the screen after each.
Scenes.Register();
bool quit = false;
Application.quitting += () => quit = true;
Screen.SetResolution(1920, 1080, false);
SceneManager.LoadScene("Menu");
Show();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        if (words.Length == 3 && words[0] == "screen")
        {
            Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), false);
        }
        else if (!Scenes.Click(line.Trim()))
        {
            Console.WriteLine("No active button: " + line.Trim());
            continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
    if (!quit)
    {
        Show();
    }
}

// The stand-in for drawing: each active object, indented by its depth, with what a person would see.
static void Show()
{
    Player.Frame();
    Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
    {
        Print((RectTransform)root.transform, 1);
    }
}

static void Print(RectTransform rt, int depth)
{
    if (!rt.gameObject.activeSelf)
    {
        return;
    }
    string line = new string(' ', depth * 2) + rt.name + " " + rt.sizeDelta + " at " + (Vector2)rt.position;
    Image image = rt.GetComponent<Image>();
    if (image)
    {
        line += " " + image.color + (image.sprite ? " " + image.sprite.name : "");
    }
    Text text = rt.GetComponent<Text>();
    if (text)
    {
        line += " \"" + text.text + "\"";
    }
    Console.WriteLine(line);
    for (int i = 0; i < rt.childCount; i++)
    {
        Print((RectTransform)rt.GetChild(i), depth + 1);
    }
}
