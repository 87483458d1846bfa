// Stand-in for the phone: the console host. `dotnet run --project stubs/Host` starts the app as
// Android would and then reads one command a line from standard input (see Phone.Run).
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // What the app itself writes to the console goes to the phone's log (standard error);
            // standard output carries only the host's answers.
            var output = Console.Out;
            Console.SetOut(Console.Error);
            var phone = Phone.Start();
            foreach (var error in phone.TakeErrors())
                output.WriteLine("error: " + error);
            Console.Error.WriteLine("phone ready: screen | tap TEXT [#N] | hold TEXT | type TEXT=VALUE | gamepad | key A..R2/UP/DOWN/LEFT/RIGHT | back | pick FILE | wait N | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var trimmed = line.Trim();
                if (trimmed == "quit" || trimmed == "exit")
                    break;
                var answer = phone.Run(trimmed);
                if (answer.Length > 0)
                    output.WriteLine(answer);
                output.Flush();
            }
            return 0;
        }
    }
}
