// The host stand-in: the start of the program here. No Android runtime exists on this machine, so
// this program does the Android head's and the phone's part around the real App: platform services,
// the phone-side services, alerts, and a text screen that shows the page in front and takes a
// person's touches as commands. The device's position comes from DEVICE_LOCATION="lat,lon".
using System;

namespace QuasaNex.Mobile.Host
{
    public static class Program
    {
        private const string Help = "commands: tap N | type N TEXT | set N VALUE (date yyyy-MM-dd or number) | drag N DY | back | quit";

        public static void Main(string[] args)
        {
            var phone = new Phone();
            phone.Start();
            Console.WriteLine(Help);
            while (true)
            {
                if (phone.Alert != null)
                {
                    var alert = phone.Alert;
                    Console.WriteLine($"--- alert: {alert.Title} ---\n{alert.Message}");
                    Console.WriteLine(alert.Accept == null ? $"  [{alert.Cancel}] (any answer closes it)" : $"  1. {alert.Accept}   2. {alert.Cancel}");
                    Console.Write("answer> ");
                    var answer = Console.ReadLine();
                    if (answer == null)
                    {
                        return;
                    }
                    phone.Answer(answer.Trim());
                    continue;
                }
                Console.Write(phone.Render());
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                {
                    return;
                }
                try
                {
                    phone.Do(line);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidOperationException)
                {
                    Console.WriteLine($"? {e.Message}\n{Help}");
                }
            }
        }
    }
}
