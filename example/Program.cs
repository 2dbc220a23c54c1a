// The host's part, as the Unity player would do it: points the game at its server (a setting), loads
// the first scene, runs frames, and turns typed lines into input.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// The first argument wins over the GAME_SERVER_URL variable. An empty argument is treated as
// missing by IsNullOrEmpty and leads to the usage message.
string server = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_URL");
if (string.IsNullOrEmpty(server))
{
    Console.WriteLine("usage: Example <game server host:port> (or GAME_SERVER_URL); ASSETBUNDLE_SERVER_URL defaults to http://<server>/bundles/");
    // This nonzero exit code keeps a usage failure apart from the normal end of input, which
    // returns 0.
    return 2;
}
GameData.GAME_SERVER_URL = server;
GameData.ASSETBUNDLE_SERVER_URL = Environment.GetEnvironmentVariable("ASSETBUNDLE_SERVER_URL") ?? (server.Contains("://") ? server : "http://" + server) + "/bundles/";

// Registration comes before the first LoadScene, which names one of the registered scenes.
Scenes.Register();
SceneManager.LoadScene("StartScene");
PlayerLoop.RunUntilIdle(10);

string line;
// Input stops when ReadLine returns null at end of input, or when PlayerLoop.quit is set by what
// the frames ran.
while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
{
    // Empty entries are dropped, so "click  A   B" still yields three words. A blank line yields
    // none and is skipped without an echo.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    Console.WriteLine("> " + line);
    switch (words[0])
    {
        case "key":
            // The true argument makes the match ignore case, so "space" finds KeyCode.Space. A
            // missing or unknown name throws, and nothing here catches it.
            Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
            break;
        case "tap":
            Input.PressScreen(new Vector3(0f, 0f, 0f));
            break;
        case "click":
            // The optional fourth word is the argument passed to the method.
            Click(words[1], words[2], words.Length > 3 ? words[3] : null);
            break;
        case "wait":
            // The invariant culture makes "0.5" parse the same way under any system locale.
            PlayerLoop.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
            break;
        case "show":
            Console.Write(PlayerLoop.Screen());
            break;
        default:
            Console.WriteLine("commands: key <KeyCode> | tap | click <object path> <Method> [arg] | wait <seconds> | show");
            break;
    }
    // Frames run again after each command, so its effects are applied before the next line is
    // read.
    PlayerLoop.RunUntilIdle(10);
}
return 0;

// Does what a button wired to that method does.
static void Click(string path, string method, string arg)
{
    GameObject target = GameObject.Find(path);
    if (target == null)
    {
        Console.WriteLine("no active object " + path);
        return;
    }
    // Only the first component that exposes a public method with this name is invoked; later
    // components are not tried.
    foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
    {
        MethodInfo m = behaviour.GetType().GetMethod(method);
        if (m == null)
        {
            continue;
        }
        ParameterInfo[] parameters = m.GetParameters();
        // Only the first parameter receives the converted argument. For example, "3" becomes an
        // int for an int parameter. A method with no parameters is invoked with null arguments.
        object[] values = parameters.Length == 0 ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            m.Invoke(behaviour, values);
        }
        catch (TargetInvocationException e)
        {
            // The inner exception is logged instead of the reflection wrapper, and the click still
            // ends at the return below.
            Debug.LogException(e.InnerException);
        }
        return;
    }
    // This line is reached only when no component has the method.
    Console.WriteLine(path + " has no method " + method);
}
