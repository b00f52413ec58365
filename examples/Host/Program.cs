// The start: a console program doing Unity's part. It loads the main menu, then reads one
// command a line from standard input (see README) until `quit` or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = Host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}
