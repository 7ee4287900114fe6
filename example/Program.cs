using System;

/// <summary>
/// The example: the game run by its host, one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Host.Execute(line));
        }
    }
}
