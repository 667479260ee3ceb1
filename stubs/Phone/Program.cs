// The phone program: stands in for the phone that starts the app. Usage:
//   dotnet run --project stubs/Phone -- <app assembly> [--storage DIR]
// It then reads commands standing in for the user's fingers (see PhoneDevice.Help) and prints the
// screen after each.
using System;
using System.IO;
using System.Reflection;

namespace PhoneStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Phone <app assembly> [--storage DIR]");
                return 2;
            }
            string storage = Path.Combine(Path.GetTempPath(), "phone-storage", Path.GetFileNameWithoutExtension(args[0]));
            for (int i = 1; i + 1 < args.Length; i++)
                if (args[i] == "--storage")
                    storage = args[i + 1];

            var phone = new PhoneDevice(storage)
            {
                Output = Console.WriteLine,
                ReadAnswer = Console.ReadLine
            };
            phone.Ended += () => Environment.Exit(1);
            Console.WriteLine("storage: " + Path.GetFullPath(storage));
            phone.Start(args[0]);
            Console.WriteLine(phone.Screen());
            Console.WriteLine(PhoneDevice.Help);
            string line;
            while (phone.Running && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                string screen = phone.Do(line);
                if (screen != null)
                    Console.WriteLine(screen);
            }
            return 0;
        }
    }
}
