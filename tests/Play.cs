using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The engine has one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene of the example and plays player commands on it, as the example's standard input would.
/// </summary>
static class Play
{
    static StringWriter output = new StringWriter();

    public static void Load(string scene)
    {
        output = new StringWriter();
        Console.SetOut(output);
        Player.Load(Scenes.Get(scene));
    }

    /// <summary>Plays the commands and returns what they printed.</summary>
    public static string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        Player.Run(commands);
        return output.ToString().Substring(from);
    }

    public static T Get<T>(string name)
    {
        return Player.Find(name).GetComponent<T>();
    }
}
