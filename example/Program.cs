using System;

namespace MARViN
{
    /// <summary>
    /// The library's example: a caller's part, as the bot's front end would play it.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (ChatterBotDA.CreateDatabase())
            {
                ChatterBotDA.CreateTables();
                ChatterBotDA.AddToGeetings("Good [TimeOfDay] commander", true);
                ChatterBotDA.AddToDictionaryDatabase("lol", "laughing out loud", true);
                ChatterBotDA.AddToDictionaryDatabase("brb", "be right back", true);
            }

            Console.WriteLine(ChatterBotDA.randomGreeting());
            Console.WriteLine(ChatterBotDA.DayMessage(0));
            Console.WriteLine(ChatterBotDA.CheckDictionary(string.Join(" ", args), ChatterBotDA.LoadDictionary()));
        }
    }
}
